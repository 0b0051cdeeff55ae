/*
 * Stores ManagedProperty<T> objects keyed by a parent ID and a property name, behind one lazily
 * created instance for each type argument. Storage is split across the slots of a Group array.
 * Init puts a GroupByObject in slot 0, which is keyed by parent ID and then by name. Other slots
 * are picked by casting a PropertyGroups value to an index, and each gets a GroupByProperty, keyed
 * by name and then by parent ID, the first time something is added through it. Overloads without a
 * group use slot 0, overloads with a group use the cast slot, and GetGroupProperties reads back
 * every parent's entry for one name from such a slot.
 */
using System;
using System.Collections.Generic;

// Singleton wrapper that holds all the entry points to the properties sub managers.
namespace ManagedProperties
{
    /// <summary>
    /// Each closed generic type, such as PropertiesManager&lt;int&gt; and
    /// PropertiesManager&lt;string&gt;, has its own static _instance and therefore its own separate
    /// store.
    /// </summary>
    public class PropertiesManager<T>
    {
        // Sorting styles for the properties.
        public class Group
        {
            /// <summary>
            /// These base defaults describe a group that stores nothing: HasProperty reports false
            /// and GetProperty returns null.
            /// </summary>
            public virtual void AddProperty(Int32 parentID, string propertyName, ManagedProperty<T> property) { }
            public virtual Boolean HasProperty(Int32 parentID, string propertyName) { return false; }
            public virtual void RemoveProperty(Int32 parentID, string propertyName) { }
            public virtual ManagedProperty<T> GetProperty(Int32 parentID, string propertyName) { return null; }
            public virtual void Clear() { }
        }
        
        /// <summary>
        /// A two-level index with the parent ID outside and the name inside, so all properties of
        /// one parent share one inner map.
        /// </summary>
        public class GroupByObject : Group
        {
            // All of the properties we want to track.
            private Dictionary<Int32, Dictionary<string, ManagedProperty<T>>> m_properties = null;

            public GroupByObject()
            {
                m_properties = new Dictionary<Int32, Dictionary<string, ManagedProperty<T>>>();
            }

            /// <summary>
            /// The first property added for a pair is kept, and a later add with the same parent ID
            /// and name is ignored without replacing it or throwing. Example: Add(5, "hp", a)
            /// creates the inner map for 5 holding hp→a, Add(5, "hp", b) leaves a in place, and
            /// Add(5, "mp", c) joins the same inner map.
            /// </summary>
            public override void AddProperty(Int32 parentID, string propertyName, ManagedProperty<T> property)
            {
                if (m_properties.ContainsKey(parentID) == false)
                {
                    Dictionary<string, ManagedProperty<T>> propertyList = new Dictionary<string, ManagedProperty<T>>();
                    propertyList.Add(propertyName, property);
                    m_properties.Add(parentID, propertyList);
                }
                else
                {
                    Dictionary<string, ManagedProperty<T>> propertyList = m_properties[parentID];

                    if (propertyList.ContainsKey(propertyName) == false)
                    {
                        propertyList.Add(propertyName, property);
                    }
                }
            }

                  public override Boolean HasProperty(Int32 parentID, string propertyName)
            {
                if (m_properties.ContainsKey(parentID) == true)
                {
                    Dictionary<string, ManagedProperty<T>> propertyList = m_properties[parentID];

                    if (propertyList.ContainsKey(propertyName) == true)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// A missing pair is ignored. Removing the last name of a parent leaves an empty inner
            /// map for that ID, which HasProperty and GetProperty still treat as absent.
            /// </summary>
            public override void RemoveProperty(Int32 parentID, string propertyName)
            {
                if (m_properties.ContainsKey(parentID) == true)
                {
                    Dictionary<string, ManagedProperty<T>> propertyList = m_properties[parentID];

                    if (propertyList.ContainsKey(propertyName) == true)
                    {
                        propertyList.Remove(propertyName);
                    }
                }
            }

            /// <summary>
            /// Returns null rather than throwing when either the parent or the name is unknown.
            /// </summary>
            public override ManagedProperty<T> GetProperty(Int32 parentID, string propertyName)
            {
                if (m_properties.ContainsKey(parentID) == true)
                {
                    Dictionary<string, ManagedProperty<T>> propertyList = m_properties[parentID];

                    if (propertyList.ContainsKey(propertyName) == true)
                    {
                        return propertyList[propertyName];
                    }                    
                }

                return null;
            }

            /// <summary>
            /// Drops every parent's map but does nothing to the ManagedProperty objects themselves.
            /// </summary>
            public override void Clear()
            {
                m_properties.Clear();
            }
        }
        
        /// <summary>
        /// Follows the same rules as GroupByObject with the keys swapped: the first add wins,
        /// missing removals are ignored and lookups return null when absent. All parents that share
        /// one property name therefore sit in one inner map.
        /// </summary>
        public class GroupByProperty : Group
        {
            private Dictionary<string, Dictionary<Int32, ManagedProperty<T>>> m_properties = null;

            public GroupByProperty()
            {
                m_properties = new Dictionary<string, Dictionary<Int32, ManagedProperty<T>>>();
            }

            public override void AddProperty(Int32 parentID, string propertyName, ManagedProperty<T> property)
            {
                if (m_properties.ContainsKey(propertyName) == false)
                {
                    Dictionary<Int32, ManagedProperty<T>> propertyList = new Dictionary<Int32, ManagedProperty<T>>();
                    propertyList.Add(parentID, property);
                    m_properties.Add(propertyName, propertyList);
                }
                else
                {
                    Dictionary<Int32, ManagedProperty<T>> propertyList = m_properties[propertyName];

                    if (propertyList.ContainsKey(parentID) == false)
                    {
                        propertyList.Add(parentID, property);
                    }
                }
            }

            public override Boolean HasProperty(Int32 parentID, string propertyName)
            {
                if (m_properties.ContainsKey(propertyName) == true)
                {
                    Dictionary<Int32, ManagedProperty<T>> propertyList = m_properties[propertyName];

                    if (propertyList.ContainsKey(parentID) == true)
                    {
                        return true;
                    }
                }

                return false;
            }

            public override void RemoveProperty(Int32 parentID, string propertyName)
            {
                if (m_properties.ContainsKey(propertyName) == true)
                {
                    Dictionary<Int32, ManagedProperty<T>> propertyList = m_properties[propertyName];

                    if (propertyList.ContainsKey(parentID) == true)
                    {
                        propertyList.Remove(parentID);
                    }
                }
            }

            public override ManagedProperty<T> GetProperty(Int32 parentID, string propertyName)
            {
                if (m_properties.ContainsKey(propertyName) == true)
                {
                    Dictionary<Int32, ManagedProperty<T>> propertyList = m_properties[propertyName];

                    if (propertyList.ContainsKey(parentID) == true)
                    {
                        return propertyList[parentID];
                    }
                }

                return null;
            }

            /// <summary>
            /// Returns the group's own inner map rather than a copy, so changes made through it
            /// change the group. Returns null when no parent has this name.
            /// </summary>
            public Dictionary<Int32, ManagedProperty<T>> GetProperties(string propertyName)
            {
                if (m_properties.ContainsKey(propertyName) == true)
                {
                    return m_properties[propertyName];
                }

                return null;
            }

            public override void Clear()
            {
                m_properties.Clear();
            }
        }
        
        // A list of sub groups that the managed properties will be placed in.
        private Group[] m_groups = null;

        // Instance of the properties manager.
        static private PropertiesManager<T> _instance = null;

        // Private default constructor.
        private PropertiesManager()
        {
            Init();
        }

        // Instance.
        static public PropertiesManager<T> Instance
        {
            // Created on the first read and returned unchanged by every later read.
            get
            {
                if (_instance == null)
                {
                    _instance = new PropertiesManager<T>();
                }

                return _instance;
            }
        }

        // Destory the properties manager instance.
        ~PropertiesManager()
        {
            m_groups = null;
        }

        // Clear all the properties.
        public void Clear()
        {
            // Skips slots that are still null, which grouped slots remain until their first add.
            foreach (Group group in m_groups)
            {
                if (group != null)
                {
                    group.Clear();
                }
            }
        }

        // Initialise the sub groups.
        private void Init()
        {
            // Currently, we only need a group by object.
            m_groups = new Group[3];
            // The other two slots stay null until AddProperty with a group creates a
            // GroupByProperty there. A group value that casts to an index outside 0 to 2 makes the
            // array access throw.
            m_groups[0] = new GroupByObject();
        }

        // Add a property with no sub group.
        public void AddProperty(Int32 parentID, string propertyName, ManagedProperty<T> property)
        {
            // Calls without a group always go to slot 0's GroupByObject.
            m_groups[0].AddProperty(parentID, propertyName, property);
        }

        // Add a property to a sub group.
        public void AddProperty(Int32 parentID, string propertyName, PropertyGroups group, ManagedProperty<T> property)
        {
            // A group value that casts to 0 reaches the existing GroupByObject here, because slot
            // 0 is filled by Init.
            if (m_groups[(Int32)group] != null)
            {
                m_groups[(Int32)group].AddProperty(parentID, propertyName, property);
            }
            else
            {
                // The first add for a group creates its GroupByProperty lazily.
                m_groups[(Int32)group] = new GroupByProperty();
                m_groups[(Int32)group].AddProperty(parentID, propertyName, property);
            }          
        }

        // Returns whether a property exists with no sub groups.
        public Boolean HasProperty(Int32 parentID, string propertyName)
        {
            return m_groups[0].HasProperty(parentID, propertyName);
        }

        // Returns whether a property exists in a sub group.
        public Boolean HasProperty(Int32 parentID, string propertyName, PropertyGroups group)
        {
            // The grouped Has, Remove and Get index the slot directly, so they expect an earlier
            // grouped AddProperty to have filled it.
            return m_groups[(Int32)group].HasProperty(parentID, propertyName);
        }

        // Remove a managed property with no sub group.
        public void RemoveProperty(Int32 parentID, string propertyName)
        {
            m_groups[0].RemoveProperty(parentID, propertyName);
        }

        // Remove a managed property from a sub group.
        public void RemoveProperty(Int32 parentID, string propertyName, PropertyGroups group)
        {
            m_groups[(Int32)group].RemoveProperty(parentID, propertyName);
        }

        // Returns the specified property from Property manager with no sub group.
        public ManagedProperty<T> GetProperty(Int32 parentID, string propertyName)
        {
            return m_groups[0].GetProperty(parentID, propertyName);
        }

        // Returns the specified property from Property manager within a sub group.
        public ManagedProperty<T> GetProperty(Int32 parentID, string propertyName, PropertyGroups group)
        {
            return m_groups[(Int32)group].GetProperty(parentID, propertyName);
        }
        // Returns properties of the specified group 
        public List<ManagedProperty<T>> GetGroupProperties(PropertyGroups group, string propertyName)
        {
            // Default is excluded because the cast below needs the slot to be a GroupByProperty.
            if (group != PropertyGroups.Default)
            {
                Dictionary<Int32, ManagedProperty<T>> properties = ((GroupByProperty)m_groups[(Int32)group]).GetProperties(propertyName);

                if (properties != null)
                {
                    // Copies the values into a new list, so the caller gets a snapshot that later
                    // adds or removals do not change. The method returns null when the group is
                    // Default or no parent has this name.
                    return new List<ManagedProperty<T>>(properties.Values);
                    
                }
            }

            return null;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): a scene object holding components. Adding a script to an active
// object calls its Awake and OnEnable at once; SetActive sends OnEnable/OnDisable down the hierarchy.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        private Transform m_Transform;
        private bool m_ActiveSelf = true;
        private string m_Tag = "Untagged";
        internal Scene m_Scene;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            m_Scene = SceneManager.SceneForNewObjects;
            Attach(rectTransform ? new RectTransform() : new Transform());
            EngineLoop.s_GameObjects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is kept in this stub; Unity accepts only layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = m_Transform.parent;
                return m_ActiveSelf && !m_Destroyed && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// Any string is kept here; Unity throws when the tag is not defined in the project.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }

        /// <summary>The scene of the object's root.</summary>
        public Scene scene { get { return m_Transform.root.gameObject.m_Scene; } }

        /// <summary>
        /// A plain string comparison, so an undefined tag just gives false, while Unity also logs
        /// an error for it.
        /// </summary>
        public bool CompareTag(string tag) { return m_Tag == tag; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            if (!wasActive && activeInHierarchy)
            {
                Activate(this);
            }
            else if (wasActive && !activeInHierarchy)
            {
                Deactivate(this);
            }
        }

        internal void SetActiveSilently(bool value) { m_ActiveSelf = value; }

        /// <summary>Awake (first time) and OnEnable for the scripts of an object that became active in the hierarchy (its particle systems play), then its active children.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb && go.activeInHierarchy)
                {
                    mb.DoAwake();
                    if (mb && mb.enabled && go.activeInHierarchy)
                    {
                        mb.DoEnable();
                    }
                }
                else if (c is ParticleSystem ps)
                {
                    ps.OnActivated();
                }
            }
            foreach (Transform child in go.m_Transform.ChildrenSnapshot())
            {
                if (child && child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        /// <summary>OnDisable for the scripts of an object that left the active hierarchy, and its children; their coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb)
                {
                    mb.DoDisable();
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.m_Transform.ChildrenSnapshot())
            {
                if (child && child.gameObject.m_ActiveSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            if (component is Transform t)
            {
                m_Transform = t;
                m_Components.Insert(0, t);
                return;
            }
            m_Components.Add(component);
            if (component is MonoBehaviour mb)
            {
                EngineLoop.s_Scripts.Add(mb);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                return m_Transform is RectTransform rt ? rt : ReplaceTransform();
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return m_Transform;
            }
            // Only the first type named by each RequireComponent is checked and added here; Unity
            // adds every type the attribute names.
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (required.m_Type0 != null && GetComponent(required.m_Type0) == null)
                {
                    AddComponent(required.m_Type0);
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (component is MonoBehaviour mb && activeInHierarchy)
            {
                mb.DoAwake();
                if (mb && mb.enabled && activeInHierarchy)
                {
                    mb.DoEnable();
                }
            }
            return component;
        }

        /// <summary>A UI object: its Transform becomes a RectTransform keeping place, parent and children.</summary>
        private RectTransform ReplaceTransform()
        {
            Transform old = m_Transform;
            RectTransform rt = new RectTransform();
            m_Components.Remove(old);
            Attach(rt);
            old.HandOverTo(rt);
            old.CopyLocalTo(rt);
            old.m_Destroyed = true;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T found && c)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && c)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth first from this object; without includeInactive it skips the objects switched off
        /// below it, so a search started on an inactive object (a hidden popup) still finds its parts.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            // The start object is searched even when inactive; Unity, without includeInactive,
            // returns a component only from an active object.
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in m_Transform.ChildrenSnapshot())
            {
                if (includeInactive || child.gameObject.activeSelf)
                {
                    found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_Components)
            {
                if (c is T t && c)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in m_Transform.ChildrenSnapshot())
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        /// <summary>Calls the method of that name on every script of this object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb && ScriptMessages.Send(mb, methodName, value))
                {
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        /// <summary>The active object of that name, or at that path ("a/b", "/root/b").</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject go in EngineLoop.s_GameObjects)
            {
                if (go.activeInHierarchy && MatchesPath(go.m_Transform, path, name.StartsWith("/")))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool MatchesPath(Transform t, string[] path, bool fromRoot)
        {
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.name != path[i])
                {
                    return false;
                }
            }
            return !fromRoot || t == null;
        }

        /// <summary>
        /// Creates an empty object named after the type; Unity's primitive also gets a mesh, a
        /// renderer and a collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                Deactivate(this);
            }
            SendDestroy(this);
            m_Transform.SetParentSilently(null, false);
            MarkDestroyed(this);
        }

        private static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb)
                {
                    mb.DoDestroy();
                }
            }
            foreach (Transform child in go.m_Transform.ChildrenSnapshot())
            {
                SendDestroy(child.gameObject);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.m_Transform.ChildrenSnapshot())
            {
                MarkDestroyed(child.gameObject);
            }
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    EngineLoop.Forget(mb);
                }
            }
            go.m_Destroyed = true;
            EngineLoop.s_GameObjects.Remove(go);
        }

        /// <summary>Removes a destroyed component from the object.</summary>
        internal void Detach(Component component)
        {
            m_Components.Remove(component);
        }
    }
}

/*
 * Holds a typed value and registers itself with PropertiesManager<T> by parent id and name when
 * constructed. AddPropertyToGroup registers it again under a group.
 */
using ManagedProperties;

public class ManagedProperty<T>
{

    #region Members
    protected T m_value;
    #endregion //Members

    #region Creation
    public ManagedProperty(int a_parent, string a_name)
    {
        Name = a_name;
        Parent = a_parent;
        PropertiesManager<T>.Instance.AddProperty(Parent, Name, this);
    }

    public void AddPropertyToGroup(ManagedProperties.PropertyGroups a_group)
    {
        PropertiesManager<T>.Instance.AddProperty(Parent, Name, a_group, this);
    }

    #endregion //Creation

    #region Properties

    public string Name
    {
        get;
        set;
    }

    public int Parent
    {
        get;
        set;
    }

    /// <summary>
    /// Virtual so that subclasses can intercept reads and writes; here it is plain storage in
    /// m_value.
    /// </summary>
    public virtual T Value
    {
		get { return m_value; }
        set { m_value = value; }
    }
    #endregion //Properties
}

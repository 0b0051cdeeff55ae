namespace ManagedProperties
{
    /// <summary>
    /// Groups of managed properties; the value indexes PropertiesManager's three group slots.
    /// Default (slot 0) is grouped by object; K_NONE means no group.
    /// </summary>
    public enum PropertyGroups
    {
        Default = 0,
        K_NONE = 0,
        K_TEAM = 1
    }
}

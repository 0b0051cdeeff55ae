/// <summary>
/// Tabs of the store and daily screens.
/// </summary>
public enum StoreScreenTab
{
    Crate,
    Premium
}

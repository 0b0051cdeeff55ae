// Stand-in for the Upsight SDK (UpsightManager): the SDK's events. No billboard ever appears here, so
// they are never raised.
using System;

public class UpsightManager
{
    public static event Action<string, UpsightContentAttributes> onBillboardAppearEvent;
    public static event Action<string> onBillboardDismissEvent;
}

// Stand-in for the Upsight SDK (Upsight): the ads and push front end. There is no ad network here: a
// billboard can be asked for, but its content is never ready, so no ad is ever shown.
using UnityEngine;

public class Upsight
{
    public static void registerForPushNotifications()
    {
        Debug.Log("Upsight: no push service on this platform; not registered");
    }

    public static void prepareBillboard(string scope)
    {
        Debug.Log("Upsight: no ad for billboard " + scope);
    }

    public static bool isContentReadyForBillboardWithScope(string scope)
    {
        return false;
    }

    /// <summary>Drops what was prepared for the scope: nothing is ever prepared here.</summary>
    public static void destroyBillboard(string scope)
    {
    }
}

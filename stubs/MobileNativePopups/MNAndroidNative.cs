// Stand-in for Stan's Mobile Native Popups (MNAndroidNative): Android native calls. There is no store app
// here, so opening the store's rating page is logged.
using UnityEngine;

public class MNAndroidNative
{
    public static void RedirectStoreRatingPage(string url)
    {
        Debug.Log("Store rating page: " + url);
    }
}

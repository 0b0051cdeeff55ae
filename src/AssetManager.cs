using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Asset bundles by name. This build has no bundle host: a request spends one frame on each of the
/// attempts asked for and then answers null, which every caller takes as a missing bundle.
/// Nothing is ever loaded or cached, so there is nothing to unload or clear.
/// </summary>
public class AssetManager : MonoBehaviour
{
    private static AssetManager _instance;

    /// <summary>
    /// Made on first use and kept across scene loads, since requests come from every scene.
    /// </summary>
    public static AssetManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AssetManager>();
            }
            if (_instance == null)
            {
                GameObject go = new GameObject("AssetManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AssetManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Called when the saved game version is out of date, to drop bundles cached by an older
    /// version; none are cached here.
    /// </summary>
    public static void ClearAssetBundle()
    {
        Debug.Log("[AssetManager] no cached asset bundles to clear");
    }

    public void RequestAssetBundle(string bundleName, Action<AssetBundle> onLoaded, int retries = 3)
    {
        StartCoroutine(Request(bundleName, onLoaded, retries));
    }

    public void UnloadAssetBundle(string bundleName, bool unloadAllLoadedObjects)
    {
        // Requests never load a bundle here, so none is held under this name.
    }

    IEnumerator Request(string bundleName, Action<AssetBundle> onLoaded, int retries)
    {
        for (int attempt = 0; attempt < retries; ++attempt)
        {
            yield return null;
        }

        Debug.LogWarning("[AssetManager] asset bundle " + bundleName + " not available after " + retries + " attempts: no bundle host");
        if (onLoaded != null)
        {
            onLoaded(null);
        }
    }
}

/*
 * Downloads per-level asset bundles for the boss and the background, and records in PlayerPrefs
 * which levels loaded correctly. Each load requests a bundle named from the lowercase level name
 * and pulls one prefab out. It then sets or clears the matching key and passes the prefab to the
 * optional callback. Finally it asks AssetManager to unload the bundle. HasBoomerKingBoss and
 * HasLevel only read those keys.
 */
using UnityEngine;

public class LevelLoader : MonoBehaviour
{
    static string BossKey(Level level)
    {
        // One key per level; for example, a level named Park gives boss_park.
        return "boss_" + level.ToString().ToLower();
    }

    public static bool HasBoomerKingBoss(Level level)
    {
        return PlayerPrefs.HasKey(BossKey(level));
    }

    public delegate void OnLevelBossLoaded(Level level, GameObject bossPrefab);
    public static void LoadLevelBossAsset(Level level, OnLevelBossLoaded callback = null)
    {
        // Undefined has no bundle, and the callback is not called.
        if (level == Level.Undefined)
            return;

        string level_name = level.ToString().ToLower();
        string asset_name = "boomer_king_" + level_name;

        string bundleName = "zombie_boomer_king_" + level_name;
        
        AssetManager.Instance.RequestAssetBundle(bundleName, (assetBundle) =>
        {
            if (assetBundle != null)
            {
                // Loads every asset in the bundle only to log its name.
                foreach (var asset in assetBundle.LoadAllAssets())
                {
                    Debug.Log(bundleName + ": " + asset.name);
                }

                GameObject bossPrefab = assetBundle.LoadAsset<GameObject>(asset_name);

                if (bossPrefab == null)
                {
                    // A bundle without the expected prefab counts as a failure, and removing the
                    // key makes HasBoomerKingBoss return false.
                    PlayerPrefs.DeleteKey(BossKey(level));
                    PlayerPrefs.Save();
                    Debug.LogError("Failed to download assetbundle: " + bundleName + " (Prefab is null)");
                }
                else
                {
                    Debug.Log("Successfully downloaded/loaded: " + bundleName + " (Prefab is OK)");
                    // Success is saved right away so it persists across sessions.
                    PlayerPrefs.SetInt(BossKey(level), 1);
                    PlayerPrefs.Save();
                    // The callback runs before the unload below, inside the bundle request's
                    // completion handler.
                    if (callback != null)
                        callback(level, bossPrefab);
                }
            }
            else
            {
                PlayerPrefs.DeleteKey(BossKey(level));
                PlayerPrefs.Save();
                Debug.LogError("Failed to download assetbundle: " + bundleName + " (assetbundle is null)");
            }
            // Unload is requested whatever the outcome.
            AssetManager.Instance.UnloadAssetBundle(bundleName, false);
        }, 3);
    }

    public delegate void OnLevelBackgroundLoaded(Level level, GameObject backgroundPrefab);

    static string BackgroundKey(Level level)
    {
        return "bg_" + level.ToString().ToLower();
    }

    public static bool HasLevel(Level level)
    {
        return PlayerPrefs.HasKey(BackgroundKey(level));
    }

    public static void LoadLevelBackgroundAssets(Level level, OnLevelBackgroundLoaded callback = null)
    {
        if (level == Level.Undefined)
        {
            return;
        }

        // The bundle name also serves as the prefab name and matches the PlayerPrefs key.
        string bundleName = "bg_"+ level.ToString().ToLower();
        
        AssetManager.Instance.RequestAssetBundle(bundleName, (assetBundle) =>
        {
            if (assetBundle != null)
            {
                GameObject prefab = assetBundle.LoadAsset<GameObject>(bundleName);

                if (prefab == null) 
                {
                    PlayerPrefs.DeleteKey(BackgroundKey(level));
                    PlayerPrefs.Save();
                    Debug.LogError("ERROR: " + bundleName + "Prefab is null");
                }
                else
                {
                    PlayerPrefs.SetInt(BackgroundKey(level), 1);
                    PlayerPrefs.Save();
                    Debug.Log("LoadLevelBackgroundAssets: " + bundleName);
                    if (callback != null)
                        callback(level, prefab);
                }
            }
            else
            {
                // Unlike the boss loader, a missing bundle only logs and leaves any stored key as
                // it was.
                Debug.Log("AssetBundle: " + bundleName + " is null");
            }

            AssetManager.Instance.UnloadAssetBundle(bundleName, false);
        }, 3);
    }
}

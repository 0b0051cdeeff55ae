using System;
using UnityEngine;

/// <summary>
/// Chooses the background level of the run and loads its background object (the one holding the
/// BackgroundSceneManager, kept across scene loads until the run ends). City comes with the game
/// as the resource "bg_city"; the other levels come as the bundle "bg_&lt;level&gt;" once LevelLoader
/// has fetched it. After each run the next level at hand is chosen, and the levels not yet fetched
/// (background and boomer king) are asked for, for later runs.
/// </summary>
public static class BackgroundSceneLoader
{
    private static Level s_level = Level.City;

    public static Level GetCurrentLevel()
    {
        return s_level;
    }

    /// <summary>
    /// Does nothing while the background is there: a run asks at its start and again for the stage
    /// scene.
    /// </summary>
    public static void LoadScene()
    {
        if (BackgroundSceneManager.Instance)
        {
            return;
        }

        if (s_level == Level.City)
        {
            string name = "bg_" + s_level.ToString().ToLower();
            GameObject prefab = Resources.Load<GameObject>(name);
            if (prefab == null)
            {
                Debug.LogWarning("Background " + name + " not found");
                return;
            }
            UnityEngine.Object.Instantiate(prefab);
        }
        else
        {
            LevelLoader.LoadLevelBackgroundAssets(s_level, (level, prefab) =>
            {
                if (!BackgroundSceneManager.Instance)
                {
                    UnityEngine.Object.Instantiate(prefab);
                }
            });
        }
    }

    public static void SetNextScene()
    {
        Level[] levels = (Level[])Enum.GetValues(typeof(Level));
        int current = Array.IndexOf(levels, s_level);
        for (int step = 1; step <= levels.Length; ++step)
        {
            Level candidate = levels[(current + step) % levels.Length];
            if (candidate == Level.City || (candidate != Level.Undefined && LevelLoader.HasLevel(candidate)))
            {
                s_level = candidate;
                break;
            }
        }

        foreach (Level level in levels)
        {
            if (level == Level.Undefined || level == Level.City)
            {
                continue;
            }
            if (!LevelLoader.HasLevel(level))
            {
                LevelLoader.LoadLevelBackgroundAssets(level);
            }
            if (!LevelLoader.HasBoomerKingBoss(level))
            {
                LevelLoader.LoadLevelBossAsset(level);
            }
        }
    }
}

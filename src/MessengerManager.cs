/*
 * Translates game moments such as button presses, purchases and stage completions into analytics
 * calls on AnalyticsManager, each building a fresh string-keyed dictionary of custom data. Most
 * methods choose between a tutorial event carrying a step name and an ordinary event by reading
 * player progress from LocalPlayer and flags from TutorialManager. The class holds no state of its
 * own; the only persisted value is the watched-video counter kept in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using Playground;

public class MessengerManager
{
    /// <summary>
    /// The two checks below are independent, so when the team-select tutorial is active on stage 1
    /// with one run completed, both hold and the same tutorial event is sent twice.
    /// </summary>
    public static void OnContinuePressed()
    {
        if(TutorialManager.Instance.IsTeamSelectTutorial && LocalPlayer.Instance.currentStage <= 5)
        {
            Dictionary<string, object> customData = new Dictionary<string, object>();
            customData.Add("step", "start_day");
            customData.Add("button", "continue");

            AnalyticsManager.Instance.CustomEvent("tutorial", customData);
        }
        if (LocalPlayer.Instance.runsCompleted == 1 && LocalPlayer.Instance.currentStage == 1)
        {
            Dictionary<string, object> customData = new Dictionary<string, object>();
            customData.Add("step", "start_day");
            customData.Add("button", "continue");

            AnalyticsManager.Instance.CustomEvent("tutorial", customData);
        }
    }

    /// <summary>
    /// Records the completed day from the stage data first, then sends a completedStage event with
    /// no custom data.
    /// </summary>
    public static void OnStageCompleted(StageData a_data)
    {
        AnalyticsManager.Instance.SetDayCompleted(a_data);
        AnalyticsManager.Instance.CustomEvent("completedStage", null);
    }

    /// <summary>
    /// The ability id is passed on with a tutorial tag only while the day-two ability tutorial is
    /// active, otherwise with an empty string; the use_ability tutorial step is sent on every press
    /// regardless.
    /// </summary>
    public static void OnAbilityPressed(int a_slot, string a_abliityID)
    {
        string tutorialID = TutorialManager.Instance.IsActiveAbilityDay2Tutorial ? "ability" : string.Empty;
        AnalyticsManager.Instance.SetUseAbility(a_slot, a_abliityID, tutorialID);

        Dictionary<string, object> customData = new Dictionary<string, object>();
        customData.Add("step", "use_ability");
        AnalyticsManager.Instance.CustomEvent("tutorial", customData);
    }

    /// <summary>
    /// Branches are tested in order. With no completed run the tap counts as the crate_tap tutorial
    /// step. With one run, the tutorial crate done and day 2, it counts as crate_bought. Anything
    /// else is a crate_open event naming the crate type; for example, one completed run with
    /// tutorialCrateDone false falls through to crate_open.
    /// </summary>
    public static void OnCrateTap(string a_crateType)
    {
        if(LocalPlayer.Instance.runsCompleted == 0)
        {
            Dictionary<string, object> customData = new Dictionary<string, object>();
            customData.Add("step", "crate_tap");

            AnalyticsManager.Instance.CustomEvent("tutorial", customData);
        } else if (LocalPlayer.Instance.runsCompleted == 1 && LocalPlayer.Instance.tutorialCrateDone == true && TutorialManager.Instance.GetDayNumber == 2)
        {
            Dictionary<string, object> customData = new Dictionary<string, object>();
            customData.Add("step", "crate_bought");
            AnalyticsManager.Instance.CustomEvent("tutorial", customData);
        } else
        {
            Dictionary<string, object> customData = new Dictionary<string, object>();
            customData.Add("button", "crate_tap");
            customData.Add("crate", a_crateType);
            AnalyticsManager.Instance.CustomEvent("crate_open", customData);
        }
    }

    /// <summary>
    /// Sent only while one run is completed, no run is in progress and the survivor book tutorial
    /// is unfinished; other presses are not recorded.
    /// </summary>
    public static void OnSurvivorBasePressed()
    {
        if (LocalPlayer.Instance.runsCompleted == 1 && !LocalPlayer.Instance.isOnRun && !TutorialSurvivorBook.HasFinishedBookTutorial())
        {
            Dictionary<string, object> customData = new Dictionary<string, object>();
            customData.Add("step", "first_surviviors");
            customData.Add("button", "survivor");
            AnalyticsManager.Instance.CustomEvent("tutorial", customData);
        }
    }

    public static void OnVanBasePressed()
    {
        Dictionary<string, object> customData = new Dictionary<string, object>();
        customData.Add("button", "van");
        AnalyticsManager.Instance.CustomEvent("button_press", customData);
    }

    /// <summary>
    /// Upgrade and sale events all share the upgrade_purchased event name and are told apart by the
    /// context value, with id naming the item where one is known.
    /// </summary>
    public static void OnVanUpgraded()
    {
        Dictionary<string, object> customData = new Dictionary<string, object>();
        customData.Add("context", "van_module_upgrade");
        customData.Add("id", "van_distance");
        AnalyticsManager.Instance.CustomEvent("upgrade_purchased", customData);
    }

    public static void OnVanModulePurchased()
    {
        Dictionary<string, object> customData = new Dictionary<string, object>();
        customData.Add("context", "van_module_upgrade");
        AnalyticsManager.Instance.CustomEvent("upgrade_purchased", customData);
    }

    /// <summary>
    /// A sold module is still reported under upgrade_purchased, distinguished only by the
    /// van_module_sold context.
    /// </summary>
    public static void OnVanModuleSold(string a_id)
    {
        Dictionary<string, object> customData = new Dictionary<string, object>();
        customData.Add("context", "van_module_sold");
        customData.Add("id", a_id);
        AnalyticsManager.Instance.CustomEvent("upgrade_purchased", customData);
    }

    public static void OnSurvivorRankUpgraded(string a_survivorID, bool a_firstTime = false)
    {
        Dictionary<string, object> customData = new Dictionary<string, object>();
        customData.Add("context", "rank_upgrade");
        customData.Add("id", a_survivorID);
        AnalyticsManager.Instance.CustomEvent("upgrade_purchased", customData);
    }

    public static void OnSurvivorLevelUpgraded(string a_survivorID)
    {
        Dictionary<string, object> customData = new Dictionary<string, object>();
        customData.Add("context", "level_upgrade");
        customData.Add("id", a_survivorID);
        AnalyticsManager.Instance.CustomEvent("upgrade_purchased", customData);
    }

    public static void OnSurvivorActiveUpgraded(string a_survivorID)
    {
        Dictionary<string, object> customData = new Dictionary<string, object>();
        customData.Add("context", "active_upgrade");
        customData.Add("id", a_survivorID);
        AnalyticsManager.Instance.CustomEvent("upgrade_purchased", customData);
    }

    public static void OnSurvivorPassiveUpgraded(string a_survivorID)
    {
        Dictionary<string, object> customData = new Dictionary<string, object>();
        customData.Add("context", "passive_upgrade");
        customData.Add("id", a_survivorID);
        AnalyticsManager.Instance.CustomEvent("upgrade_purchased", customData);
    }

    public static void OnSurvivorGunUpgraded(string a_survivorID)
    {
        Dictionary<string, object> customData = new Dictionary<string, object>();
        customData.Add("context", "gun_upgrade");
        customData.Add("id", a_survivorID);
        AnalyticsManager.Instance.CustomEvent("upgrade_purchased", customData);
    }

    /// <summary>
    /// Only reported while the team-select tutorial is active.
    /// </summary>
    public static void OnStartPressed()
    {
        if(TutorialManager.Instance.IsTeamSelectTutorial)
        {
            Dictionary<string, object> customData = new Dictionary<string, object>();
            customData.Add("step", "first_start");
            customData.Add("button", "start");
            AnalyticsManager.Instance.CustomEvent("tutorial", customData);
        }
    }

    public static void OnTeamSelectStartPressed()
    {
    }

    /// <summary>
    /// The counter in PlayerPrefs is raised on every press, but the watch_ad event fires only when
    /// it was 0. The first press sends the event and stores 1; the second reads 1, sends nothing
    /// and stores 2. Save writes the count out immediately so it survives a restart.
    /// </summary>
    public static void OnPressedWatchVideo()
    {
        int count = PlayerPrefs.GetInt("videos_watched", 0);
        if (count == 0)
        {
            Dictionary<string, object> customData = new Dictionary<string, object>();
            AnalyticsManager.Instance.CustomEvent("watch_ad", customData);
        }
        PlayerPrefs.SetInt("videos_watched", count + 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// During the first run the press is the first_prestige tutorial step; afterwards it is a plain
    /// button_press.
    /// </summary>
    public static void OnPrestigePressed()
    {
        if (TutorialManager.Instance.IsOnFirstRun)
        {
            Dictionary<string, object> customData = new Dictionary<string, object>();
            customData.Add("step", "first_prestige");
            customData.Add("button", "prestige");
            AnalyticsManager.Instance.CustomEvent("tutorial", customData);
        } else
        {
            Dictionary<string, object> customData = new Dictionary<string, object>();
            customData.Add("button", "prestige");
            AnalyticsManager.Instance.CustomEvent("button_press", customData);
        }
    }

    /// <summary>
    /// Nothing is sent unless the caller marks this as the first opening of the crate store.
    /// </summary>
    public static void OnCrateButtonPressed(bool a_firstTime)
    {
        if (a_firstTime)
        {
            Dictionary<string, object> customData = new Dictionary<string, object>();
            customData.Add("step", "first_crate_store");
            customData.Add("button", "crate");
            AnalyticsManager.Instance.CustomEvent("tutorial", customData);
        }
    }

    public static void OnTreasureZombieKilled()
    {
        Dictionary<string, object> customData = new Dictionary<string, object>();
        customData.Add("context", "kia");
        AnalyticsManager.Instance.CustomEvent("treasure_zombie", customData);
    }
}

/*
 * Every event ends as one log line built by CustomEvent, whether it is raised directly or through
 * SetDayCompleted and SetUseAbility. Those two helpers only gather their values into a
 * string-keyed dictionary first. The single instance is created on first access.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's analytics events. No analytics service is connected to this build, so each event is
/// written to the log with its data.
/// </summary>
public class AnalyticsManager
{
    private static AnalyticsManager s_instance;

    public static AnalyticsManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new AnalyticsManager();
            }
            return s_instance;
        }
    }

    public void CustomEvent(string eventName, Dictionary<string, object> data = null)
    {
        // The line is the event name followed by space-separated key=value pairs in the
        // dictionary's enumeration order, for example "[Analytics] useAbility slot=1 ability=x
        // tutorial=". A null value prints as nothing after the '='.
        StringBuilder line = new StringBuilder("[Analytics] ").Append(eventName);
        if (data != null)
        {
            foreach (KeyValuePair<string, object> pair in data)
            {
                line.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
            }
        }
        Debug.Log(line.ToString());
    }

    public void SetDayCompleted(StageData a_data)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The stage index is shifted by one, so an m_lastStagePlayed of 0 is reported as day 1.
        data.Add("day", a_data.m_lastStagePlayed + 1);
        data.Add("won", a_data.m_beatWave);
        data.Add("bossStage", a_data.m_isBossStage);
        data.Add("beatBoss", a_data.m_beatBoss);
        data.Add("retries", a_data.m_retryCount);
        CustomEvent("dayCompleted", data);
    }

    public void SetUseAbility(int a_slot, string a_abilityId, string a_tutorialId)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("slot", a_slot);
        data.Add("ability", a_abilityId);
        data.Add("tutorial", a_tutorialId);
        CustomEvent("useAbility", data);
    }
}

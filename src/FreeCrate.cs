/*
 * Tracks when the free crate can next be claimed. Initialize finds the daily reward tuning linked
 * to a crate shop SKU. UpdateStatus combines that tuning with the player's "_tc", "_lc" and "_cc"
 * properties and server time. OnConnected stores a server/local clock pair so server times can be
 * mapped onto Time.realtimeSinceStartup for the countdown text. Status is recomputed whenever
 * LocalPlayer raises its update event or the clock changes.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using Playground.App;
using MsgPack;

public class FreeCrate : MonoBehaviour
{
    public string m_dailyRewardID;
    public DailyRewardTuning m_tuning;
    public FreeCrateStatus m_status;
    public float m_nextLocal;
    public long m_serverConnect;
    public float m_localConnect;
	/// <summary>
	/// Reused for every call; GetNextCrateTime empties it by setting Length to 0.
	/// </summary>
	StringBuilder m_buffer = new StringBuilder(60);

    void Awake()
    {
        LocalPlayer.Instance.OnLocalPlayerUpdated += OnLocalPlayerUpdated;
    }

    void OnDestroy()
    {
        LocalPlayer.Instance.OnLocalPlayerUpdated -= OnLocalPlayerUpdated;
    }

    public void Initialize()
    {
        m_status = FreeCrateStatus.Not_Available;
        m_nextLocal = 0;
        StoreFrontTuning frontTuning = TuningManager.Instance.storeFrontTuning["crates_shop"];
        //get skus
        foreach (string key in frontTuning.skuInfos.Keys)
        {
            // SKUs without SKU tuning are skipped.
            if (!TuningManager.Instance.skuTuning.ContainsKey(key))
                continue;
            //get reward name
            foreach (KeyValuePair<string, DailyRewardTuning> kvp in TuningManager.Instance.dailyRewardTuning)
                if (kvp.Value.reward == key)
                {
                    m_dailyRewardID = kvp.Key;
                    m_tuning = kvp.Value;
                    // The break leaves only the inner loop, so when several SKUs match, the last
                    // one in key order wins.
                    break;
                }
        }
        UpdateStatus();
    }

    public void OnConnected()
    {
        // Both clocks are sampled together. m_nextLocal depends on this pair being taken at the
        // same moment.
        m_serverConnect = Playground.App.Manager.ServerNowUtc;
        m_localConnect = Time.realtimeSinceStartup;
        // Initialize runs only while no tuning has been found, so a later reconnect does not
        // rescan.
        if (m_tuning == null)
            Initialize();
    }

    public void OnClockUpdated()
    {
        UpdateStatus();
    }

    void OnLocalPlayerUpdated()
    {
        UpdateStatus();
    }

    public void UpdateStatus()
    {
        // Without a local player or tuning, the previous status and m_nextLocal are kept.
        if (Playground.App.Manager.LocalPlayer != null && m_tuning != null)
        {
            long time = Playground.App.Manager.ServerNowUtc;
            // The first-time timer applies only while the "_tc" property is 0 and the tuning
            // defines a positive firstTimer.
            bool hasFirstTimer = Playground.App.Manager.LocalPlayer.Property(m_dailyRewardID + "_tc", 0L) == 0 && m_tuning.firstTimer > 0;
            // Tuning is in seconds and server times are in milliseconds, so 3600 becomes
            // 3,600,000.
            int timer = hasFirstTimer ? m_tuning.firstTimer * 1000 : m_tuning.timer * 1000;
            long last = Playground.App.Manager.LocalPlayer.Property(m_dailyRewardID + "_lc", 0L);
            long count = Playground.App.Manager.LocalPlayer.Property(m_dailyRewardID + "_cc", 0L);
            long diff = last + timer - m_serverConnect;
            // If last = connect − 600,000 and timer = 3,600,000, then diff = 3,000,000 and the
            // crate unlocks 3000 s after the local connect time.
            m_nextLocal = m_localConnect + (diff / 1000f);
            // The daily cap is checked first, so it takes priority even when the timer has
            // elapsed.
            if (count >= m_tuning.maxPerDay)
            {
                m_status = FreeCrateStatus.Max_Reach;
                return;
            }
            // last == 0 means the crate was never claimed, so it is available at once.
            if (last == 0 || (last + timer) <= time)
            {
                m_status = FreeCrateStatus.Available;
                return;
            }
            m_status = FreeCrateStatus.Available_At;
            return;
        }
    }

    public string GetNextCrateTime(string prefix = "", string suffix = "")
    {
        int timeFromNow = (int)(m_nextLocal - Time.realtimeSinceStartup);
        // For any other status, the countdown runs to the next day, with TimeTillNextDay read on
        // the realtimeSinceStartup scale.
        if (m_status != FreeCrateStatus.Available_At)
            timeFromNow = (int)(GameAppStateManager.Instance.TimeTillNextDay - Time.realtimeSinceStartup);
        timeFromNow = Mathf.Max(timeFromNow, 0);
        int hrs = timeFromNow / (60 * 60);
        timeFromNow %= (60 * 60);
        int mins = timeFromNow / 60;
        // After clamping to zero, 3725 s gives 1 h, 2 min, 5 s, formatted as "01:02:05". Hours
        // above 99 simply get more digits.
        int secs = timeFromNow % 60;

        m_buffer.Length = 0;
        m_buffer.Append(prefix);
        if (hrs >= 10)
            m_buffer.Append(hrs + ":");
        else if (hrs >= 0)
            m_buffer.Append("0" + hrs + ":");

        if (mins >= 10)
            m_buffer.Append(mins + ":");
        else if (mins >= 0)
            m_buffer.Append("0" + mins + ":");

        if (secs >= 10)
            m_buffer.Append(secs);
        else if (secs >= 0)
            m_buffer.Append("0" + secs);
        m_buffer.Append(suffix);
        return m_buffer.ToString();
    }
}

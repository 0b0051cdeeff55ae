using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rewarded videos through Upsight billboards, one per placement (scope): treasure_zombie,
/// van_sequence, prestige_reset, crate_redeem. An ad counts as watched when its billboard is
/// dismissed after being shown. The Track* calls report the upsell funnel to analytics.
/// </summary>
public class AdsManager
{
    private static AdsManager s_instance;

    public static AdsManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new AdsManager();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// True while an ad is on screen; the idle timeout does not run meanwhile.
    /// </summary>
    public static bool adInProgress;

    private Dictionary<string, Action<bool>> m_watching = new Dictionary<string, Action<bool>>();

    private AdsManager()
    {
        UpsightManager.onBillboardDismissEvent += OnBillboardDismissed;
    }

    public bool IsAdPrepared(string a_scope)
    {
        return Upsight.isContentReadyForBillboardWithScope(a_scope);
    }

    public void PrepareAd(string a_scope)
    {
        Upsight.prepareBillboard(a_scope);
    }

    public void TryPrepareAd(string a_scope)
    {
        if (!IsAdPrepared(a_scope))
        {
            PrepareAd(a_scope);
        }
    }

    /// <summary>
    /// Shows the placement's ad; finished gets true once it has been watched, or false at once
    /// when no ad is ready.
    /// </summary>
    public void WatchAd(string a_scope, Action<bool> finished)
    {
        if (!IsAdPrepared(a_scope))
        {
            Debug.Log("AdsManager: no ad ready for " + a_scope);
            finished(false);
            return;
        }

        adInProgress = true;
        m_watching[a_scope] = finished;
        Upsight.prepareBillboard(a_scope);
    }

    /// <summary>
    /// Drops the placement's billboard; a watch still waiting on it is forgotten.
    /// </summary>
    public void ClearAd(string a_scope)
    {
        if (m_watching.Remove(a_scope))
        {
            adInProgress = m_watching.Count > 0;
        }
        Upsight.destroyBillboard(a_scope);
    }

    private void OnBillboardDismissed(string a_scope)
    {
        Action<bool> finished;
        if (!m_watching.TryGetValue(a_scope, out finished))
        {
            return;
        }
        m_watching.Remove(a_scope);
        adInProgress = m_watching.Count > 0;
        finished(true);
    }

    #region Tracking

    public static void TrackUpsell(bool a_accepted, string a_adId)
    {
        Track("upsell", a_accepted, a_adId);
    }

    public static void TrackAdWatchChoice(bool a_watch, string a_adId)
    {
        Track(Constants.Analytics.E_AD_WATCH_CHOICE, a_watch, a_adId);
    }

    public static void TrackAdCompleted(bool a_completed, string a_adId)
    {
        Track("adCompleted", a_completed, a_adId);
    }

    public static void TrackAdWatchOutcome(bool a_success, string a_adId)
    {
        Track(Constants.Analytics.E_AD_WATCH_OUTCOME, a_success, a_adId);
    }

    private static void Track(string a_event, bool a_value, string a_adId)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("id", a_adId);
        data.Add("value", a_value);
        AnalyticsManager.Instance.CustomEvent(a_event, data);
    }

    #endregion
}

/*
 * Shows the prestige medal offer and lets the player either decline or watch a rewarded
 * "prestige_reset" ad, then hands control back to the PrestigeScreen through StartFlee. WatchAd
 * does one of two things. If the ad is ready, it plays it under a 10-second timeout coroutine. If
 * not, it shows a preparing popup and polls once a second through CheckForAd, calling WatchAd
 * again once the ad is ready. The m_isActive flag is set in OnEnable and cleared by either button
 * press, so a second tap cannot start another flow until the timeout or polling path sets it
 * again. Results are written to GameAppStateManager's UserWatchedPrestigeAd and
 * UserPrestigePending flags.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class UpsellPrestigePromptScreen : MonoBehaviour
{
    /// <summary>
    /// Spinner key shown by WatchAd and hidden by the completion, billboard and timeout paths, so
    /// every Show and Hide must use this same key.
    /// </summary>
    private const string k_spinnerID = "prestige";
    /// <summary>
    /// Tag passed to the analytics calls only; the ad placement itself is the separate string
    /// "prestige_reset".
    /// </summary>
    private const string k_adID = "prestige";

    public Text m_prestigeText;
    public Button watchAdButton;

    private PrestigeScreen m_prestigeScreen;
    private bool m_isActive;
    private float m_curWaitTime;
    private FrontEndModal m_frontEndModal;
    /// <summary>
    /// Seconds of polling that CheckForAd allows before giving up; it is compared against
    /// m_curWaitTime, which grows by the 1 s poll interval.
    /// </summary>
    private int m_adTimeoutTime = 10;
    private string m_storeScope;
    /// <summary>
    /// Finds the modal by scene search and caches it; while the cache is null, whether not yet
    /// found or destroyed, each access searches again.
    /// </summary>
    private FrontEndModal frontEndModal
    {
        get
        {
            if (m_frontEndModal == null)
            {
                m_frontEndModal = FindObjectOfType<FrontEndModal>();
            }
            return m_frontEndModal;
        }
    }

    /// <summary>
    /// Subscribing here rather than in OnEnable keeps the handler attached while the object is
    /// disabled; OnDestroy removes it so the static event stops calling this instance.
    /// </summary>
    private void Awake()
    {
        UpsightManager.onBillboardAppearEvent += BillboardAppeared;
    }

    private void OnDestroy()
    {
        UpsightManager.onBillboardAppearEvent -= BillboardAppeared;
    }

    private void OnEnable()
    {
        if(m_prestigeScreen == null)
        {
            m_prestigeScreen = FindObjectOfType<PrestigeScreen>();
        }

        // Each bonus is the base reward times an artifact multiplier, rounded away from zero. For
        // example, a level reward of 10 at 0.25 gives 2.5, rounded to 3, and a boss reward of 5 at
        // 0.2 gives 1. The total is then 5 + 10 + 3 + 1 = 19, and the text reads "19 FREE MEDALS
        // (38 TOTAL)".
        int levelBonus = MathExtensions.RoundAwayFromZeroToInt((float)LocalPlayer.Instance.prestigeLevelReward * VanArtifactManager.GetPrestigeLevelBonus());
        int bossBonus = MathExtensions.RoundAwayFromZeroToInt((float)LocalPlayer.Instance.prestigeBossReward * VanArtifactManager.GetPrestigeBossBonus());
        int prestigeTokens = LocalPlayer.Instance.prestigeBossReward + LocalPlayer.Instance.prestigeLevelReward + levelBonus + bossBonus;
        m_prestigeText.text = string.Format("{0} FREE MEDALS\n({1} TOTAL)", prestigeTokens, prestigeTokens * 2);

        // Re-arms both buttons each time the screen is shown.
        m_isActive = true;
    }

    /// <summary>
    /// Decline path, also wired to the timeout popup's button by DelayedCancelAd; the guard turns
    /// repeated taps into no-ops.
    /// </summary>
    public void CancelUpsell()
    {
        if (!m_isActive)
        {
            return;
        }

        m_isActive = false;

        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Ad_NoThanks_ButtonPress);

        //For analytics
        AdsManager.TrackUpsell(false, k_adID);
        AdsManager.TrackAdWatchChoice(false, k_adID);

        Debug.Log("Upsell declined: awarding 1x pretige tokens");
        OpenFrontEndScreen.Instance.DismissScreen();
        AndroidBackButton.Instance.Reset_RegisterShowExitGamePrompt_Base();
        // Hands control back to the prestige screen; m_prestigeScreen is found in OnEnable, which
        // must have run first.
        m_prestigeScreen.StartFlee();
    }

    /// <summary>
    /// Timeout path. WatchAd starts it by name, so the StopCoroutine("DelayedCancelAd") calls in
    /// AdCompletedCheck and BillboardAppeared can cancel it; CheckForAd starts it directly after
    /// polling fails. WaitForSecondsRealtime ignores Time.timeScale.
    /// </summary>
    IEnumerator DelayedCancelAd(float time)
    {
        yield return new WaitForSecondsRealtime(time);

        AdsManager.Instance.ClearAd("prestige_reset");

        Spinner.Hide(k_spinnerID);

        // close this screen if it is still open
        if (OpenFrontEndScreen.Instance.IsScreenOpen(this.name))
        {
            OpenFrontEndScreen.Instance.DismissScreen();
        }

        // open ad timeout screen
        var adTimeoutScreen = OpenFrontEndScreen.Instance.OpenPopup("Screen_Ad_Timeout", true, true);
        Transform backPanel = adTimeoutScreen.transform.Find("background_panel");
        Transform navPanel = backPanel.transform.Find("navigation_panel");
        Button button = navPanel.transform.Find("Button").GetComponent<Button>();
        // Clears handlers left on the shared popup button so that tapping it runs only this
        // screen's action.
        button.onClick.RemoveAllListeners();

        // On timeout the flag is set to true, whereas AdCompletedCheck stores the ad's real
        // outcome.
        GameAppStateManager.Instance.m_data.UserWatchedPrestigeAd = true;
        // need to reallow button to be pressable now then
        m_isActive = true;

        // CancelUpsell only gets past its guard because m_isActive was set just above.
        button.onClick.AddListener(delegate () { CancelUpsell(); });

        //Set Ad Timeout Text
        string gcHeading = TextTableManager.Instance.GetText("$popup_ad_failed_heading", string.Empty);
        string gcMessage = TextTableManager.Instance.GetText("$popup_ad_failed_message", string.Empty);

        Transform infoPanel = backPanel.transform.Find("info_panel");
        infoPanel.Find("text_heading").GetComponent<Text>().text = gcHeading;
        infoPanel.Find("text_message").GetComponent<Text>().text = gcMessage;

        AndroidBackButton.Instance.Register_Ad_TimeOut_OK_Button_Prestige();
    }

    /// <summary>
    /// With no ad prepared, this shows the preparing popup and starts polling. With one ready, it
    /// marks a prestige as pending, arms the 10 s timeout and plays the ad, whose callback goes to
    /// AdCompletedCheck.
    /// </summary>
    public void WatchAd()
    {
        if (!m_isActive)
        {
            return;
        }

        m_isActive = false;

        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Ad_WatchAd_ButtonPress);

        //For analytics
        AdsManager.TrackUpsell(true, k_adID);
        AdsManager.TrackAdWatchChoice(true, k_adID);

        Spinner.Show(k_spinnerID, null);

        if (!AdsManager.Instance.IsAdPrepared("prestige_reset"))
        {
            string heading = TextTableManager.Instance.GetText("$popup_prep_ad_heading", string.Empty);
            string message = TextTableManager.Instance.GetText("$popup_prep_ad_message", string.Empty);

            frontEndModal.DismissOnReconnect = false;

            FrontEndPopup2 prepAdPopup = frontEndModal.transform.Find("Screen_Popup2").GetComponent<FrontEndPopup2>();
            prepAdPopup.ShowPopup(heading, message);
            prepAdPopup.SetOverlay(true);

            m_curWaitTime = 0f;
            StartCoroutine(CheckForAd(1.0f));
        }
        else
        {
            GameAppStateManager.Instance.m_data.UserPrestigePending = true;
            StartCoroutine("DelayedCancelAd", 10f);

            AdsManager.Instance.WatchAd("prestige_reset", delegate (bool AdCompleted)
            {
                AdCompletedCheck(AdCompleted);
            });

            MessengerManager.OnPressedWatchVideo();
        }
    }

    /// <summary>
    /// Runs whenever the ad reports back, success or not. It stops the timeout, hides this screen
    /// and stores the real outcome before StartFlee; the null check lets it finish even if OnEnable
    /// found no PrestigeScreen.
    /// </summary>
    private void AdCompletedCheck(bool success)
    {
        Debug.Log("AdsDebug - Upsell completed: awarding bonus pretige tokens: " + success);
        m_isActive = false;
        Spinner.Hide(k_spinnerID);

        StopCoroutine("DelayedCancelAd");

        //disable the ad watch screen
        this.gameObject.SetActive(false);

        //For analytics
        AdsManager.TrackAdCompleted(success, k_adID);
        AdsManager.TrackAdWatchOutcome(success, k_adID);

        AdsManager.Instance.ClearAd("prestige_reset");

        GameAppStateManager.Instance.m_data.UserWatchedPrestigeAd = success;

        if (m_prestigeScreen != null)
        {
            m_prestigeScreen.StartFlee();
        }
    }

    /// <summary>
    /// The ad appearing counts as progress, so the timeout is cancelled; otherwise an ad running
    /// past 10 s would open the timeout popup over it.
    /// </summary>
    private void BillboardAppeared(string scope, UpsightContentAttributes attributes)
    {
        Debug.Log("AdsDebug - Ad billboard has appeared: canceling time-out coroutine");
        //Cancel timeout in case this took a long time
        m_storeScope = scope;
        Spinner.Hide(k_spinnerID);
        StopCoroutine("DelayedCancelAd");
    }

    /// <summary>
    /// Re-arms m_isActive so the WatchAd call that follows in CheckForAd passes its guard; a
    /// missing popup is skipped.
    /// </summary>
    private void HidePrepareAdPop()
    {
        m_isActive = true;
        Transform prepAdPop = frontEndModal.transform.Find("Screen_Popup2");
        if (prepAdPop)
            prepAdPop.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each miss schedules a fresh coroutine rather than looping, and the running total in
    /// m_curWaitTime decides when to stop.
    /// </summary>
    IEnumerator CheckForAd(float time)
    {
        yield return new WaitForSecondsRealtime(time);
        if (AdsManager.Instance.IsAdPrepared("prestige_reset"))
        {
            HidePrepareAdPop();
            WatchAd();
        }
        else
        {
            // Example: ten empty 1 s polls reach m_adTimeoutTime 10 and fall through to the timeout.
            m_curWaitTime += time;

            if (m_curWaitTime < m_adTimeoutTime)
            {
                StartCoroutine(CheckForAd(1.0f));
            }
            else
            {
                //cancel if the ad has not been prepared in time
                m_curWaitTime = 0f;
                GameAppStateManager.Instance.m_data.UserWatchedPrestigeAd = true;
                HidePrepareAdPop();
                Spinner.Hide(k_spinnerID);
                // A short delay leads into the same timeout popup shown when a started ad never
                // appears.
                StartCoroutine(DelayedCancelAd(0.1f));
            }
        }
    }

}

/*
 * Runs the treasure zombie reward prompt, which offers a coin or premium-currency reward for
 * watching a video ad. OnEnable pauses gameplay, shows the reward and activates the screen. After
 * that, either CancelUpsell or WatchAd runs first and the other becomes a no-op. WatchAd either
 * polls until the ad is prepared or starts the ad along with a real-time timeout coroutine. The
 * ad's completion callback or the billboard-appear event stops that timeout. Every outcome
 * dismisses the in-game screen, then resumes play, opens the pause screen or opens the ad return
 * prompt, while a shared flag in GameAppStateManager data records whether the user counts as
 * having watched.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UpsellTreasureZombiePromptScreen : MonoBehaviour
{
    private const string k_spinnerID = "treasure";
    private const string k_adID = "treasureZombie";

    public Text m_titleText;
    public Button watchAdButton;
	public GameObject m_coinsImage;
	public GameObject m_diamondsImage;
    public Text m_baseCoinsText;
    public Text m_watchText;
    /// <summary>
    /// Maximum number of seconds CheckForAd keeps polling for a prepared ad before giving up.
    /// </summary>
    private int m_adTimeoutTime = 10;
    private FrontEndModal m_modal;
    /// <summary>
    /// Guards WatchAd and CancelUpsell so that only the first button press acts. Any path that
    /// wants to call one of them again must set this back to true first.
    /// </summary>
    private bool m_isActive;
    private float m_curWaitTime;
    /// <summary>
    /// Set only by the timeout popup's button, so that CancelUpsell opens the ad return prompt
    /// instead of resuming gameplay.
    /// </summary>
    private bool m_adsFail = false;

    private FrontEndModal m_frontEndModal;
    /// <summary>
    /// Looks up the scene's FrontEndModal on first use and caches it for the popups shown by
    /// WatchAd and CheckForAd.
    /// </summary>
    private FrontEndModal frontEndModal
    {
        get
        {
            if (m_frontEndModal == null)
            {
                m_frontEndModal = (FrontEndModal)FindObjectOfType(typeof(FrontEndModal));
            }
            return m_frontEndModal;
        }
    }

    /// <summary>
    /// Subscribes in Awake and unsubscribes in OnDestroy, so the handler stays attached while the
    /// screen is disabled and re-enabled.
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
        if (m_modal == null)
        {
            m_modal = (FrontEndModal)FindObjectOfType(typeof(FrontEndModal));
        }

        GameplayStateManager.Instance.RequestPause();

        // The reward amount is also copied into app state below, so the return prompt can read it
        // after this screen is dismissed.
        string rewardText = TuningManager.Instance.currencyTuning.Convert(LocalPlayer.Instance.treasureZombieReward);

		GameAppStateManager.Instance.m_data.TreasureZombieReward = LocalPlayer.Instance.treasureZombieReward;
		GameAppStateManager.Instance.m_data.TreasureZombieIsPremium = LocalPlayer.Instance.treasureZombieIsPremium;
        bool isPremium = LocalPlayer.Instance.treasureZombieIsPremium;

		// The isPremium flag picks both the title key and the currency wording. For example,
		// premium picks "$tz_title_gems" and "$premium_currency".
		m_titleText.text = TextTableManager.Instance.GetText(isPremium ? "$tz_title_gems" : "$tz_title_coins");
		string rewardString = string.Format(TextTableManager.Instance.GetText(isPremium ? "$premium_currency" : "$coins"), rewardText);
		m_watchText.text = string.Format(TextTableManager.Instance.GetText("$tz_desc_2"), rewardString) + "!";

		m_coinsImage.SetActive(!isPremium);
		m_diamondsImage.SetActive(isPremium);

        // These child paths must exist under this object, otherwise the GetComponent call on a
        // missing Transform throws.
        transform.Find("Main Panel/UpgradeNowText").GetComponent<Text>().text = TextTableManager.Instance.GetText("$claim_now");
        transform.Find("Main Panel/UpgradeButton/Text").GetComponent<Text>().text = TextTableManager.Instance.GetText("$watch_video");
        transform.Find("Main Panel/CancelButton/Text").GetComponent<Text>().text = TextTableManager.Instance.GetText("$no_watch");

        // Re-arms the buttons and clears any earlier ad failure each time the screen is shown.
        m_isActive = true;
        m_adsFail = false;
    }

    public void SetCoinRewardText(int currency)
    {
        string coinString = TuningManager.Instance.currencyTuning.Convert(currency);
        // The base coins label is optional, so a missing reference is skipped silently.
        if (m_baseCoinsText != null)
        {
            m_baseCoinsText.text = string.Format(TextTableManager.Instance.GetText("$tz_desc_1"), coinString);
        }
    }

    public void CancelUpsell(bool trackUpsell = true)
    {
        if (!m_isActive)
        {
            return;
        }

        m_isActive = false;

        // Passing false skips the no-thanks sound and the upsell tracking. The timeout popup uses
        // false because the user never chose to decline.
        if (trackUpsell)
        {
            Debug.Log("Cancel Upsell on Treasure Zombie: No Bonus awarded");

            SoundManager.Instance.PlaySfxUI(SfxUIEvent.Ad_NoThanks_ButtonPress);

            AdsManager.TrackUpsell(false, k_adID);
        }

        AdsManager.TrackAdWatchChoice(false, k_adID);

        OpenFrontEndScreen.Instance.DismissInGameScreen(false);

        // After a failed ad, the user still reaches the return prompt instead of going straight
        // back to gameplay.
        if (m_adsFail)
        {
            OpenFrontEndScreen.Instance.DismissInGameScreen(false);
            OpenFrontEndScreen.Instance.OpenTreasureZombieAdReturnPrompt();
        }
        else
        {
            GameplayStateManager.Instance.RequestResume();
        }
    }

    /// <summary>
    /// Counts Time.realtimeSinceStartup, so the wait is not affected by Time.timeScale.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float delay)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + delay)
            yield return null;
    }

    /// <summary>
    /// Acts as the ad timeout: if neither AdCompletedCheck nor BillboardAppeared stops it within
    /// the given seconds, the ad is cleared and a failure popup is shown.
    /// </summary>
    private IEnumerator DelayedCancelAd(float time)
    {
        Debug.Log("AdsDebug - DelayedCancelAd wait 30 secs real time");
        yield return StartCoroutine(WaitForRealSeconds(time));

        AdsManager.Instance.ClearAd("treasure_zombie");
        Spinner.Hide(k_spinnerID);

        GameObject adTimeoutScreen = OpenFrontEndScreen.Instance.OpenPopup("Screen_Ad_Timeout", true, true);

        Transform                   backPanel       = adTimeoutScreen.transform.Find("background_panel");
        Transform                   navPanel        = backPanel.transform.Find("navigation_panel");
        UnityEngine.UI.Button       button          = navPanel.transform.Find("Button").GetComponent<UnityEngine.UI.Button>();
        // Clears the popup's existing listeners so that its only action is the handler added
        // below.
        button.onClick.RemoveAllListeners();

        GameAppStateManager.Instance.m_data.UserWatchedTreasureZombieData = true;

        // Re-activates the screen and sets the failure flag first, because CancelUpsell returns
        // immediately while m_isActive is false.
        button.onClick.AddListener(() => {
            m_isActive = true;
            m_adsFail = true;
            CancelUpsell(false);
        });

        string gcHeading    = TextTableManager.Instance.GetText("$popup_ad_failed_heading");
        string gcMessage    = TextTableManager.Instance.GetText("$popup_ad_failed_message");

        Transform   infoPanel       = backPanel.transform.Find("info_panel");
        infoPanel.Find("text_heading").GetComponent<UnityEngine.UI.Text>().text = gcHeading;
        infoPanel.Find("text_message").GetComponent<UnityEngine.UI.Text>().text = gcMessage;
    }

    public void WatchAd()
    {
        Debug.Log("AdsDebug - UpsellWatchAd");
        if (!m_isActive)
        {
            return;
        }

        m_isActive = false;

        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Ad_WatchAd_ButtonPress);

        AdsManager.TrackUpsell(true, k_adID);
        AdsManager.TrackAdWatchChoice(true, k_adID);

        // The spinner is hidden by the timeout, the billboard event, the completion callback, or
        // the last failed poll.
        Spinner.Show(k_spinnerID, null);

        if (!AdsManager.Instance.IsAdPrepared("treasure_zombie"))
        {
            Debug.Log("AdsDebug - UpsellWatchAd - Not Prepared.");
            string gcHeading    = TextTableManager.Instance.GetText("$popup_prep_ad_heading");
            string gcMessage    = TextTableManager.Instance.GetText("$popup_prep_ad_message");

            // Tells the modal not to dismiss itself on reconnect while the prepare-ad popup is up.
            frontEndModal.DismissOnReconnect = false;

            FrontEndPopup2 popup = frontEndModal.transform.Find("Screen_Popup2").GetComponent<FrontEndPopup2>();
            popup.ShowPopup(gcHeading, gcMessage);
            popup.SetOverlay(true);

            m_curWaitTime = 0;
            StartCoroutine(CheckForAd(1));
            return;
        }

        if (watchAdButton != null)
        {
            watchAdButton.onClick.RemoveAllListeners();
        }

        // Started by name so that StopCoroutine("DelayedCancelAd") in AdCompletedCheck and
        // BillboardAppeared can stop it.
        StartCoroutine("DelayedCancelAd", 10f);

        AdsManager.Instance.WatchAd("treasure_zombie", (bool AdCompleted) =>
        {
            AdCompletedCheck(AdCompleted);
        });

        MessengerManager.OnPressedWatchVideo();
    }

    private void AdCompletedCheck(bool success)
    {
        Debug.Log("AdsDebug - Upsell completed on treasure zombie: awarding bonus?: " + success);

        Spinner.Hide(k_spinnerID);

        // The ad has finished, so the pending timeout must not also open its failure popup.
        base.StopCoroutine("DelayedCancelAd");

        AdsManager.TrackAdCompleted(success, k_adID);
        AdsManager.TrackAdWatchOutcome(success, k_adID);

        AdsManager.Instance.ClearAd("treasure_zombie");

        // A failed ad records false here, while both timeout paths record true.
        GameAppStateManager.Instance.m_data.UserWatchedTreasureZombieData = success;

        if (success)
        {
            Debug.Log("AdsDebug - Opening treasure zombie ad resume prompt");
            Debug.Log("AdsDebug - UpsellPrestigePromptScreen AdCompletedCheck successful!");
            OpenFrontEndScreen.Instance.DismissInGameScreen(false);
            OpenFrontEndScreen.Instance.OpenTreasureZombieAdReturnPrompt();
        }
        else
        {
            Debug.Log("AdsDebug - UpsellPrestigePromptScreen AdCompletedCheck fails!");
            OpenFrontEndScreen.Instance.DismissInGameScreen(false);
            OpenFrontEndScreen.Instance.OpenPauseScreen();
        }
    }

    /// <summary>
    /// Fires when the ad actually appears on screen, so the wait for it is over and the timeout no
    /// longer applies.
    /// </summary>
    private void BillboardAppeared(string scope, UpsightContentAttributes attributes)
    {
        Debug.Log("Ad billboard has appeared: canceling time-out coroutine");
        Spinner.Hide(k_spinnerID);
        StopCoroutine("DelayedCancelAd");
    }

    /// <summary>
    /// Polls once per real-time interval by starting a fresh copy of itself. m_curWaitTime
    /// accumulates across the chain: with a 1 second step and a 10 second limit, the tenth failed
    /// check reaches 10 and ends polling.
    /// </summary>
    IEnumerator CheckForAd(float time)
    {
        Debug.Log("AdsDebug - CheckForAd wait for 1 secs");

        yield return new WaitForSecondsRealtime(time);

        if (AdsManager.Instance.IsAdPrepared("treasure_zombie"))
        {
            Transform prepAdPop = frontEndModal.transform.Find("Screen_Popup2");
            prepAdPop.gameObject.SetActive(false);
            // WatchAd returns early unless m_isActive is true, so it is re-armed before the retry.
            m_isActive = true;
            WatchAd();
        }
        else
        {
            Debug.Log("AdsDebug - Waiting on ad prep ... wait time : " + m_curWaitTime);

            m_curWaitTime += time;
            
            if (m_curWaitTime < m_adTimeoutTime)
            {
                StartCoroutine(CheckForAd(1));
            }
            else
            {
                Debug.Log("AdsDebug - Waited too long ... ad not available");

                Transform prepAdPop = frontEndModal.transform.Find("Screen_Popup2");
                prepAdPop.gameObject.SetActive(false);
                m_isActive = true;
                // Giving up still counts as watched and leads to the return prompt, unlike a
                // failed ad, which leads to the pause screen.
                GameAppStateManager.Instance.m_data.UserWatchedTreasureZombieData = true;

                OpenFrontEndScreen.Instance.DismissInGameScreen(false);
                OpenFrontEndScreen.Instance.OpenTreasureZombieAdReturnPrompt();

                Debug.Log("AdsDebug - hide spinner");
                Spinner.Hide(k_spinnerID);
            }
        }
    }
}

/*
 * Offers a bonus of starting coins for watching an ad before a van run, and starts the run
 * whichever way the player chooses. OnEnable fills the prompt and asks the server for the regular
 * starting coins. WatchAd and CancelUpsell are the two button paths, and m_isActive makes only the
 * first press count. If the ad is not prepared yet, CheckForAd polls once a second until it is or
 * until m_adTimeoutTime runs out. While an ad is loading, DelayedCancelAd acts as a timeout that
 * BillboardAppeared stops. The paths store whether the player watched in GameAppStateManager's
 * data and end in TeamBuilder.BuildTeamAndStartTeam or an app relaunch.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using MsgPack;

public class UpsellVanPromptScreen : MonoBehaviour
{
    /// <summary>
    /// Spinner key shared by the Show in WatchAd and every Hide call, so they pair up.
    /// </summary>
    private const string k_spinnerID = "van";
    /// <summary>
    /// Placement name passed to every AdsManager tracking call made by this prompt.
    /// </summary>
    private const string k_adID = "vanStart";
    public Text m_titleText = null;
    public Text m_coinBonusText1 = null;
    public Text m_coinBonusText2 = null;
    public Text m_regularCoinText = null;
    public Text m_coinSpendReminderText = null;
    public Button watchAdButton;

    private TeamSelectButton m_teamSelButton;
    /// <summary>
    /// Set when the prompt opens and cleared by the first button handler. The timeout paths set it
    /// back to true so that CancelUpsell runs again from their popup button.
    /// </summary>
    private bool m_isActive = false;
	/// <summary>
	/// Seconds already spent in CheckForAd waiting for the ad; reset to zero before each polling
	/// run.
	/// </summary>
	private float m_curWaitTime = 0;
    private FrontEndModal m_frontEndModal;
    /// <summary>
    /// Finds the scene's FrontEndModal on first use and caches it for the prep-ad popup lookups.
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
    /// Upper limit in seconds for CheckForAd. With one-second polls, the loop gives up after ten
    /// checks.
    /// </summary>
    int m_adTimeoutTime = 10;

    /// <summary>
    /// Subscribes for the object's whole lifetime, not just while it is enabled; OnDestroy removes
    /// the handler.
    /// </summary>
    void Awake()
    {
        UpsightManager.onBillboardAppearEvent += BillboardAppeared;
    }

    void OnDestroy()
    {
        UpsightManager.onBillboardAppearEvent -= BillboardAppeared;
    }

    void OnEnable()
    {
        if (m_teamSelButton == null)
        {
            m_teamSelButton = GameObject.FindObjectOfType<TeamSelectButton>();
        }
        // Hides the team select button while the prompt is shown.
        if (m_teamSelButton != null)
        {
            m_teamSelButton.gameObject.SetActive(false);
        }

        m_titleText.text = TextTableManager.Instance.GetText("$van_ad_title", "");
        m_coinBonusText1.text = TextTableManager.Instance.GetText("$van_ad_upsell", "");
        m_coinSpendReminderText.text = TextTableManager.Instance.GetText("$van_ad_reminder", "");
        // Shows "?" as the coin amount until the server reply below replaces it.
        m_regularCoinText.text = string.Format(TextTableManager.Instance.GetText("$van_ad_current", ""), "?");

        int coins = 0;
        // Asynchronous. The label keeps the placeholder if the request fails or returns nil data.
        ConnectionManager.Instance.Request("getStartingCoinsVal", null, (MessagePackObjectDictionary response) =>
        {
            if (response.GetSuccess())
            {
                if (!response.GetData().IsNil)
                {
                    coins = response.GetData().AsInt32();
                    string converted = TuningManager.Instance.currencyTuning.Convert(coins);
                    m_regularCoinText.text = string.Format(TextTableManager.Instance.GetText("$van_ad_current", ""), converted);
                }
            }
        });

        // The bonus amount comes from local player data, not from the server request.
        string coinBonusString = TuningManager.Instance.currencyTuning.Convert(LocalPlayer.Instance.vanAdBonus);
        m_coinBonusText2.text = string.Format(TextTableManager.Instance.GetText("$van_ad_bonus", ""), coinBonusString);

        m_isActive = true;
        return;
    }

    public void CancelUpsell()
    {
        if (!m_isActive)
        {
            return;
        }
        // Cleared before anything else, so a second tap on either button does nothing.
        m_isActive = false;

        Debug.Log("CANCEL UPSELL CALLED");
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Ad_NoThanks_ButtonPress);
        AdsManager.TrackUpsell(false, k_adID);
        AdsManager.TrackAdWatchChoice(false, k_adID);

        Debug.Log("Cancel Upsell on Run Start: No Bonus Coins awarded");
        OpenFrontEndScreen.Instance.DismissScreen();
        // Starts the run with the stored watched flag rather than false. A path that set it to
        // true earlier, such as the timeout popup, therefore still grants the bonus.
        TeamBuilder.Instance.BuildTeamAndStartTeam(GameAppStateManager.Instance.m_data.UserWatchedStartRunAd);
    }

    public void WatchAd()
    {
        if (!m_isActive)
        {
            return;
        }
        m_isActive = false;

        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Ad_WatchAd_ButtonPress);
        AdsManager.TrackUpsell(true, k_adID);
        AdsManager.TrackAdWatchChoice(true, k_adID);
        Spinner.Show(k_spinnerID);
        // Used for display on AdPopup popup message 

        if (!AdsManager.Instance.IsAdPrepared("van_sequence"))
        { 
            // Ad not ready yet: shows a waiting popup over the modal and polls through CheckForAd,
            // which calls WatchAd again once the ad is ready.
            string AdPrepHeading = TextTableManager.Instance.GetText("$popup_prep_ad_heading", "");
            string AdPrepMessage = TextTableManager.Instance.GetText("$popup_prep_ad_message", "");
            frontEndModal.DismissOnReconnect = false;
            FrontEndPopup2 prepAdPopup = frontEndModal.transform.Find("Screen_Popup2").GetComponent<FrontEndPopup2>();
            prepAdPopup.ShowPopup(AdPrepHeading, AdPrepMessage);
            prepAdPopup.SetOverlay(true);
			m_curWaitTime = 0;
            StartCoroutine(CheckForAd(1.0f));
            return;
        }
        else
        {
            // Ad ready: marks the run start as pending and plays the ad, with a timeout running
            // beside it.
            GameAppStateManager.Instance.m_data.SetUserStartRunPending();
            // Started by name so that BillboardAppeared can stop it with
            // StopCoroutine("DelayedCancelAd"). If no billboard appears within 10 seconds, the
            // timeout popup opens.
            StartCoroutine("DelayedCancelAd", 10f); //wait for spinner.
            // The callback receives whether the ad was watched to the end and passes it on as the
            // bonus decision.
            AdsManager.Instance.WatchAd("van_sequence", (bool AdCompleted) =>
            {
                AdCompletedCheck(AdCompleted);
            });

            MessengerManager.OnPressedWatchVideo();
        }
    }

    private void AdCompletedCheck(bool success)
    {
        Debug.Log("AdsDebug - Upsell completed on van start: awarding bonus coins?: " + success);
        m_isActive = false;

        // Deactivating the object also stops this component's running coroutines, including the
        // DelayedCancelAd timeout.
        gameObject.SetActive(false);

        AdsManager.TrackAdCompleted(success, k_adID);
        AdsManager.TrackAdWatchOutcome(success, k_adID);
        AdsManager.Instance.ClearAd("van_sequence");

        Spinner.Hide(k_spinnerID);
        GameAppStateManager.Instance.m_data.SetUserWatchedStartRunAd(success);

        // When disconnected, no team is built here; the app relaunches instead.
        if (ConnectionManager.Instance.m_state == ConnectionManager.State.CONNECTED)
        {
            TeamBuilder.Instance.BuildTeamAndStartTeam(success);
        }
        else
        {
            GameAppStateManager.Instance.Relaunch();
        }
    }

    void BillboardAppeared(string scope, UpsightContentAttributes attributes)
    {
        // Fires for any Upsight billboard. Hiding the spinner and stopping the timeout here means
        // a shown ad cancels the fallback popup.
        Debug.Log("Ad billboard has appeared: canceling time-out coroutine");
        Spinner.Hide(k_spinnerID);
        StopCoroutine("DelayedCancelAd");
    }

    IEnumerator DelayedCancelAd(float time)
    {
        // Real-time wait, so Time.timeScale does not affect it.
        yield return new WaitForSecondsRealtime(time);

        AdsManager.Instance.ClearAd("van_sequence");
        Spinner.Hide(k_spinnerID);

        //Close frontend prompt popup if it is open
        if (OpenFrontEndScreen.Instance.IsScreenOpen(this.name))
        {
            OpenFrontEndScreen.Instance.DismissScreen();
        }

        // Opens the timeout popup, then rewires its one button to CancelUpsell.
        GameObject adTimeoutScreen = OpenFrontEndScreen.Instance.OpenPopup("Screen_Ad_Timeout", true, true);

        Transform backPanel = adTimeoutScreen.transform.Find("background_panel");
        Transform navPanel = backPanel.transform.Find("navigation_panel");
        Button button = navPanel.transform.Find("Button").GetComponent<Button>();
        Debug.Log("Fired off cancel ad... is the button null? : " + (button == null));
        // Clears the button's earlier listeners so that repeated timeouts do not stack calls.
        button.onClick.RemoveAllListeners();
        // The player gets the bonus even though no ad was shown, because CancelUpsell reads this
        // flag when it starts the run. m_isActive is set so that CancelUpsell does not return
        // early.
        GameAppStateManager.Instance.m_data.SetUserWatchedStartRunAd(true);
        m_isActive = true;
        button.onClick.AddListener(() =>
        {
            CancelUpsell();
        });
        string gcHeading = TextTableManager.Instance.GetText("$popup_ad_failed_heading", "");
        string gcMessage = TextTableManager.Instance.GetText("$popup_ad_failed_message", "");

        Transform infoPanel = backPanel.transform.Find("info_panel");
        infoPanel.Find("text_heading").GetComponent<Text>().text = gcHeading;
        infoPanel.Find("text_message").GetComponent<Text>().text = gcMessage;
    }

	/// <summary>
	/// Polls every `time` seconds by starting a fresh copy of itself, adding `time` to
	/// m_curWaitTime on each miss. With time 1.0 and m_adTimeoutTime 10, the tenth miss brings the
	/// total to 10, which fails the &lt; check and falls through to OnProgressClicked.
	/// </summary>
	private IEnumerator CheckForAd(float time)
	{
		yield return new WaitForSecondsRealtime(time);

		if( AdsManager.Instance.IsAdPrepared("van_sequence") )
        {
            Transform prepAdPop = frontEndModal.transform.Find("Screen_Popup2");
            prepAdPop.gameObject.SetActive(false);

            // WatchAd returns at once unless m_isActive is true, so it is set before calling
            // again.
            m_isActive = true;
			WatchAd();
		}
		else
		{
            Debug.Log("Waiting on ad prep ... wait time : " + m_curWaitTime);
            m_curWaitTime += time;

			if (m_curWaitTime < m_adTimeoutTime )
			{
				StartCoroutine(CheckForAd (1.0f));
			}
			else 
			{
                Debug.Log("Waited too long ... ad not available");
                Transform prepAdPop = frontEndModal.transform.Find("Screen_Popup2");
                prepAdPop.gameObject.SetActive(false);
                // Gives up on the ad and takes the bonus path through the timeout popup.
                OnProgressClicked();
            }
		}
	}

    private void OpenAdFailPopup()
    {
        FrontEndModal _modal = GameObject.FindObjectOfType<FrontEndModal>();
        FrontEndPopup popup = _modal.transform.Find("Screen_Popup").GetComponent<FrontEndPopup>();
        popup.ShowPopup("", "Sorry ads are not available, but you will still get your bonus!!", "Ok", new ButtonPressedHandler(OnProgressClicked));
    }

    /// <summary>
    /// Grants the bonus and opens the timeout popup after 0.1 seconds through DelayedCancelAd,
    /// which sets the same flag and state again.
    /// </summary>
    private void OnProgressClicked()
    {
        GameAppStateManager.Instance.m_data.SetUserWatchedStartRunAd(true);
        m_isActive = true;

        StartCoroutine(DelayedCancelAd(0.1f));
    }
}

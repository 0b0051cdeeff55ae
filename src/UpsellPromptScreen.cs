/*
 * Offers a crate reward for watching a rewarded "crate_redeem" ad and grants the crate through the
 * StoreScreen whatever the outcome: TryFree for "free_crate", TryPaid for anything else. The
 * watched flag passed along is GameAppStateManager's UserWatchedCrateAd. It is false after
 * DeclineUpsell, the ad's real outcome after it plays, and true after a timeout. WatchAd either
 * plays a ready ad under a 10-second timeout or polls once a second through CheckForAd until the
 * ad is ready or 10 seconds pass. The m_isActive flag blocks repeat presses until one of those
 * paths re-arms it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class UpsellPromptScreen : MonoBehaviour
{
    /// <summary>
    /// Spinner key shared by WatchAd and every Hide call in this class.
    /// </summary>
    private const string k_spinnerID = "crate";
    /// <summary>
    /// Analytics tag only; the ad placement string is "crate_redeem".
    /// </summary>
    private const string k_adID = "crate";

    /// <summary>
    /// Public item id: "free_crate" routes to TryFree, and any other value, including null, routes
    /// to TryPaid.
    /// </summary>
    public string m_upsellItem;

    private StoreScreen m_crateStore;
    public Button watchAdButton;

    private int adCompleteCount;
    private bool m_isActive;
    private float m_curWaitTime;
    private FrontEndModal m_frontEndModal;
    private int m_adTimeoutTime = 10;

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
        if (m_crateStore == null)
        {
            // The store is cached on first enable; CancelUpsell and AdCompletedCheck call into it
            // without a null check.
            m_crateStore = OpenFrontEndScreen.Instance.m_crateStore;
        }

        m_isActive = true;
    }

    /// <summary>
    /// The flag is cleared first because CancelUpsell passes the stored value to the store, so a
    /// plain decline grants the crate as unwatched.
    /// </summary>
    public void DeclineUpsell()
    {
        GameAppStateManager.Instance.m_data.UserWatchedCrateAd = false;
        CancelUpsell();
        OpenFrontEndScreen.Instance.DismissScreen();
    }

    public void CancelUpsell()
    {
        if (!m_isActive)
        {
            return;
        }

        m_isActive = false;

        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Ad_NoThanks_ButtonPress);

        Debug.Log("Upsell declined: awarding initial crate's items");

        //For analytics
        AdsManager.TrackUpsell(false, k_adID);
        AdsManager.TrackAdWatchChoice(false, k_adID);

        // This reads the stored flag rather than taking a parameter, so the same method serves a
        // plain decline (false) and the timeout popup's button (true, set in DelayedCancelAd).
        if (m_upsellItem == "free_crate")
        {
            m_crateStore.TryFree(m_upsellItem, GameAppStateManager.Instance.m_data.UserWatchedCrateAd);
        }
        else
        {
            m_crateStore.TryPaid(m_upsellItem, GameAppStateManager.Instance.m_data.UserWatchedCrateAd);
        }
    }

    /// <summary>
    /// WatchAd starts this by name so AdCompletedCheck and BillboardAppeared can stop it, and
    /// CheckForAd starts it directly. It uses scaled WaitForSeconds, so it does not advance while
    /// Time.timeScale is zero.
    /// </summary>
    IEnumerator DelayedCancelAd(float time)
    {
        yield return new WaitForSeconds(time);

        AdsManager.Instance.ClearAd("crate_redeem");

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
        button.onClick.RemoveAllListeners();

        // Set before the button is wired, so tapping it grants the crate with the watched flag
        // true.
        GameAppStateManager.Instance.m_data.UserWatchedCrateAd = true;
        // need to reallow button to be pressable now then
        m_isActive = true;

        // CancelUpsell passes its guard only because m_isActive was set just above.
        button.onClick.AddListener(delegate () { CancelUpsell(); });

        //Set Ad Timeout Text
        string gcHeading = TextTableManager.Instance.GetText("$popup_ad_failed_heading", string.Empty);
        string gcMessage = TextTableManager.Instance.GetText("$popup_ad_failed_message", string.Empty);

        Transform infoPanel = backPanel.transform.Find("info_panel");
        infoPanel.Find("text_heading").GetComponent<Text>().text = gcHeading;
        infoPanel.Find("text_message").GetComponent<Text>().text = gcMessage;
    }

    /// <summary>
    /// With no ad prepared, this shows the preparing popup and polls. Otherwise it arms the 10 s
    /// timeout and plays the ad, with AdCompletedCheck as the callback.
    /// </summary>
    public void WatchAd()
    {
        if (!m_isActive)
        {
            return;
        }

        m_isActive = false;

        //For analytics
        AdsManager.TrackUpsell(true, k_adID);
        AdsManager.TrackAdWatchChoice(true, k_adID);

        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Ad_WatchAd_ButtonPress);

        Spinner.Show(k_spinnerID, null);

        if (!AdsManager.Instance.IsAdPrepared("crate_redeem"))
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
            StartCoroutine("DelayedCancelAd", 10f);
            AdsManager.Instance.WatchAd("crate_redeem", delegate(bool AdCompleted)
               {
                   AdCompletedCheck(AdCompleted);
               });

            MessengerManager.OnPressedWatchVideo();
        }
    }

    /// <summary>
    /// Runs for both success and failure. The crate is still granted on failure, with success false
    /// passed to the store.
    /// </summary>
    private void AdCompletedCheck(bool success)
    {
        m_isActive = false;
        Spinner.Hide(k_spinnerID);

        StopCoroutine("DelayedCancelAd");

        //For analytics
        AdsManager.TrackAdCompleted(success, k_adID);
        AdsManager.TrackAdWatchOutcome(success, k_adID);

        AdsManager.Instance.ClearAd("crate_redeem");
        OpenFrontEndScreen.Instance.DismissScreen();

        Debug.Log("AdsDebug - AD COMPLETE SUCCESS what is upsell item? " + m_upsellItem);
        //give user item
        GameAppStateManager.Instance.m_data.UserWatchedCrateAd = success;

        // While disconnected it returns after the flag is saved and the screen dismissed, without
        // calling the store.
        if (ConnectionManager.Instance.m_state != ConnectionManager.State.CONNECTED)
            return;

        if (m_upsellItem == "free_crate")
        {
            m_crateStore.TryFree(m_upsellItem, success);
        }
        else
        {
            m_crateStore.TryPaid(m_upsellItem, success);
        }
    }

    /// <summary>
    /// The ad appearing cancels the timeout, so an ad longer than 10 s does not trigger the timeout
    /// popup.
    /// </summary>
    private void BillboardAppeared(string scope, UpsightContentAttributes attributes)
    {
        Debug.Log("AdsDebug - Ad billboard has appeared: canceling time-out coroutine");
        //Cancel timeout in case this took a long time
        Spinner.Hide(k_spinnerID);
        StopCoroutine("DelayedCancelAd");
    }

    /// <summary>
    /// Example: ten misses at 1 s bring m_curWaitTime to 10, which fails the check below and
    /// switches to the timeout branch.
    /// </summary>
    IEnumerator CheckForAd(float time)
    {
        yield return new WaitForSeconds(time);
        if (AdsManager.Instance.IsAdPrepared("crate_redeem"))
        {
            Transform prepAdPop = frontEndModal.transform.Find("Screen_Popup2");
            prepAdPop.gameObject.SetActive(false);
            // WatchAd cleared m_isActive on its first call, so it must be re-armed before the
            // repeat call or the guard would return at once.
            m_isActive = true;
            WatchAd();
        }
        else
        {
            m_curWaitTime += time;

            if (m_curWaitTime < m_adTimeoutTime)
            {
                StartCoroutine(CheckForAd(1.0f));
            }
            else
            {
                //cancel if the ad has not been prepared in time
                m_curWaitTime = 0f;
                // On timeout the spinner is left showing until DelayedCancelAd hides it 0.1 s
                // later.
                Transform prepAdPop = frontEndModal.transform.Find("Screen_Popup2");
                GameAppStateManager.Instance.m_data.UserWatchedCrateAd = true;
                prepAdPop.gameObject.SetActive(false);
                m_isActive = true;
                StartCoroutine(DelayedCancelAd(0.1f));
            }
        }
    }
}

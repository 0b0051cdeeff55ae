/*
 * Shows a login-reward calendar from the player's dc_cal property and claims the next day's reward
 * from the server. SetValues rebuilds one CalendarEntry per tuned item when the calendar id
 * changes and marks collected and next days. It enables the claim button only when exactly one
 * time period has passed since the last claim. ClaimClicked locks input and pauses coin display
 * updates until the reply: a dictionary reply is shown as a crate, while a string reply runs a
 * gems or prestige animation whose end restores input and calls SetValues again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Specialized;
using System;
using MsgPack;
using System.Collections.Generic;

public class CalendarScreen : MonoBehaviour {
    public Text screenTitleText;
    public Text titleText;
    public Text progressText;

    public GameObject claimButton;

    public GameObject calendarEntryPrefab;
    public Transform contentRect;

    [Header("For Diamonds Animation")]
    public CoinDisplayScript coinScript;
    public DiamondGiver gemsGiver;
    public PrestigeGiver prestigeGiver;

    /// <summary>
    /// Last calendar id shown; a different id from the server clears the entries so they are
    /// rebuilt.
    /// </summary>
    private string calendarId = string.Empty;
    /// <summary>
    /// Claimed day count from the server; it doubles as the index of the next item to claim and is
    /// only refreshed when SetValues re-reads it.
    /// </summary>
    private int calendarProgress;
    /// <summary>
    /// Start of the calendar, in the same unit as currentDay in SetValues, since the two are
    /// subtracted.
    /// </summary>
    private int calendarStart;
    private CalendarTuning calendar;

    private DateTime epoch;

    /// <summary>
    /// Blocks repeat claims while a request is in flight; both callbacks clear it.
    /// </summary>
    private bool waitingForResponse;

    private void Awake() {
        epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }

    private void OnEnable() {
        screenTitleText.text = TextTableManager.Instance.GetText("$calendar_screen_name");
        titleText.text = TextTableManager.Instance.GetText("$calendar_title");

        claimButton.transform.Find("claim_text").GetComponent<Text>().text = TextTableManager.Instance.GetText("$CLAIM");

        SetValues();
    }

    private void OnDisable() {

    }

    private void SetValues() {
        // Keys read: id, prog and st. With no dc_cal property, nothing on screen changes.
        HybridDictionary calendarDict = (HybridDictionary)Playground.App.Manager.LocalPlayer.Property("dc_cal");
        if (calendarDict == null) {
            return;
        }
        if (calendarId != (string)calendarDict["id"]) {
            //clear out content
            foreach (Transform child in contentRect) {
                Destroy(child.gameObject);
            }
            // Destroy only takes effect at the end of the frame, so the children are also detached
            // to drop childCount to zero now.
            contentRect.DetachChildren();
        }
        calendarId = (string)calendarDict["id"];
        calendarProgress = Convert.ToInt32(calendarDict["prog"]);
        calendarStart = Convert.ToInt32(calendarDict["st"]);

        if (TuningManager.Instance.calendarTuning.ContainsKey(calendarId)) {
            calendar = TuningManager.Instance.calendarTuning[calendarId];
            // Old children are detached when cleared, so childCount is zero here and new entries
            // are made on this pass.
            if (contentRect.transform.childCount == 0) {
                for (int i = 0; i < calendar.items.Count; i++) {
                    GameObject obj = Instantiate(calendarEntryPrefab);
                    obj.transform.SetParent(contentRect, false);
                }
            }
            for (int i = 0; i < calendar.items.Count; i++) {
                CalendarItem calendarItem = calendar.items[i];

                // The icon name falls back from icon to item to bundle, taking the first that is
                // not null.
                string image = calendarItem.icon != null ? calendarItem.icon : calendarItem.item != null ? calendarItem.item : calendarItem.bundle;
                Sprite sprite = ItemIconFinder.Instance.GetSpriteByName(image);

                GameObject obj = contentRect.transform.GetChild(i).gameObject;
                // Days up to calendarProgress get the overlay; index calendarProgress is the next
                // day to claim, e.g. progress 3 highlights the fourth entry.
                obj.GetComponent<CalendarEntry>().Init(this, i + 1, sprite, (i + 1 > calendarProgress), (i == (calendarProgress)));
            }

            // ServerNowUtc is treated as milliseconds since the Unix epoch; the span back to the
            // epoch gives whole hours or whole days, depending on altRewardsTimer, truncated by
            // the int cast.
            DateTime currentTime = epoch.AddMilliseconds(Playground.App.Manager.ServerNowUtc);
            TimeSpan diff = currentTime.Subtract(epoch);
            int currentDay = TuningManager.Instance.playerTuning.general.altRewardsTimer ? (int) diff.TotalHours : (int) diff.TotalDays;
            int dayDiff = currentDay - calendarStart;
            // Counts the periods elapsed since the last claim. With start 100 and progress 3, day
            // 103 gives 3 - 2 = 1 and the button is enabled; day 102 gives 0 and day 105 gives 3,
            // both leaving it disabled. A full calendar, where progress equals the item count,
            // also disables it.
            int daysCollected = dayDiff - (calendarProgress - 1);
            if (daysCollected == 1 && calendarProgress < calendar.items.Count) {
                claimButton.GetComponent<Button>().enabled = true;
                claimButton.GetComponent<ButtonDisable>().SetEnabled(true);
            }
            else {
                claimButton.GetComponent<Button>().enabled = false;
                claimButton.GetComponent<ButtonDisable>().SetEnabled(false);
            }
        }
    }

    public void ClaimClicked() {
        if (!waitingForResponse) {
            waitingForResponse = true;
            // Input stays off and coin display updates stay paused until a callback or the reward
            // animation restores them.
            GameAppStateManager.Instance.m_input.SetInputEnabled(false);
            coinScript.SetShouldUpdateUI(false);
            ConnectionManager.Instance.Request("claimCalendarReward", null, RewardClaimedSuccess, RewardClaimedFailure);
        }
    }

    private void RewardClaimedSuccess(MessagePackObjectDictionary response) {
        waitingForResponse = false;
        // Captured before any refresh, so the analytics event reports the 1-based day just
        // claimed; progress 3 gives day 4.
        int previousDay = this.calendarProgress;
        if (response.GetSuccess()) {
            SoundManager.Instance.PlaySfxUI(SfxUIEvent.Achievement_Claim);
            // A dictionary reply is treated as crate contents and loaded as a metal crate. Input
            // and coin updates are restored right away rather than after an animation.
            if (response.GetData().IsDictionary) {
                CrateScreen crateScreen = OpenFrontEndScreen.Instance.m_crateScreen;
                if (crateScreen != null) {
                    coinScript.SetShouldUpdateUI(true);
                    GameAppStateManager.Instance.m_input.SetInputEnabled(true);
                    GameAppStateManager.Instance.m_crate.LoadData(response.GetData(), "metal");
                    crateScreen.InitCrateWithItems(false, 0);
                    SetValues();
                }
            }
            else {
                // Otherwise the data is a reward type string; an unrecognised type is only logged.
                string rewardType = response.GetData().AsString();
                if (rewardType == "premium_currency") {
                    StartGemsAnimation();
                }
                else if (rewardType == "prestige_tokens") {
                    StartPrestigeAnimation();
                }
                else {
                    Debug.Log("Daily login reward does not match any known types");
                }
            }
        }
        else {
            OpenFrontEndScreen.Instance.OpenErrorScreen(TextTableManager.Instance.GetText("$error_heading"), TextTableManager.Instance.GetText("$reward_claim_failed"));
            Debug.LogWarning("Calendar reward claimed failed: " + response.GetResponse());
            coinScript.SetShouldUpdateUI(true);
            GameAppStateManager.Instance.m_input.SetInputEnabled(true);
            claimButton.GetComponent<Button>().enabled = true;
        }

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("success", response.GetSuccess());
        dict.Add("day", previousDay + 1);
        AnalyticsManager.Instance.CustomEvent("daily_login_claimed", dict);
    }

    private void RewardClaimedFailure(Playground.Error err) {
        waitingForResponse = false;
        coinScript.SetShouldUpdateUI(true);
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
        claimButton.GetComponent<Button>().enabled = true;
        Debug.LogWarning("Calendar reward claim failed: " + err);
    }

    private void StartGemsAnimation() {
        AndroidBackButton.Instance.Register_Flashing_Prompt_Unavailable();
        // calendarProgress still holds the pre-claim value here, so this indexes the item that was
        // just claimed.
        int amount = calendar.items[calendarProgress].count;
        if (amount > 0) {
            // Smaller rewards space their icons further apart, e.g. amount 5 gives 0.25/5 + 0.05 =
            // 0.1 seconds between icons before DiamondGiver's speed factor.
            float spawnInterval = 0.25f / amount + 0.05f;
            if (gemsGiver) {
                RectTransform rt = claimButton.GetComponent<RectTransform>();
                // Icons start from the claim button. Finished is passed as the completion
                // callback, and it is called directly instead when the amount is zero or less or
                // no giver is set.
                gemsGiver.Spawn(rt, this.coinScript, amount, spawnInterval, true, Finished);
                return;
            }
        }
        Finished();
    }

    private void StartPrestigeAnimation() {
        AndroidBackButton.Instance.Register_Flashing_Prompt_Unavailable();
        int amount = calendar.items[calendarProgress].count;
        if (amount > 0) {
            prestigeGiver.Give(LocalPlayer.Instance.prestigeTokens, amount, true, FinishedPrestige);
            return;
        }
        Finished();
    }

    private void Finished() {
        coinScript.SetShouldUpdateUI(true);
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
        SetValues();
        AndroidBackButton.Instance.Register_DismissScreen();
    }

    private void FinishedPrestige() {
        // Invoke looks the method up by name, so renaming DismissPrestige would silently stop the
        // dismissal; the 1.5 second delay keeps the prestige display up first.
        Invoke("DismissPrestige", 1.5f);
    }

    private void DismissPrestige() {
        prestigeGiver.Dismiss();
        coinScript.SetShouldUpdateUI(true);
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
        SetValues();
        AndroidBackButton.Instance.Register_DismissScreen();
    }
}

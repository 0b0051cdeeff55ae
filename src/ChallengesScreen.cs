/*
 * Shows the player's daily objective from the daily_obj property and claims its reward. SetValues
 * fills text, icon and progress bar in one of three states: reached but unclaimed, with the claim
 * button enabled; claimed, with a trophy and an empty bar; or still in progress. A claim locks
 * input and pauses coin display updates. On success, a coin animation ends in Finished, which
 * restores both and re-reads the objective.
 */
using UnityEngine;
using System.Collections.Specialized;
using UnityEngine.UI;
using MsgPack;
using System.Collections.Generic;

public class ChallengesScreen : MonoBehaviour {
    public Text screenTitleText;
    public Text titleText;
    public Text descText;
    public Text progressText;
    public Image rewardIcon;
    public Text rewardAmount;
    public Image progressBarFill;
    public GameObject glow;
    public GameObject claimButton;
    public GameObject progressBar;

    [Header("For Diamonds Animation")]
    public CoinDisplayScript coinScript;
    public DiamondGiver giver;

    private string challengeId = string.Empty;
    /// <summary>
    /// Server flag for a reward already taken; it outranks progress when the display state is
    /// picked.
    /// </summary>
    private bool challengeClaimed;
    private long challengeProgress;
    private long challengeRequired;
    private ChallengeTuning challenge;

    private bool waitingForResponse;

    private void Awake() {

    }

    private void OnEnable() {
        screenTitleText.text = TextTableManager.Instance.GetText("$challenges_screen_name");
        titleText.text = TextTableManager.Instance.GetText("$challenges_title");

        claimButton.transform.Find("claim_text").GetComponent<Text>().text = TextTableManager.Instance.GetText("$CLAIM");

        SetValues();
    }

    private void OnDisable() {

    }

    private void SetValues() {
        // Keys read: id, done, prog and req. The id must exist in challengeTuning, which is
        // indexed directly.
        HybridDictionary rewardsDict = (HybridDictionary)Playground.App.Manager.LocalPlayer.Property("daily_obj");
        if (rewardsDict == null) {
            return;
        }
        challengeId = (string)rewardsDict["id"];
        challengeClaimed = (bool)rewardsDict["done"];
        challengeProgress = System.Convert.ToInt64(rewardsDict["prog"]);
        challengeRequired = System.Convert.ToInt64(rewardsDict["req"]);

        challenge = TuningManager.Instance.challengeTuning[challengeId];

        string formattedReqAmount = TuningManager.Instance.currencyTuning.Convert(challengeRequired);

        // The tuned description is a text key whose format string gets the required amount,
        // formatted by currencyTuning, as its first argument.
        descText.text = string.Format(TextTableManager.Instance.GetText(challenge.description),formattedReqAmount);
        rewardAmount.text = TuningManager.Instance.currencyTuning.Convert(challenge.rewardAmt);
        rewardIcon.sprite = ItemIconFinder.Instance.GetSpriteByName(challenge.rewardImg);

        //Setup Progress Bar 
        if (challengeProgress >= challengeRequired && !challengeClaimed) {
            claimButton.SetActive(true);
            claimButton.GetComponent<Button>().enabled = true;
            claimButton.GetComponent<ButtonDisable>().SetEnabled(true);
            rewardAmount.gameObject.SetActive(true);
            glow.SetActive(false);

            Vector3 value = progressBarFill.rectTransform.localScale;
            // Progress can pass the requirement, so the bar is clamped to full: 150 of 100 gives
            // min(1, 1.5) = 1.
            value.x = Mathf.Min(1f, ((float)challengeProgress / (float)challengeRequired));
            progressBarFill.rectTransform.localScale = value;

            progressText.text = TuningManager.Instance.currencyTuning.Convert(challengeProgress) + "/" + formattedReqAmount;
        }
        // If completed show trophy by itself
        else if (challengeClaimed) {
            progressBar.SetActive(true);
            claimButton.GetComponent<Button>().enabled = false;
            claimButton.GetComponent<ButtonDisable>().SetEnabled(false);
            rewardAmount.gameObject.SetActive(false);
            // The trophy replaces the reward sprite set above, and the bar is emptied rather than
            // filled.
            rewardIcon.sprite = ItemIconFinder.Instance.GetSpriteByName("trophy");
            glow.SetActive(true);

            Vector3 value = progressBarFill.rectTransform.localScale;
            value.x = 0;
            progressBarFill.rectTransform.localScale = value;

            progressText.text = "COMPLETED!";
        }
        // If not reached challenge completion then don't show claim button
        else {
            progressBar.SetActive(true);
            claimButton.GetComponent<Button>().enabled = false;
            claimButton.GetComponent<ButtonDisable>().SetEnabled(false);
            rewardAmount.gameObject.SetActive(true);
            glow.SetActive(false);

            Vector3 value = progressBarFill.rectTransform.localScale;
            // This branch is only reached while progress is below the requirement, so no clamp is
            // applied: 30 of 120 gives a bar scale of 0.25.
            value.x = ((float)challengeProgress / (float)challengeRequired);
            progressBarFill.rectTransform.localScale = value;

            progressText.text = TuningManager.Instance.currencyTuning.Convert(challengeProgress) + "/" + formattedReqAmount;
        }
    }

    public void ClaimClicked() {
        // The flag holds off a second request until one of the two callbacks clears it.
        if (!waitingForResponse) {
            waitingForResponse = true;
            GameAppStateManager.Instance.m_input.SetInputEnabled(false);
            coinScript.SetShouldUpdateUI(false);
            ConnectionManager.Instance.Request("claimDailyObjective", null, RewardClaimedSuccess, RewardClaimedFailure);
        }
    }

    private void RewardClaimedSuccess(MessagePackObjectDictionary response) {
        waitingForResponse = false;
        if (response.GetSuccess()) {
            string value = response.GetData().AsString();
            SoundManager.Instance.PlaySfxUI(SfxUIEvent.Achievement_Claim);
            StartRewardAnimation();
        }
        else {
            // A false success flag shows the error screen and hands input and coin updates back at
            // once.
            OpenFrontEndScreen.Instance.OpenErrorScreen(TextTableManager.Instance.GetText("$error_heading"), TextTableManager.Instance.GetText("$reward_claim_failed"));
            Debug.LogWarning("Reward claimed failed: " + response.GetResponse());
            coinScript.SetShouldUpdateUI(true);
            GameAppStateManager.Instance.m_input.SetInputEnabled(true);
            claimButton.GetComponent<Button>().enabled = true;
        }

        // Sent for both outcomes, with the objective id read before the refresh in Finished.
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("success", response.GetSuccess());
        dict.Add("id", challengeId);
        AnalyticsManager.Instance.CustomEvent("daily_challenge_claimed", dict);
    }

    /// <summary>
    /// Error callback of the request: unlike a false success flag, it restores input without
    /// showing an error screen.
    /// </summary>
    private void RewardClaimedFailure(Playground.Error err) {
        waitingForResponse = false;
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
        claimButton.GetComponent<Button>().enabled = true;
        Debug.LogWarning("Daily challenge reward claim failed: " + err);
        coinScript.SetShouldUpdateUI(true);
    }

    private void StartRewardAnimation() {
        AndroidBackButton.Instance.Register_Flashing_Prompt_Unavailable();
        // A reward of zero or less skips the animation. For example, 50 coins gives 0.25 / 50 +
        // 0.05 = 0.055 seconds between icons.
        if (challenge.rewardAmt > 0) {
            // Same spacing as the calendar: fewer coins give a longer gap between icons.
            float spawnInterval = 0.25f / challenge.rewardAmt + 0.05f;
            if (giver) {
                // Coins start from the reward icon. Finished is the completion callback, and it is
                // called directly when there is no giver.
                RectTransform rt = rewardIcon.GetComponent<RectTransform>();
                giver.Spawn(rt, this.coinScript, challenge.rewardAmt, spawnInterval, true, Finished);
                return;
            }
        }
        Finished();
    }

    private void Finished() {
        coinScript.SetShouldUpdateUI(true);
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
        SetValues();
        AndroidBackButton.Instance.Register_DismissScreen();
    }
}

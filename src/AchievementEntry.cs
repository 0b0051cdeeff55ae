/*
 * Drives one row of the achievements list. It turns an Achievement record into text, a reward
 * icon, a progress bar, a claim button and rank stars, and redraws them whenever the screen passes
 * in new data. A successful claim locks the screen's scroll view and currency display. The screen
 * forwards the manager's reward-claimed event to StartRewardAnimation, whose end calls Finished to
 * release those locks and rebuild the whole list. Init must run first, because every other method
 * reads the record and screen it stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementEntry : MonoBehaviour {
    public Text m_titleText;
	public Text m_descText;
	public Text m_progressText;
	public Image m_rewardIcon;
	public Text m_rewardAmount;

	public Image m_progressBarFill;
	public GameObject m_glow;
	public GameObject m_claimButton;
	public GameObject m_progressBar;

	public GameObject m_starHolder;
	public Sprite m_filledStar;
	public Sprite m_emptyStar;

	private Achievement m_achievementData;
	private AchievementsScreen m_achievementsScreen;

	/// <summary>
	/// Stores the record and the owning screen, then renders. Later steps use the screen reference
	/// to lock and unlock its scroll view and currency display.
	/// </summary>
	public void Init(Achievement a_achievementData, AchievementsScreen a_achievementsScreen) {
		m_achievementData = a_achievementData;
		m_achievementsScreen = a_achievementsScreen;
		SetValues();
	}

	public void UpdateEntry(Achievement a_achievementData) {
		m_achievementData = a_achievementData;
		SetValues();
	}

	public void ClaimClicked() {
		// Only a claim the manager accepts takes the locks below. Only Finished releases them, and
		// Finished is reached through StartRewardAnimation.
		if(AchievementsManager.Instance.ClaimAchievementReward(m_achievementData.id)) {
			Debug.Log("Claim Clicked");
			AndroidBackButton.Instance.Register_Flashing_Prompt_Unavailable();
			m_achievementsScreen.m_scrollView.GetComponent<ScrollRect>().enabled = false;
			m_achievementsScreen.m_currencyScript.SetShouldUpdateUI(false);
			m_claimButton.SetActive(false);
		}
	}

	public AchievementIds GetAchievementId() {
		return m_achievementData.id;
	}

	public void StartRewardAnimation() {
		if(m_achievementData.reward > 0) {
			// The per-diamond interval shrinks as the reward grows but stays above 0.05. A reward
			// of 5 gives 0.25/5 + 0.05 = 0.1, and a reward of 50 gives 0.055.
			float perDiamond = (0.25f / ((float)m_achievementData.reward)) + 0.05f;
			DiamondGiver dg = GameObject.FindObjectOfType<DiamondGiver>();
			// With no DiamondGiver, or a reward of zero or less, Finished runs at once so the
			// claim locks are still released. When diamonds spawn, Finished is their callback, and
			// the return stops it from running twice.
			if(dg) {
				RectTransform start = m_rewardIcon.GetComponent<RectTransform>();
				// The coin display that the diamonds fly to is looked up by name as a "TopPanel"
				// child of the screen's parent.
				CoinDisplayScript end = m_achievementsScreen.transform.parent.Find("TopPanel").GetComponent<CoinDisplayScript>();
				dg.Spawn(start, end, m_achievementData.reward, perDiamond, true, Finished);
				return;
			}
		}
		Finished();
	}

	private void SetValues() {
        // The required amount is formatted once. It fills the description's {0} placeholder and
        // also forms the right side of the progress text.
        var framedOptionalString = TuningManager.Instance.currencyTuning.Convert(m_achievementData.required);
		m_titleText.text = m_achievementData.name.ToUpper();
		m_descText.text = string.Format(m_achievementData.description, framedOptionalString).ToUpper();
		m_rewardAmount.text = TuningManager.Instance.currencyTuning.Convert(m_achievementData.reward);
		m_rewardIcon.sprite = ItemIconFinder.Instance.GetSpriteByName(ChooseRewardImage(m_achievementData.reward));
		// Three layouts come out of these branches. Completed, whether claimable or not, shows the
		// trophy, the glow, an empty bar and "COMPLETED!". Claimable but not completed swaps the
		// bar for the claim button. Anything else shows the progress bar.
		if(m_achievementData.claimable) {
			if(m_achievementData.completed) {
				m_progressBar.SetActive(true);
				m_claimButton.SetActive(false);
				m_rewardAmount.gameObject.SetActive(false);
				m_rewardIcon.sprite = ItemIconFinder.Instance.GetSpriteByName("trophy");
				m_glow.SetActive(true);
				Vector3 newscale = m_progressBarFill.rectTransform.localScale;
				newscale.x = 0f;
				m_progressBarFill.rectTransform.localScale = newscale;
				m_progressText.text = "COMPLETED!";
			}
			else {
				m_progressBar.SetActive(false);
				m_claimButton.SetActive(true);
			}
		}
		else if(m_achievementData.completed) {
			m_progressBar.SetActive(true);
			m_claimButton.SetActive(false);
			m_rewardAmount.gameObject.SetActive(false);
			m_rewardIcon.sprite = ItemIconFinder.Instance.GetSpriteByName("trophy");
			m_glow.SetActive(true);
            Vector3 newscale = m_progressBarFill.rectTransform.localScale;
            newscale.x = 0f;
            m_progressBarFill.rectTransform.localScale = newscale;
            m_progressText.text = "COMPLETED!";
		}
		else {
			m_progressBar.SetActive(true);
			m_claimButton.SetActive(false);
			Vector3 newscale = m_progressBarFill.rectTransform.localScale;
			// The fill is raw progress over required: 30 of 120 gives 0.25. The text below uses
			// clampedProgress instead.
			newscale.x = ((float)m_achievementData.progress / m_achievementData.required);
			m_progressBarFill.rectTransform.localScale = newscale;
            m_progressText.text = TuningManager.Instance.currencyTuning.Convert(m_achievementData.clampedProgress) + "/" + framedOptionalString;
		}
		// A star is filled when its index is below currentRank and shown when its index is at most
		// maxRank. With currentRank 1 and maxRank 2, star 0 is filled, stars 1 and 2 are empty,
		// and the rest are hidden.
		Image[] images = m_starHolder.GetComponentsInChildren<Image>();
		for(int i = 0; i < images.Length; ++i) {
			images[i].sprite = i < m_achievementData.currentRank ? m_filledStar : m_emptyStar;
			images[i].gameObject.SetActive(i <= m_achievementData.maxRank);
		}
	}

	/// <summary>
	/// Picks an icon tier by reward: 100 and up gives 05, 50 to 99 gives 04, 20 to 49 gives 03, 10
	/// to 19 gives 02, and anything lower, including zero, gives 01. A reward of 35 gives
	/// ui_diamonds_03.
	/// </summary>
	private string ChooseRewardImage(int reward) {
		if(reward >= 100) {
			return "ui_diamonds_05";
		}
		else if(reward >= 50) {
			return "ui_diamonds_04";
		}
		else if(reward >= 20) {
			return "ui_diamonds_03";
		}
		else if(reward >= 10) {
			return "ui_diamonds_02";
		}
		else {
			return "ui_diamonds_01";
		}
	}

	/// <summary>
	/// Undoes the claim locks, then rebuilds every row through UpdateUI, which destroys this entry.
	/// Unity defers Destroy to the end of the frame, so the lines after it still run: they
	/// re-enable game input and restore the back button's dismiss behaviour.
	/// </summary>
	private void Finished() {
		m_achievementsScreen.m_scrollView.GetComponent<ScrollRect>().enabled = true;
		m_achievementsScreen.m_currencyScript.SetShouldUpdateUI(true);
		m_achievementsScreen.UpdateUI();
		GameAppStateManager.Instance.m_input.SetInputEnabled(true);
		AndroidBackButton.Instance.Register_DismissScreen();
	}
}

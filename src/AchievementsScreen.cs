/*
 * Builds the achievements list with one prefab row per manager record, skipping Unknown, and keeps
 * it in step with the manager's events while the screen is enabled. OnEnable subscribes to the
 * update and reward events, scrolls to the top and builds the rows. OnDisable unsubscribes and
 * destroys the rows. An update event refreshes every row in place. A reward event starts the
 * animation on the matching row, which later calls UpdateUI again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AchievementsScreen : MonoBehaviour {
	public GameObject m_achievementPrefab;
	public Transform m_contentRect;
	public Text m_noAchievementsText;

	public GameObject m_walletIcon;
	public GameObject m_diamondPrefab;

	public GameObject m_scrollView;

	public CoinDisplayScript m_currencyScript;

	private List<AchievementEntry> m_achievementEntries;

	private void OnEnable() {
        GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.Achievements, true);
		// The list is recreated on each enable. It must exist before UpdateUI below, which clears
		// it.
		m_achievementEntries = new List<AchievementEntry>();
        AchievementsManager.Instance.OnAchievementUpdated += UpdateAchievementEntry;
		AchievementsManager.Instance.OnRewardClaimed += DisplayRewardAnimation;
		m_scrollView.GetComponent<ScrollRect>().enabled = true;
		// A vertical normalized position of 1.0 puts the list at its top.
		m_scrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;
		m_currencyScript.SetShouldUpdateUI(true);
		UpdateUI();
	}

	private void OnDisable() {
		// These checks let OnDisable run even when the singletons are already gone.
		if(GameAppStateManager.Instance) {
            GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.Achievements, false);
        }
		if(AchievementsManager.Instance != null) {
			AchievementsManager.Instance.OnAchievementUpdated -= UpdateAchievementEntry;
			AchievementsManager.Instance.OnRewardClaimed -= DisplayRewardAnimation;
			foreach(Transform t in m_contentRect) {
				Destroy(t.gameObject);
			}
		}
	}

	public void UpdateUI() {
		// Destroy is deferred to the end of the frame, so the old rows stay children until then
		// and the new rows are added after them.
		m_achievementEntries.Clear();
		foreach(Transform t in m_contentRect) {
			Destroy(t.gameObject);
		}
		bool hasAchievements = false;
		foreach(KeyValuePair<AchievementIds, Achievement> pair in AchievementsManager.Instance.achievements) {
			AchievementIds type = pair.Key;
			Achievement data = pair.Value;
			// Unknown records get no row and do not count toward hasAchievements. A dictionary
			// holding only Unknown therefore shows the empty-list text.
			if(type != AchievementIds.Unknown) {
				hasAchievements = true;
				GameObject newEntry = Instantiate(m_achievementPrefab);
				newEntry.transform.SetParent(m_contentRect, false);
				m_achievementEntries.Add(newEntry.GetComponent<AchievementEntry>());
				AchievementEntry achievementEntry = newEntry.GetComponent<AchievementEntry>();
				achievementEntry.Init(data, this);
			}
		}

		m_noAchievementsText.gameObject.SetActive(!hasAchievements);
	}

	/// <summary>
	/// The id argument is not used. Every row is refreshed, each one looking up the latest data
	/// under its own id.
	/// </summary>
	private void UpdateAchievementEntry(AchievementIds type) {
		foreach(AchievementEntry e in m_achievementEntries) {
			Achievement data = AchievementsManager.Instance.achievements[e.GetAchievementId()];
			e.UpdateEntry(data);
		}
	}

	private void DisplayRewardAnimation(AchievementIds type) {
		// Only the first row whose id matches is animated.
		foreach(AchievementEntry e in m_achievementEntries) {
			if(e.GetAchievementId() == type) {
				e.StartRewardAnimation();
				break;
			}
		}
	}

	public Vector3 GetDiamondTarget() {
		return m_walletIcon.transform.position;
	}
}

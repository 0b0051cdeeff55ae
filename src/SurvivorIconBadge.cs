/*
 * Shows a child "Badge" on one survivor button when that survivor can take an upgrade. The
 * survivor is the one whose ID is held by the SurvivorButtonIcon on the same object. It rechecks
 * on enable and on each OnLocalPlayerUpdated event while enabled, using the same test as
 * SurvivorBadge but for one survivor only.
 */
using UnityEngine;

public class SurvivorIconBadge : MonoBehaviour
{
    private Transform m_badge = null;
	private SurvivorButtonIcon m_survivorButtonIcon = null;

    #region Unity Methods
    void OnEnable()
    {
        UpdateUI();

        LocalPlayer.Instance.OnLocalPlayerUpdated += UpdateUI;
    }

    void OnDisable()
    {
        LocalPlayer.Instance.OnLocalPlayerUpdated -= UpdateUI;
    }
    #endregion
	
	/// <summary>
	/// Returns false if there is no SurvivorButtonIcon, the ID is null or empty, or the survivor is
	/// locked.
	/// </summary>
	private bool HasUpgradeAvailable()
	{
		if (m_survivorButtonIcon != null)
        {
            string survivor_id = m_survivorButtonIcon.m_survivorID;
            if (!string.IsNullOrEmpty(survivor_id) )
            {

				//Get some data if all of that is there
				SurvivorInfo survivorInfo = LocalPlayer.Instance.survivors[survivor_id];

				long prestigeTokens = LocalPlayer.Instance.prestigeTokens;
				if(survivorInfo.unlocked)
				{
					bool isRankMaxed = (survivorInfo.rankStats.currentLvl >= TuningManager.Instance.playerTuning.rank.MaxLevels);
					// At max rank these defaults make the rank term -1 >= 0, which is false. Below
					// max, 3 manuals against a cost of 3 makes it true.
					int challengeToken = -1;
					int rankTokenCost = 0;
					if(!isRankMaxed)
					{
						challengeToken = LocalPlayer.Instance.GetInventoryCount ("manual_" + survivor_id);
						rankTokenCost = TuningManager.Instance.playerTuning.rank.CostAt (survivorInfo.rankStats.currentLvl);
					}
						
					//Let it show a badge
					bool hasUpgrade = (survivorInfo.level.upgradeCost <= prestigeTokens ||
					                   ((survivorInfo.active.skill.upgradeCost <= prestigeTokens) && survivorInfo.unlockedActiveAbility) ||
					                   ((survivorInfo.passive.skill.upgradeCost <= prestigeTokens) && survivorInfo.unlockedPassiveAbility) ||
					                   challengeToken >= rankTokenCost);
					return hasUpgrade;
				}
			}

		}

		return false;
    }

    // Forces the UI to update all of the values in the UI
    // elements to reflect current user/game state.
    private void UpdateUI()
    {
		// Both lookups are cached after they first succeed. The ID itself is read fresh on each
		// check, so a change made after enable is seen at the next player update.
		if(m_survivorButtonIcon == null)
		{
			m_survivorButtonIcon = GetComponent<SurvivorButtonIcon>();
		}

        if(m_badge == null)
        {
            m_badge = transform.Find("Badge");
        }

        if(m_badge != null)
        {
            m_badge.gameObject.SetActive(HasUpgradeAvailable());
        }
    }
}

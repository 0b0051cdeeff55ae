/*
 * Shows a child named "Badge" only when some unlocked survivor of the local player can take an
 * upgrade. It checks on enable and again on every OnLocalPlayerUpdated event, and it unsubscribes
 * on disable so an inactive badge gets no updates.
 */
using UnityEngine;
using System.Collections.Generic;

public class SurvivorBadge : MonoBehaviour
{
    private Transform m_badge = null;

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
    /// Stops at the first unlocked survivor that qualifies. A survivor qualifies if prestige tokens
    /// cover its level cost, or the cost of an unlocked active or passive skill, or if its
    /// "manual_" items cover its rank cost.
    /// </summary>
    private bool HasUnusedSurvivorUpgrades()
    {
        bool hasUpgrade = false;

        long prestigeTokens = LocalPlayer.Instance.prestigeTokens;
        foreach (KeyValuePair<string, SurvivorInfo> pair in LocalPlayer.Instance.survivors)
        {
            SurvivorInfo info = pair.Value;

            if (!info.unlocked)
            {
                continue;
            }

			bool isRankMaxed = (info.rankStats.currentLvl >= TuningManager.Instance.playerTuning.rank.MaxLevels);
            // At max rank the pair stays -1 against 0, so the rank test fails and only token costs
            // count.
            int challengeToken = -1;
            int rankTokenCost = 0;
            if(!isRankMaxed)
            {
                challengeToken = LocalPlayer.Instance.GetInventoryCount ("manual_" + info.id);
                rankTokenCost = TuningManager.Instance.playerTuning.rank.CostAt (info.rankStats.currentLvl);
            }


			hasUpgrade = (info.level.upgradeCost <= prestigeTokens ||
                          (info.active.skill.upgradeCost <= prestigeTokens && info.unlockedActiveAbility) ||
                          (info.passive.skill.upgradeCost <= prestigeTokens && info.unlockedPassiveAbility) ||
                          challengeToken >= rankTokenCost);

            if (hasUpgrade)
            {
                break;
            }
        }

        return hasUpgrade;
    }

    // Forces the UI to update all of the values in the UI
    // elements to reflect current user/game state.
    private void UpdateUI()
    {
        // Cached after the first successful lookup. Without a "Badge" child the search repeats on
        // each update and nothing is shown.
        if(m_badge == null)
        {
            m_badge = transform.Find("Badge");
        }

        if(m_badge != null)
        {
            m_badge.gameObject.SetActive(HasUnusedSurvivorUpgrades());
        }
    }
}

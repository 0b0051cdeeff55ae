using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the tournament rewards table: the rank range of a reward tier, its prestige tokens and
/// gems, and an icon for each crate and survivor it gives (icons beyond the row's slots are not
/// shown).
/// </summary>
public class TournamentRewardsEntry : MonoBehaviour
{
    public Text m_positionText;
    public Text m_prestigeText;
    public Text m_gemsText;

    public List<Image> m_crateIcons;
    public List<Image> m_survivorIcons;
    /// <summary>
    /// Beside each survivor icon, the number of that survivor given.
    /// </summary>
    public List<Text> m_survivorCounts;

    public void DiactivateIcons()
    {
        foreach (Image icon in m_crateIcons)
        {
            icon.gameObject.SetActive(false);
        }
        foreach (Image icon in m_survivorIcons)
        {
            icon.gameObject.SetActive(false);
        }
    }

    public void PopulateData(TournamentReward a_reward)
    {
        // A tier of one rank shows that rank alone, e.g. "1"; a wider one its range, e.g. "4-10".
        m_positionText.text = a_reward.startRank == a_reward.endRank ? a_reward.startRank.ToString() : a_reward.startRank + "-" + a_reward.endRank;
        m_prestigeText.text = TuningManager.Instance.currencyTuning.Convert(a_reward.prestigeCount);
        m_gemsText.text = TuningManager.Instance.currencyTuning.Convert(a_reward.premiumCount);

        for (int i = 0; i < a_reward.crates.Count && i < m_crateIcons.Count; ++i)
        {
            CrateItem crate = a_reward.crates[i];
            m_crateIcons[i].sprite = ItemIconFinder.Instance.GetSpriteByName(crate.icon != null ? crate.icon : crate.bundle);
            m_crateIcons[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < a_reward.survivors.Count && i < m_survivorIcons.Count; ++i)
        {
            SurvivorItem survivor = a_reward.survivors[i];
            m_survivorIcons[i].sprite = ItemIconFinder.Instance.GetSpriteBySurvivorID(survivor.name);
            m_survivorIcons[i].gameObject.SetActive(true);
            if (i < m_survivorCounts.Count)
            {
                // A missing count (-1) shows none.
                m_survivorCounts[i].text = survivor.count >= 0 ? "x" + survivor.count : string.Empty;
            }
        }
    }
}

/*
 * Drives one team slot's card. Awake caches child widgets by fixed hierarchy paths and shows the
 * empty state. SetSurvivor fills the card from the local player's survivor data and tuning, and
 * asks the parent TeamSelectViewer to place a portrait puppet at the anchor; ClearSurvivor
 * reverses this. An upgrade event for the shown survivor only sets a dirty flag, and the card is
 * redrawn on the next local player update, so the redraw reads the updated survivor data.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Used to handle data changes for one of the survivor team select prefabs
/// </summary>
public class SurvivorTeamSelect : MonoBehaviour
{
    /// <summary>
    /// Uniform scale passed to the viewer for the puppet; 65 gives a scale vector of (65, 65, 65).
    /// </summary>
    public float m_scaleMultiplier = 65.0f;
    Transform m_filled = null;
    Transform m_open = null;
    Transform m_leaderOutline = null;
    Text m_damageTextLabel = null;
    Text m_damageMultiplierTextLabel = null;
    Image m_survivorFrame = null;
    Image m_activeIcon = null;
    Image m_passiveIcon = null;
    /// <summary>
    /// Empty while the slot is open; compared against the IDs carried by upgrade events.
    /// </summary>
    string m_survivorID = null;
    Transform m_anchor = null;
    List<Image> m_rankStars = null;
    /// <summary>
    /// Must be set before SetSurvivor, because only then does filling the slot show the leader
    /// outline.
    /// </summary>
    public bool m_leader = false;
    ItemIconFinder m_iconFinder = null;
    TeamSelectViewer m_teamSelectViewer = null;
    /// <summary>
    /// Dirty flag raised by SurvivorUpgraded and consumed by LocalPlayerUpdated.
    /// </summary>
    bool m_shouldUpdate = false;

    void Awake()
    {
        m_filled = transform.Find("has_survivor");
        m_open = transform.Find("no_survivor");
        m_leaderOutline = transform.Find("leader_outline");
        m_damageTextLabel = transform.Find("has_survivor/survivor_frame/DMG_icon/Holder/DMG_text").GetComponent<Text>();
        m_damageMultiplierTextLabel = transform.Find("has_survivor/survivor_frame/DMG_icon/Holder/DMG_mult").GetComponent<Text>();
        m_survivorFrame = transform.Find("has_survivor/survivor_frame").GetComponent<Image>();
        m_activeIcon = transform.Find("has_survivor/skills_frame/ActiveAbilityIcon").GetComponent<Image>();
        m_passiveIcon = transform.Find("has_survivor/skills_frame/PassiveAbilityIcon").GetComponent<Image>();
        m_rankStars = new List<Image>();
        Transform rankParent = transform.Find("has_survivor/rank_frame");
        // One rank star per child of rank_frame, in child order, so the number of stars follows
        // the prefab.
        for (int i = 0; i < rankParent.childCount; i++)
        {
            m_rankStars.Add(rankParent.GetChild(i).GetComponent<Image>());
        }
        m_anchor = transform.Find("puppet_anchor");
        m_survivorID = string.Empty;
        m_filled.gameObject.SetActive(false);
        m_open.gameObject.SetActive(true);
        // The leader outline child is optional, so every use of it is null-guarded.
        if(m_leaderOutline != null)
            m_leaderOutline.gameObject.SetActive(false);
        m_iconFinder = ItemIconFinder.Instance;
        m_teamSelectViewer = GetComponentInParent<TeamSelectViewer>();
        // Both subscriptions are removed again in OnDestroy so a destroyed card is not called
        // back.
        LocalPlayer.Instance.OnLocalPlayerUpdated += LocalPlayerUpdated;
        if (GameAppStateManager.Instance.m_gameEvent)
        {
            GameAppStateManager.Instance.m_gameEvent.OnSurvivorUpgraded += SurvivorUpgraded;
        }
    }

    void OnDestroy()
    {
        LocalPlayer.Instance.OnLocalPlayerUpdated -= LocalPlayerUpdated;
        if (GameAppStateManager.Instance)
        {
            GameAppStateManager.Instance.m_gameEvent.OnSurvivorUpgraded -= SurvivorUpgraded;
        }
    }

    /// <summary>
    /// Fill a team select prefab with the current survivor data
    /// </summary>
    /// <param name="a_survivorID"></param>
    public void SetSurvivor(string a_survivorID)
    {
        m_survivorID = a_survivorID;
        SurvivorInfo survivor = LocalPlayer.Instance.survivors[m_survivorID];
        m_filled.gameObject.SetActive(true);
        m_open.gameObject.SetActive(false);
        if (m_leaderOutline != null && m_leader)
            m_leaderOutline.gameObject.SetActive(true);
        m_survivorFrame.color = TuningManager.Instance.rarityTuning.GetColorForRarity(survivor.rarity);
        for (int i = 0; i < m_rankStars.Count; i++)
        {
            // Stars below the rank level are full: rank 3 on a five-star frame gives three full
            // stars and two empty ones.
            if (i < survivor.rankStats.currentLvl)
                m_rankStars[i].sprite = m_iconFinder.GetSpriteForItem("star_full");
            else
                m_rankStars[i].sprite = m_iconFinder.GetSpriteForItem("star_empty");
        }
        int damageNumber = MathExtensions.RoundAwayFromZeroToInt(survivor.totalDamage);
        m_damageTextLabel.text = damageNumber.ToString();
        // Multi-bullet guns show the damage number right-aligned with an X count beside it, for
        // example X3 for three bullets per shot; otherwise the count is hidden and the number is
        // centred.
        if(TuningManager.Instance.survivorTuning[m_survivorID].bulletsPerShot > 1)
        {
            m_damageTextLabel.alignment = TextAnchor.MiddleRight;
            m_damageMultiplierTextLabel.gameObject.SetActive(true);
            m_damageMultiplierTextLabel.text = "X" + TuningManager.Instance.survivorTuning[m_survivorID].bulletsPerShot;
        }
        else
        {
            m_damageTextLabel.alignment = TextAnchor.MiddleCenter;
            m_damageMultiplierTextLabel.gameObject.SetActive(false);
        }
        
        //update skill icons
        if (m_iconFinder != null && survivor.active.tuning != null) {
            var sprite = m_iconFinder.GetActiveAbilityIconById (survivor.tuning.activeAbility);
            // A missing sprite keeps the icon's previous sprite.
            if (sprite != null) {
                m_activeIcon.sprite = sprite;
            }
            sprite = m_iconFinder.GetPassiveAbilityIconById (survivor.tuning.passiveAbility);
            if (sprite != null) {
                m_passiveIcon.sprite = sprite;
            }
        }

        //place puppet
        m_teamSelectViewer.ShowPortrait(m_survivorID, m_anchor, m_scaleMultiplier * Vector3.one, "ui_puppets");
        
        // Ability icons are greyed out through ButtonDisable until the survivor unlocks that
        // ability.
        m_activeIcon.GetComponent<ButtonDisable>().SetEnabled(survivor.unlockedActiveAbility);
        m_passiveIcon.GetComponent<ButtonDisable>().SetEnabled(survivor.unlockedPassiveAbility);
    }

    /// <summary>
    /// Clear out the survivor data
    /// </summary>
    public void ClearSurvivor()
    {
        m_filled.gameObject.SetActive(false);
        m_open.gameObject.SetActive(true);
        // The outline is hidden whether or not this slot is the leader.
        if (m_leaderOutline != null)
            m_leaderOutline.gameObject.SetActive(false);
        m_survivorID = string.Empty;
        // Dropping the dirty flag stops a pending upgrade from refilling a slot that is now empty.
        m_shouldUpdate = false;
        m_teamSelectViewer.HidePortrait(m_anchor);
    }

    void SurvivorUpgraded(GameEvent.SurvivorUpgradeType type, string id)
    {
        // Only marks the card dirty; the redraw waits for LocalPlayerUpdated so it reads the new
        // stats.
        if (id == m_survivorID)
        {
            m_shouldUpdate = true;
        }
    }

    void LocalPlayerUpdated()
    {
        if (m_shouldUpdate)
        {
            // The flag is cleared before SetSurvivor so one upgrade triggers only one redraw.
            m_shouldUpdate = false;
            SetSurvivor(m_survivorID);
        }
    }
}

/*
 * Shows the team's estimated damage per second in the attached Text and recomputes it on every
 * local player update. CalculateTeamDPS first sums the team-wide passive bonuses for crit chance,
 * crit damage and damage. It then passes the two crit bonuses into CalculateDPS for each member
 * and scales the summed result by the damage bonus.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class TeamPower : MonoBehaviour
{
    Text m_teamDamage = null;

    void Awake()
    {
        m_teamDamage = GetComponent<Text>();
        UpdateUI();
        LocalPlayer.Instance.OnLocalPlayerUpdated += UpdateUI;
    }

    void Update ()
    {
    }

    public void UpdateUI()
    {
        if(m_teamDamage)
            m_teamDamage.text = ((int)CalculateTeamDPS(LocalPlayer.Instance.team.Select(x => x.Value.id).ToList())).ToString();
    }

    public static float CalculateTeamDPS(List<string> a_survivors)
    {
        float criticalChance = 0.0f;
        foreach (string survivorID in a_survivors)
        {
            SurvivorInfo survivor = LocalPlayer.Instance.survivors[survivorID];
            if (survivor.passive.id == "team_crit_chance")
                criticalChance += survivor.passive.CurrentValue;
        }
        float criticalDamage = 0.0f;
        foreach (string survivorID in a_survivors)
        {
            SurvivorInfo survivor = LocalPlayer.Instance.survivors[survivorID];
            if (survivor.passive.id == "team_crit_damage")
                criticalDamage += survivor.passive.CurrentValue;
        }
        float damage = 0.0f;
        foreach (string survivorID in a_survivors)
        {
            SurvivorInfo survivor = LocalPlayer.Instance.survivors[survivorID];
            if (survivor.passive.id == "team_damage")
                damage += survivor.passive.CurrentValue;
        }

        // Example: two members at 100 DPS each with a 0.1 team_damage bonus give 200 × 1.1 = 220.
        float baseDamage = 0.0f;
        foreach (string survivorID in a_survivors)
        {
            baseDamage += CalculateDPS(survivorID, criticalChance, criticalDamage);
        }
        return baseDamage * (1f + damage);
    }

    public static float CalculateDPS(string a_survivorID, float a_criticalChanceMod = 0.0f, float a_critcalDamageMod = 0.0f)
    {
        // Survivor IDs the player does not own contribute zero.
        if (!LocalPlayer.Instance.survivors.ContainsKey(a_survivorID))
            return 0;

        SurvivorInfo mySurvivor = LocalPlayer.Instance.survivors[a_survivorID];
        SurvivorTuning mySurvivorTuning = TuningManager.Instance.survivorTuning[a_survivorID];

        float damage = 0;
        // With no team, the tuning's base damage is used; otherwise the damage comes from the team
        // entry's current damage plus its gun level value.
        if (LocalPlayer.Instance.team == null || LocalPlayer.Instance.team.Count == 0)
        {
            damage = mySurvivorTuning.baseDamage;
        }
        else
        {
            // A survivor not on a non-empty team keeps zero damage.
            if (LocalPlayer.Instance.team.Any(x => x.Value.id == a_survivorID))
            {
                var team = LocalPlayer.Instance.team.First(x => x.Value.id == a_survivorID);
                damage = (!string.IsNullOrEmpty(team.Value.id) && team.Value.id == a_survivorID) ? team.Value.currentDamage + team.Value.gunLevel.currentValue : damage;
            }
        }

        // Determine Damage Modifiers
        float rankDamageMod = (mySurvivorTuning.rankDamageMod * Mathf.Max(0, mySurvivor.rankStats.currentLvl - 1));
        // The rank bonus starts at rank 2, since rank 1 adds nothing, while the level bonus counts
        // every level. For example, a rank mod of 0.1 at rank 3 and a level mod of 0.05 at level 4
        // give 1 + 0.2 + 0.2 = 1.4.
        float lvlDamageMod = (mySurvivorTuning.levelDamageMod * Mathf.Max(0, mySurvivor.level.currentLvl));
        float totalDamageMod = 1.0f + rankDamageMod + lvlDamageMod;
        damage *= totalDamageMod;

        float criticalChance = Mathf.Clamp01(mySurvivorTuning.criticalChance + a_criticalChanceMod);
        float criticalDamage = (mySurvivorTuning.criticalDamage + a_critcalDamageMod);

        // Expected multiplier from crits: a chance of 0.2 with crit damage 2 gives 1 − 0.2 + 0.4 =
        // 1.2.
        float damageMod = 1f - criticalChance + criticalChance * criticalDamage;

        int ammoCount = VanArtifactManager.CalcAmmoCount(mySurvivorTuning.ammoCount, mySurvivor.gunType);
        
        float damagePerClip = damage * ammoCount * damageMod;

        float reloadTime = mySurvivorTuning.reloadTime * (1.0f - VanArtifactManager.GetReloadSpeedBonus());
        // One cycle is a reload plus firing the whole clip: a 2 s reload and 10 rounds at 5 per
        // second give 2 + 2 = 4 s.
        float timePerCycle = reloadTime + ((float)ammoCount / mySurvivorTuning.attacksPerSecond);

        float averageDPS = (damagePerClip / timePerCycle);

        averageDPS *= VanArtifactManager.CalcBulletsPerShotCount(mySurvivorTuning.bulletsPerShot, mySurvivorTuning.gunType);

        return averageDPS;
    }

}

/*
 * Builds one survivor's per-player state from a raw HybridDictionary record and combines it with
 * tuning data looked up by id in TuningManager to derive its name, unlock states, ability values
 * and damage. The constructor reads rank and level, plus optional "Passive" and "Active"
 * sub-dictionaries whose ability ids come from the survivor's own tuning. Tuning is looked up
 * again on every property access rather than stored. Passive unlocking is checked through
 * LocalPlayer.Instance.survivors, so a survivor missing from that registry reports its passive as
 * locked.
 */
using UnityEngine;
using System;
using System.Collections.Specialized;
using Playground.App;

public class SurvivorInfo
{
    public struct SkillStats
    {
        public int currentLvl;
        public long upgradeCost;
    };

    public struct PassiveStats
    {
        public string id;
        public string survivorID;
        public SkillStats skill;

        /// <summary>
        /// The struct holds only survivorID, so unlock state is read through the player's survivor
        /// registry. With an unlock level of 5, the passive counts as unlocked from currentLvl 4,
        /// the same rule as unlockedPassiveAbility.
        /// </summary>
        public bool Unlocked
        {
            get 
            {
                if(!LocalPlayer.Instance.survivors.ContainsKey(survivorID))
                    return false;
                 
                SurvivorInfo survivor = LocalPlayer.Instance.survivors[survivorID];
                return (survivor.level.currentLvl+1 >= survivor.passiveAbilityUnlockLevel);
            }
        }
        
        public float CurrentValue
        {
            get
            {
                // The value grows linearly with level. For example, initValue 0.1, scaleValue 0.02
                // and level 3 give 0.16. It is 0 when tuning is absent or the passive is locked.
                if (tuning == null || !Unlocked) return 0;
                return tuning.initValue + tuning.scaleValue * (skill.currentLvl);
            }
        }

        /// <summary>
        /// Each effect property returns a nonzero value only when the passive id matches its
        /// ability and tuning exists.
        /// </summary>
        public float burnDuration { get { return (id == "burn_shot" && tuning != null) ? tuning.burnDuration : 0.0f; } }
        public float burnInterval { get { return (id == "burn_shot" && tuning != null) ? tuning.burnInterval : 0.0f; } }

        public float slowdownEffect { get { return (id == "stun_shot" && tuning != null) ? tuning.slowdownEffect : 0.0f; } }
        public float weakenedShot { get { return (id == "weaken_shot" && tuning != null) ? tuning.weakenedShot : 0.0f; } }

        public PassiveAbilitytuning tuning
        {
            get { return TuningManager.Instance.passiveAbilityTuning.ContainsKey(id) ? TuningManager.Instance.passiveAbilityTuning[id] : null; }
        }

        public bool isUpgradeable()
        {
            // A negative maxLevel means the level has no cap. This call needs tuning to be
            // present.
            return (tuning.maxLevel < 0) || (skill.currentLvl < tuning.maxLevel);
        }
    };

    public struct ActiveStats
    {
        public string id;
        public SkillStats skill;

        /// <summary>
        /// Reads the current level from "cl" and the upgrade cost from "uc".
        /// </summary>
        public ActiveStats(string id, HybridDictionary data)
        {
            this.id = id;
            skill.currentLvl = Convert.ToInt32(data["cl"]);
            skill.upgradeCost = Convert.ToInt64(data["uc"]);
        }

        public ActiveAbilityTuning tuning
        {
            get { return TuningManager.Instance.activeAbilityTuning.ContainsKey(id) ? TuningManager.Instance.activeAbilityTuning[id] : null; }
        }

        public bool isUpgradeable()
        {
            return (tuning.maxLevel < 0) || (skill.currentLvl < tuning.maxLevel);
        }

        public string GetDescription() 
        { 
            // Only the "golden" ability fills the "{X}" placeholder with its duration, so a
            // duration of 2.5 appears as "2.5".
            if (id == "golden")
                return tuning.description.Replace("{X}", string.Format("{0:.0}", tuning.duration));
            return tuning.description;
        }

        public float UpgradeAmount()
        {
            // Touch abilities gain a flat amount of damage per level, activeScalar * damage. Other
            // abilities gain a percentage, so activeScalar 0.05 shows as 5.
            if ( tuning.UseTouch )
                return tuning.activeScalar * tuning.damage;
            return tuning.activeScalar * 100;
        }

        public string GetUpgradeAmountText()
        {
            int amount = UpgradeAmount().RoundAwayFromZeroToInt();
            if ( tuning.UseTouch )
                return isUpgradeable() ? (string.Format("+{0}",amount)) : "MAX";
            return isUpgradeable() ? (string.Format("+{0}%",amount)) : "MAX";
        }

        public float CurrentValue(int currentLevel, int rankLevel = 0, int gunLevel = 0)
        {
            // With damage 10, activeScalar 0.2 and level 3, this gives 10 + 6 = 16. Without touch,
            // multiplier 1.5 plus 0.05 * 3 gives 1.65.
            if (tuning.UseTouch)
                return tuning.damage+tuning.damage * tuning.activeScalar * currentLevel;
            return tuning.multiplier + tuning.activeScalar * currentLevel;
        }

        public string GetCurrentValueForSurvivorBook(int currentLevel)
        {
            if (tuning.UseTouch) 
            {
                float val = tuning.damage + tuning.damage * tuning.activeScalar * skill.currentLvl;
                return string.Format("{0} {1}", val.RoundAwayFromZeroToInt(), tuning.statName);
            }
            else
            {
                // The multiplier is shown as a percentage with statName appended and no space, so
                // 1.65 becomes "165" followed by statName.
                float val = tuning.multiplier + tuning.activeScalar * skill.currentLvl;
                return string.Format("{0}{1}", (val*100).RoundAwayFromZeroToInt(), tuning.statName);
            }
        }
    }

	public SurvivorInfo(string id, HybridDictionary raw)
	{
		this.id = id;
		
        // A direct cast, so "unlocked" must hold a boxed bool.
        unlocked = (bool) raw["unlocked"];

        rankStats = new SkillStats();
        rankStats.currentLvl = Convert.ToInt32(raw["rank_cl"]);
        // Rank has no upgrade cost in this record.
        rankStats.upgradeCost = 0;

        level = new SkillStats();
        level.currentLvl = Convert.ToInt32(raw["level_cl"]);
        level.upgradeCost = Convert.ToInt64(raw["level_uc"]);

        passive = new PassiveStats();
        // The survivor id is set even when there is no "Passive" entry, so the passive can still
        // look up its survivor.
        passive.survivorID = id;
        if(raw.Contains("Passive"))
        {
            HybridDictionary passiveData = (HybridDictionary)raw["Passive"];
            // The passive id comes from this survivor's tuning, so tuning must exist for this id.
            passive.id = tuning.passiveAbility;
            passive.skill.currentLvl = Convert.ToInt32(passiveData["cl"]);
            passive.skill.upgradeCost = Convert.ToInt64(passiveData["uc"]);
        }

        if(raw.Contains("Active"))
        {
            // Without an "Active" entry, active keeps its default value with a null id.
            active = new ActiveStats(tuning.activeAbility, (HybridDictionary)raw["Active"]);
        }
    }

    public string id { get; protected set; }

    /// <summary>
    /// Returns null for an unknown id. The name, rarity, gunType and live properties then fall back
    /// to fixed defaults.
    /// </summary>
    public SurvivorTuning tuning
    {
        get { return TuningManager.Instance.survivorTuning.ContainsKey(id) ? TuningManager.Instance.survivorTuning[id] : null; }
    }

    public string name
    {
        get { return tuning != null ? tuning.name : "Unknown Survivor"; }
    }

	public Rarity rarity
    {
		get { return tuning != null ? tuning.rarity : Rarity.Uncommon; }
	}

    public GunType gunType
    {
        get { return tuning != null ? tuning.gunType : GunType.Single; }
    }

    public bool live
    {
        get { return tuning != null ? tuning.ready : false; }
    }

    public bool unlocked;

    public float dps;

    public SkillStats rankStats;
    public SkillStats level;
    public PassiveStats passive;
    public ActiveStats active;

    public int activeAbilityUnlockLevel { get { return tuning.activeAbilityUnlockLevel; } }
    public int passiveAbilityUnlockLevel { get { return tuning.passiveAbilityUnlockLevel; } }

    /// <summary>
    /// A level one below the unlock level already counts as unlocked.
    /// </summary>
    public bool unlockedActiveAbility { get { return level.currentLvl >= activeAbilityUnlockLevel - 1; } }
    public bool unlockedPassiveAbility { get { return level.currentLvl >= passiveAbilityUnlockLevel - 1; } }

	public int totalDamage
    {
		get
        {
            int baseDamage = tuning.baseDamage;
            float teamDamage = (tuning.passiveAbility == "team_damage") ? passive.CurrentValue : 0;
            // Rank 1 adds no bonus, and Max keeps both modifiers from going negative.
            float rankMod = Mathf.Max(0,tuning.rankDamageMod * (rankStats.currentLvl - 1));
            float levelMod = Mathf.Max(0,tuning.levelDamageMod * (level.currentLvl));

            // With base 100, rank 3 at mod 0.1 (0.2), level 4 at mod 0.05 (0.2) and team damage
            // 0.1, the result is 100 * 1.4 * 1.1 = 154.
            float damage = baseDamage * (1 + rankMod + levelMod) * (1 + teamDamage);
			return damage.RoundAwayFromZeroToInt();
		}
	}

    private bool GetBoolProperty(string a_property, bool a_default=false)
    {
        // Per-survivor flags are stored on the player under "s_" plus the survivor id. The default
        // is returned when there is no player, no such entry, or no such key.
        string key = "s_"+id;
        if(Manager.LocalPlayer != null && Manager.LocalPlayer.Property(key) != null)
        {   
            HybridDictionary manifest = Manager.LocalPlayer.Property<HybridDictionary>(key, null); 
            if(manifest.Contains(a_property))
            {
                return Convert.ToBoolean(manifest[a_property]);
            }
        }
        return a_default;
    }

    private int GetIntProperty(string a_property, int a_default=0)
    {
        // Same lookup as GetBoolProperty, converting the stored value to int.
        string key = "s_"+id;
        if(Manager.LocalPlayer != null && Manager.LocalPlayer.Property(key) != null)
        {   
            HybridDictionary manifest = Manager.LocalPlayer.Property<HybridDictionary>(key, null); 
            if(manifest.Contains(a_property))
            {
                return Convert.ToInt32(manifest[a_property]);
            }
        }
        return a_default;
    }

    private float GetFloatProperty(string a_property, float a_default=0)
    {
        // Same lookup again, converting the stored value to float.
        string key = "s_"+id;
        if(Manager.LocalPlayer != null && Manager.LocalPlayer.Property(key) != null)
        {   
            HybridDictionary manifest = Manager.LocalPlayer.Property<HybridDictionary>(key, null); 
            if(manifest.Contains(a_property))
            {
                return Convert.ToSingle(manifest[a_property]);
            }
        }
        return a_default;
    }
}

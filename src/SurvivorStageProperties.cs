/*
 * Builds a survivor's combat stats from a HybridDictionary of server data. GunData reads the "gun"
 * block. SurvivorStageProperties reads reload times, the active ability, attack rate and gun level
 * fields, then takes bullet type and base damage from TuningManager's survivor tuning for the same
 * id. ActiveProperties layers ability uses made during a stage on top of the server's last-use
 * time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.Specialized;
using Playground.App;

public class GunData
{
    public string type;
    public int ammo;
    public float criticalChance;
    public float criticalMultiplier;

    public float fireRate;
    public int bulletsPerShot;
    public float shotSpreadRadius;
    public float explosionRadius;

    public BulletType bulletType;

    /// <summary>
    /// HybridDictionary returns null for a missing key, and Convert maps null to 0 or an empty
    /// string. Optional fields therefore stay 0 whether or not their key is present.
    /// </summary>
    public GunData(HybridDictionary raw)
    {
        type = System.Convert.ToString(raw["type"]);
        ammo = System.Convert.ToInt32(raw["ammo"]);
        criticalChance = System.Convert.ToSingle(raw["critical_chance"]);
        criticalMultiplier = System.Convert.ToSingle(raw["critical_multiplier"]);

        if (raw.Contains("fire_rate"))
        {
            fireRate = System.Convert.ToSingle(raw["fire_rate"]);
        }

        // The key is read exactly as "bullets_pre_shot", so server data must use that spelling.
        if (raw.Contains("bullets_pre_shot"))
        {
            bulletsPerShot = System.Convert.ToInt32(raw["bullets_pre_shot"]);
        }

        if (raw.Contains("shot_spread_radius"))
        {
            shotSpreadRadius = System.Convert.ToSingle(raw["shot_spread_radius"]);
        }

        if (raw.Contains("explosion_radius"))
        {
            explosionRadius = System.Convert.ToSingle(raw["explosion_radius"]);
        }
    }
}

/// <summary>
/// Class that holds parsed server data. 
/// </summary>
public class SurvivorStageProperties 
{
    // Weapon and stats

    public string id;
    public int currentDamage;
    public float reloadTime;
    public float leaderReloadTime;
    public float shotFrequency;

    public GunLevelStats gunLevel;
    public ActiveProperties active;
    public GunData gunData;

    public SurvivorStageProperties(HybridDictionary raw)
    {
        // A direct cast, so a non-string id throws InvalidCastException. The id must also exist in
        // survivorTuning, or the lookup below throws.
        id = (string)raw["id"];
        reloadTime = System.Convert.ToSingle(raw["reload_time"]);

        if (raw.Contains("leader_reload_time"))
        {
            leaderReloadTime = System.Convert.ToSingle(raw["leader_reload_time"]);
        }
        
        active = new ActiveProperties();
        if (raw.Contains("active"))
        {
            HybridDictionary activeData = (HybridDictionary)raw["active"];
            if (activeData.Contains("duration"))
                            this.active.duration = System.Convert.ToSingle(activeData["duration"]);
            if (activeData.Contains("cv"))
                this.active.current = System.Convert.ToSingle(activeData["cv"]);
            // Unlike duration and cv, cooldown and lu are read without a Contains check. A missing
            // key becomes 0 through Convert.
            this.active.coolDown = System.Convert.ToSingle(activeData["cooldown"]);
            this.active.lastUsedServer = System.Convert.ToInt64(activeData["lu"]);
        }

        if (raw.Contains("attack_rate"))
        {
            float attackRate = System.Convert.ToSingle(raw["attack_rate"]);
            // Turns a rate into seconds per shot: attack_rate 2 gives 0.5. A rate of 0 gives float
            // Infinity.
            shotFrequency = 1 / attackRate;
        }

        // The "gun" block is required. If it is missing, GunData receives null and throws on its
        // first lookup.
        gunData = new GunData((HybridDictionary)raw["gun"]);  

        SurvivorTuning tuning = TuningManager.Instance.survivorTuning[id];

        string passives = tuning.passiveAbility;

        // Any other passive leaves bulletType at the enum's default value.
        if (passives == "burn_shot")
        {
            gunData.bulletType = BulletType.Burn;
        }
        else if (passives == "weaken_shot")
        {
            gunData.bulletType = BulletType.Weaken;
        }
        else if (passives == "stun_shot")
        {
            gunData.bulletType = BulletType.Stun;
        }
  
        gunLevel = new GunLevelStats();

        gunLevel.currentLvl = System.Convert.ToInt32(raw["cl"]);
        // Server values may be fractional. 12.6 rounds to 13.
        gunLevel.currentValue = Mathf.RoundToInt(System.Convert.ToSingle(raw["cv"]));
        gunLevel.upgradeAmount = Mathf.RoundToInt(System.Convert.ToSingle(raw["ua"]));
        gunLevel.upgradeCost = System.Convert.ToInt64(raw["uc"]);

        // Damage comes from tuning, not from the server payload.
        currentDamage = tuning.baseDamage;
    }

    /// <summary>
    /// This is a struct, so changes made through a copy do not reach the field. The stageUses list
    /// is shared between copies after it is created.
    /// </summary>
    public struct ActiveProperties
    {
        public float current;
        public float duration;
        public float coolDown;
        public long lastUsedServer;
        public List<long> stageUses;
        public long lastUsed
        {
            get
            {
                // The latest local use takes precedence. Before any local use, the server's
                // last-use time is returned.
                return stageUses != null && stageUses.Count > 0 ? stageUses[stageUses.Count - 1] : lastUsedServer;
            }
        }

        public void UseLocal()
        {
            if (stageUses == null)
            {
                stageUses = new List<long>();
            }
            // Local uses are stamped with server time so they compare directly with
            // lastUsedServer.
            long now = Playground.App.Manager.ServerNowUtc;
            Debug.Log("Local ability used: " + now);
            stageUses.Add(now);
        }

        public void Reset()
        {
            // Clears both the server time and the local uses, so lastUsed then returns 0.
            lastUsedServer = 0;
            if (stageUses == null)
            {
                stageUses = new List<long>();
            }
            else
            {
                stageUses.Clear();
            }
        }
    }

    public struct GunLevelStats
    {
        public int currentLvl;
        public int currentValue;
        public int upgradeAmount;
        public long upgradeCost;
    }
}

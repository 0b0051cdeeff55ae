/*
 * Turns MessagePack dictionaries of game tuning data into typed objects: daily rewards, store SKU
 * details, player-wide settings, rarity colours, survivors, inventory items, passive and active
 * abilities, asset pool sizes and currency display rules. Each constructor reads fixed keys from
 * the dictionary it is given. Keys guarded by ContainsKey fall back to defaults; the rest are read
 * without a check, so the data must supply them. PlayerTuning builds its nested structs from named
 * sub-dictionaries, and CurrencyTuning.Convert uses the table its constructor parsed to abbreviate
 * large numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MsgPack;
using UnityEngine;

// DailyRewardTuning ----------------------------------------------------------
public class DailyRewardTuning
{
	/// <summary>
	/// Both timers default to 0 when "timer" or "first_timer" is missing.
	/// </summary>
	public int timer;
	public int firstTimer;

	/// <summary>
	/// The constructor overwrites this initializer but applies the same 99999 when "maxPerDay" is
	/// absent, so both paths give the same value.
	/// </summary>
	public int maxPerDay = 99999;

	// These are SKUs that are saved on the server.
	public string reward = string.Empty;
	public string rewardUpsell = string.Empty;

	//--------------------------------------------------------------------------------------
	public DailyRewardTuning( MessagePackObjectDictionary data )
	{
		// Every key here is optional: an empty dictionary gives timers of 0, maxPerDay 99999 and
		// empty reward strings.
		timer = data.ContainsKey( "timer" ) ? data[ "timer" ].AsInt32() : 0;
		firstTimer = data.ContainsKey( "first_timer" ) ? data[ "first_timer" ].AsInt32() : 0;
		maxPerDay = data.ContainsKey("maxPerDay") ? data["maxPerDay"].AsInt32() : 99999;
		reward = data.ContainsKey("reward") ? data["reward"].AsString() : string.Empty;
		rewardUpsell = data.ContainsKey("rewardUpsell") ? data["rewardUpsell"].AsString() : string.Empty;
	}
}

// StoreFrontTuning -----------------------------------------------------------
public class StoreFrontTuning {
	/// <summary>
	/// Keyed by each entry's "name". Dictionary.Add throws ArgumentException on a repeated name, so
	/// names in the list must be unique.
	/// </summary>
	public Dictionary<string, SkuInfo> skuInfos;

	/// <summary>
	/// data is a list with one dictionary per SKU, and each must carry "name".
	/// </summary>
	public StoreFrontTuning(IList<MessagePackObject> data) {
		skuInfos = new Dictionary<string, SkuInfo>();

		foreach (MessagePackObject skuInfo in data) {
			MessagePackObjectDictionary rawSkuInfo = skuInfo.AsDictionary();
			var name = rawSkuInfo["name"].AsString();
			// An entry with more than two keys is treated as fully described and must then carry
			// promoted_survivors, info_entries and sfx_color. With two or fewer keys, e.g. name
			// and show_in_tutorial, only showInTutorial is set.
			if (rawSkuInfo.Keys.Count > 2) {
				var info = new SkuInfo();

				// Parse survivors
				info.promotedSurvivors = new List<string>();
				foreach (var survivorObj in rawSkuInfo["promoted_survivors"].AsList())
				{
					info.promotedSurvivors.Add(survivorObj.AsString());
				}

				// parse info entries
				info.infoEntries = new List<SkuInfo.Entry>();

				// Each entry field is optional and becomes null when its key is missing, so
				// readers of infoEntries must handle null icon, survivor or desc.
				foreach (var infoObjEntry in rawSkuInfo["info_entries"].AsList()) {
					var rawInfoEntry = infoObjEntry.AsDictionary();
					// All three fields of the struct are assigned before Add, which C# definite
					// assignment requires for a local struct.
					SkuInfo.Entry e;
					e.icon = rawInfoEntry.ContainsKey ("icon") ? rawInfoEntry ["icon"].AsString () : null;
					e.survivor = rawInfoEntry.ContainsKey ("survivor") ? rawInfoEntry ["survivor"].AsString () : null;
					e.desc = rawInfoEntry.ContainsKey ("desc") ? rawInfoEntry ["desc"].AsString () : null;

					info.infoEntries.Add (e);
				}

				// sfx color
				var colorParts = rawSkuInfo ["sfx_color"].AsString().Split (',');

				// sfx_color is comma-separated text with four 0–255 components, r,g,b,a. For
				// example "255,128,0,255" gives (1, about 0.502, 0, 1). Fewer than four parts
				// makes the indexing throw IndexOutOfRangeException.
				var sfxColor = new Color (
					float.Parse(colorParts[0]) / 255.0f,
					float.Parse(colorParts[1]) / 255.0f,
					float.Parse(colorParts[2]) / 255.0f,
					float.Parse(colorParts[3]) / 255.0f);

				info.sfxColor = sfxColor;

				info.showInTutorial = rawSkuInfo.ContainsKey("show_in_tutorial") ? rawSkuInfo["show_in_tutorial"].AsBoolean() : false;
				

				skuInfos.Add (name, info);
			} else {
				// In this short form, promotedSurvivors and infoEntries stay null and sfxColor
				// keeps the default Color.
				SkuInfo info = new SkuInfo ();
				info.showInTutorial = rawSkuInfo.ContainsKey("show_in_tutorial") ? rawSkuInfo["show_in_tutorial"].AsBoolean() : false;
				skuInfos.Add (name, info);
			}
		}
	}
}

// SkuInfo ---------------------------------------------------------------------
public class SkuInfo
{
	/// <summary>
	/// Null for SKUs that StoreFrontTuning parsed in its short form, together with infoEntries.
	/// </summary>
	public List<string> promotedSurvivors;
	public bool showInTutorial;
	public List<Entry> infoEntries;

	public Color sfxColor;

	/// <summary>
	/// Any of the three strings may be null when the source entry omitted that key.
	/// </summary>
	public struct Entry {
		public string icon;
		public string survivor;
		public string desc;
	}
}
	
// Upgrades -------------------------------------------------------------------
public class UpgradeTuning
{
	/// <summary>
	/// Plain holder filled by the constructor with no validation.
	/// </summary>
	public int costInitial;
	public float costScalar;
	public float effectInitial;
	public float effectScalar;
	public UpgradeTuning(int costInitial, float costScalar, float effectInitial, float effectScalar)
	{
		this.costInitial = costInitial;
		this.costScalar = costScalar;
		this.effectInitial = effectInitial;
		this.effectScalar = effectScalar;
	}
}
/// <summary>
/// Stores the day range, spawn rate and level option exactly as given, with no check that dayMin is
/// at most dayMax.
/// </summary>
public class HatTuning
{
	public int dayMin, dayMax;
	public float spawnRate;
	public HatLevelOption Level;
	public HatTuning(int dayMin, int dayMax, float spawnRate, HatLevelOption level) {
		this.dayMin = dayMin; this.dayMax = dayMax; this.spawnRate = spawnRate;
		this.Level = level;
	}
}

//TuningConstants
public class PlayerTuning
{
	public General general;
	public Prestige prestige;
	public Barricade barricade;
	public Van van;
	public Rank rank;
	public ModuleStats moduleStats;
	public Notifications notifications;

	/// <summary>
	/// Each section key is required. Note that moduleStats comes from "modules", not "moduleStats".
	/// </summary>
	public PlayerTuning(MessagePackObjectDictionary rawTuning) {

		general = new General(rawTuning ["general"].AsDictionary());
		prestige = new Prestige (rawTuning ["prestige"].AsDictionary ());
		barricade = new Barricade (rawTuning ["barricade"].AsDictionary ());
		van = new Van (rawTuning ["van"].AsDictionary ());
		rank = new Rank (rawTuning ["rank"].AsDictionary ());
		moduleStats = new ModuleStats (rawTuning ["modules"].AsDictionary ());

        notifications = new Notifications(rawTuning["notifications"].AsDictionary());
	}
}

// Rarity Tuning ------------------------------------------------------------------
public class RarityTuning
{
	public Color uncommonColor;
	public Color rareColor;
	public Color superRareColor;
	public Color epicColor;

	/// <summary>
	/// Maps each rarity to the same key string used under "colors". It is rebuilt for every
	/// instance.
	/// </summary>
	public Dictionary<Rarity, string> ids;

	/// <summary>
	/// raw must hold "colors" with uncommon, rare, super_rare and epic sub-dictionaries, each
	/// carrying r, g and b.
	/// </summary>
	public RarityTuning(MessagePackObjectDictionary raw) {
		MessagePackObjectDictionary colors = raw ["colors"].AsDictionary ();

		uncommonColor = GetColor (colors ["uncommon"].AsDictionary ());
		rareColor = GetColor (colors ["rare"].AsDictionary ());
		superRareColor = GetColor (colors ["super_rare"].AsDictionary ());
		epicColor = GetColor (colors ["epic"].AsDictionary ());

		ids = new Dictionary<Rarity, string> ();
		ids.Add (Rarity.Uncommon, "uncommon");
		ids.Add (Rarity.Rare, "rare");
		ids.Add (Rarity.SuperRare, "super_rare");
		ids.Add (Rarity.Epic, "epic");
	}

	/// <summary>
	/// Components are divided by 256, so r=128 gives 0.5 and 255 gives about 0.996. The
	/// three-argument Unity Color constructor sets alpha to 1.
	/// </summary>
	public Color GetColor(MessagePackObjectDictionary a_colorInfo) {
		return new Color(
			a_colorInfo["r"].AsSingle() / 256.0f, a_colorInfo["g"].AsSingle() / 256.0f, a_colorInfo["b"].AsSingle() / 256.0f);
	}

	/// <summary>
	/// Any rarity not matched by a case, Uncommon included, falls to default and gets
	/// uncommonColor.
	/// </summary>
	public Color GetColorForRarity(Rarity rarity) {
		switch (rarity) {
		case Rarity.Epic: return epicColor;
		case Rarity.SuperRare: return superRareColor;
		case Rarity.Rare: return rareColor;
		case Rarity.Uncommon: default: return uncommonColor;
		}
	}
}

// General ----------------------------------------------------------
public struct General
{
	/// <summary>
	/// request_timeout is required. alt_rewards_timer is optional and defaults to false.
	/// </summary>
	public float requestTimeout;
	public bool altRewardsTimer;
	public General( MessagePackObjectDictionary raw )
	{
		requestTimeout = raw ["request_timeout"].AsSingle ();
		altRewardsTimer = raw.ContainsKey("alt_rewards_timer") ? raw["alt_rewards_timer"].AsBoolean() : false;
	}
}

// Prestige ----------------------------------------------------------
public struct Prestige
{
	public float upsellMultiplier;

	public Prestige( MessagePackObjectDictionary raw ) {
		upsellMultiplier = raw ["upsellMultiplier"].AsSingle();
	}
}

// Barricade ----------------------------------------------------------
public struct Barricade
{
	public float initBarricadeHealth;
	public float barricadeHealthGeometricScalar;
	/// <summary>
	/// Filled in list order from "upgradeCosts" as 64-bit values.
	/// </summary>
	public List<long> upgradeCosts;

	public Barricade( MessagePackObjectDictionary raw ) {
		initBarricadeHealth = raw ["initBarricadeHealth"].AsSingle();
		barricadeHealthGeometricScalar = raw ["barricadeHealthGeometricScalar"].AsSingle();

		upgradeCosts = new List<long>();
		foreach (var itemCost in raw [ "upgradeCosts" ].AsList())
		{
			long cost = itemCost.AsInt64 ();
			upgradeCosts.Add (cost);
		}
	}
}

// Van ----------------------------------------------------------
public struct Van
{
	public int initBonus;
	public int levelBonus;
	public int levelLock;

	/// <summary>
	/// The data keys differ from the field names: init_level_bonus, per_level_bonus and
	/// level_stage_lock.
	/// </summary>
	public Van( MessagePackObjectDictionary raw ) {
		initBonus = raw ["init_level_bonus"].AsInt32();
		levelBonus = raw ["per_level_bonus"].AsInt32();
		levelLock = raw ["level_stage_lock"].AsInt32();
	}
}

// Rank ----------------------------------------------------------
public struct Rank
{
	/// <summary>
	/// Private, so it is reached only through MaxLevels, CostAt, MaxCost and IsUpgradeable. It is
	/// null for default(Rank), since only the constructor allocates it.
	/// </summary>
	List<int> upgradeCosts;
	public string displayUpgrade;
	public string displayMax;

	public Rank( MessagePackObjectDictionary raw ) {
		upgradeCosts = new List<int> ();
		foreach(var level in raw [ "cost_levels" ].AsList())
		{
			upgradeCosts.Add(level.AsInt32());
		}

		displayUpgrade = raw [ "display_upgrade" ].AsString ();
		displayMax = raw [ "display_max" ].AsString ();
	}

	// Returns the total number of level that can be unlocked
	public int MaxLevels {
		get {
			// The null check covers a default-constructed Rank, which reports 0 levels.
			return upgradeCosts == null ? 0 : upgradeCosts.Count;
		}
	}

	// Gets the cost to be unlocked at a specified level
	public int CostAt(int a_level) {
		// Out-of-range levels return -1 rather than throwing. With costs [10,20,30], CostAt(2) is
		// 30 and CostAt(3) is -1.
		if (a_level < 0 || a_level >= MaxLevels) {
			return -1;
		}

		return upgradeCosts [a_level];
	}

	// Returns the max cost
	public int MaxCost() {
		// Returns the last cost. With an empty but non-null list, Count - 1 is -1 and the indexer
		// throws ArgumentOutOfRangeException.
		return this.upgradeCosts == null ? 0 : upgradeCosts [upgradeCosts.Count - 1];
	}

	public bool IsUpgradeable(int a_level) {
		// With three costs, levels 0–2 give true and 3 gives false. Negative levels also give true
		// here, while CostAt returns -1 for them.
		return a_level < this.MaxLevels;
	}
}

// ModuleStats ----------------------------------------------------------
public struct ModuleStats
{
	public int maxOwned;
	public int sellCost;

	public ModuleStats( MessagePackObjectDictionary raw ) {
		maxOwned = raw ["max_owned"].AsInt32 ();
		sellCost = raw ["sell_cost"].AsInt32 ();
	}
}

// Notifications -----------------------------------------------------------
public struct Notifications
{
	/// <summary>
	/// Read from the key of the same name and required.
	/// </summary>
	public int hoursSincePlayedMins;
	public struct Message
	{
		public string title;
		public string desc;
	}
	public List<Message> hoursSincePlayedMsgs;
	public List<Message> freeCrateMsgs;

	public Notifications( MessagePackObjectDictionary raw ) {
		hoursSincePlayedMins = raw["hoursSincePlayedMins"].AsInt32();
		
		hoursSincePlayedMsgs = new List<Message>();
		// Each message must be a dictionary holding both title and desc. The list keeps the source
		// order.
		foreach (var message in raw[ "hoursSincePlayedMsgs" ].AsList())
		{
			Message msg;
			msg.title = message.AsDictionary()["title"].AsString();
			msg.desc = message.AsDictionary()["desc"].AsString();
			hoursSincePlayedMsgs.Add(msg);
		}

		freeCrateMsgs = new List<Message>();
		foreach( var message in raw["freeCrateMsgs"].AsList() )
		{
			Message msg;
			msg.title = message.AsDictionary()["title"].AsString();
			msg.desc = message.AsDictionary()["desc"].AsString();
			freeCrateMsgs.Add(msg);
		}
	}
}

// StageEnemyHealth -------------------------------------------------------------
public struct StageEnemyHealth
{
	public float a;
	public float b;
	public float c;
	public float x;
	/// <summary>
	/// All four floats are required and read from keys with the same names.
	/// </summary>
	public StageEnemyHealth( MessagePackObjectDictionary raw) {
		a = raw ["a"].AsSingle ();
		b = raw ["b"].AsSingle ();
		c = raw ["c"].AsSingle ();
		x = raw ["x"].AsSingle ();
	}
}

// StageEnemyStrength -------------------------------------------------------------
public struct StageEnemyStrength
{
	public float baseStrength;
	public float multiplier;
	public int maxStrength;
	/// <summary>
	/// max_strength is read as an integer while the other two values are floats.
	/// </summary>
	public StageEnemyStrength( MessagePackObjectDictionary raw) {
		baseStrength = raw ["base_strength"].AsSingle ();
		multiplier = raw ["multiplier"].AsSingle ();
		maxStrength = raw ["max_strength"].AsInt32 ();
	}
}

// Stage Currency -------------------------------------------------------------
public struct StageCurrency
{
	public float starting;
	public float multiplier;
	/// <summary>
	/// The field names differ from the keys "starting_value" and "value_multiplier".
	/// </summary>
	public StageCurrency( MessagePackObjectDictionary raw) {
		starting = raw ["starting_value"].AsSingle ();
		multiplier = raw ["value_multiplier"].AsSingle ();
	}
}

/// <summary>
/// All three values are required. autoPlusCost comes from the key "autoPlusButtonUnlockCost".
/// </summary>
public struct Unlocks
{
	public int autoButtonUnlock;
	public int autoPlusButtonUnlock;
	public int autoPlusCost;

	public Unlocks(MessagePackObjectDictionary raw) {
		autoButtonUnlock = raw ["autoButtonUnlock"].AsInt32 ();
		autoPlusButtonUnlock = raw ["autoPlusButtonUnlock"].AsInt32 ();
		autoPlusCost = raw ["autoPlusButtonUnlockCost"].AsInt32 ();
	}
}

public class SurvivorTuning
{
	public string id;
	public string name;
	public string tag;

	public Rarity rarity;

	public GunType gunType;

	public int ammoCount;
	public string activeAbility;
	public string passiveAbility;
	public bool ready;
	
	// New Upgrade Parameters
	public float rankDamageMod;
	public float levelDamageMod;
	public int baseDamage;
	public float gunFireRate;
	public float reloadTime;
	public float criticalChance;
	public float criticalDamage;
	public float attacksPerSecond;
	public int bulletsPerShot;
	public int activeAbilityUnlockLevel;
	public int passiveAbilityUnlockLevel;

	/// <summary>
	/// Name, tag, rarity, gun type, ammo, ability ids, ready, damage mods, fire rate, reload and
	/// crit values are read without checks. Only the unlock levels, attacksPerSecond and gunBaseDam
	/// are guarded.
	/// </summary>
	public SurvivorTuning(string id, MessagePackObjectDictionary raw) {
		this.id = id;
		this.name = raw ["name"].AsString ();
		tag = raw ["survivorTag"].AsString ();
		rarity = ParseRarity (raw ["rarity"].AsString ().ToLower ());

		// Defaults to 1. Only the burst and spread branches overwrite it, each from its own key.
		// An unrecognised gunType string leaves gunType at default(GunType).
		bulletsPerShot = 1;
		var gunTypeRaw = raw ["gunType"].AsString ().ToLower ();
		if (gunTypeRaw == "single") {
			gunType = GunType.Single;
		} else if (gunTypeRaw == "burst") {
			gunType = GunType.Burst;
			bulletsPerShot = raw ["gunRoundsInBurst"].AsInt32 ();
		} else if (gunTypeRaw == "spread") {
			gunType = GunType.Spread;
			bulletsPerShot = raw ["gunBulletsPerShot"].AsInt32 ();
		} else if (gunTypeRaw == "auto") {
			gunType = GunType.Auto;
		}

		ammoCount = raw ["gunInitAmmoCount"].AsInt32 ();
		activeAbility = raw ["activeID"].AsString ();
		passiveAbility = raw ["passiveID"].AsString ();

		// gunFireRate below reads the same key without a check, so the key is in effect required
		// and both fields end up holding the same value.
		if (raw.ContainsKey ("attacksPerSecond")) {
			attacksPerSecond = raw["attacksPerSecond"].AsSingle ();
		}

		if (raw.ContainsKey ("gunBaseDam")) {
			baseDamage = raw ["gunBaseDam"].AsInt32 ();
		}
		// ready is stored as text. Only "true", in any letter case, gives true.
		ready = raw["ready"].AsString ().ToLower () == "true";
		rankDamageMod = raw["rankDamMod"].AsSingle ();
		levelDamageMod = raw["initLevelDamMod"].AsSingle ();
		gunFireRate = raw ["attacksPerSecond"].AsSingle ();
		reloadTime = raw["reloadTime"].AsSingle();
		criticalChance = raw["gunBaseCritChance"].AsSingle();
		criticalDamage = raw["gunCritDamMult"].AsSingle();
		// Both unlock levels stay 0 when their keys are absent.
		if (raw.ContainsKey ("activeAbilityUnlockLevel")) {
			activeAbilityUnlockLevel = raw ["activeAbilityUnlockLevel"].AsInt32 ();
		}
		if (raw.ContainsKey ("passiveAbilityUnlockLevel")) {
			passiveAbilityUnlockLevel = raw ["passiveAbilityUnlockLevel"].AsInt32 ();
		}
	}

	/// <summary>
	/// Matching ignores case. Any other text, including "single", maps to GunType.Single.
	/// </summary>
	public static GunType ParseGunType(string a_gunType) {
		string t = a_gunType.ToLower();

		if (t == "burst") return GunType.Burst;
		if (t == "spread") return GunType.Spread;
		if (t == "auto") return GunType.Auto;
		if (t == "aoe") return GunType.Aoe;

		return GunType.Single;
	}

	/// <summary>
	/// Accepts "super rare" with or without the space. Anything unrecognised, for example "common",
	/// yields Uncommon.
	/// </summary>
	public static Rarity ParseRarity(string a_rarity) {
		string r = a_rarity.ToLower();
		if (r == "epic")
			return Rarity.Epic;
		if (r == "super rare" || r == "superrare")
			return Rarity.SuperRare;
		if (r == "rare")
			return Rarity.Rare;

		return Rarity.Uncommon;
	}
}

public class InventoryTuning {
	public string name;
	public string description;
	public string type;
	public string icon;
	public string use;

	public bool stackable;
	public bool runOnly;

	/// <summary>
	/// name, description and type are required. icon and use stay null and the two flags stay false
	/// when absent. Each flag is text compared to "true" regardless of case.
	/// </summary>
	public InventoryTuning(MessagePackObjectDictionary raw) {
		name = raw["name"].AsString();
		description = raw["description"].AsString();
		type = raw["type"].AsString();

		if (raw.ContainsKey("icon"))
			icon = raw["icon"].AsString();

		if (raw.ContainsKey("use"))
			use = raw["use"].AsString();

		if (raw.ContainsKey("stackable"))
			stackable = raw["stackable"].AsString().ToLower() == "true";

		if (raw.ContainsKey("runOnly"))
			runOnly = raw["runOnly"].AsString().ToLower() == "true";

	}
}

public class PassiveAbilitytuning {
	public string id;
	public string name;
	public string description;

	public string stat;

	public int maxLevel;

	public float initValue;
	public float scaleValue;

	public float burnDuration;
	public float burnInterval;

	public float slowdownEffect;

	public float weakenedShot;

	public PassiveAbilitytuning(string id, MessagePackObjectDictionary raw) {
		this.id = id;
		this.name = raw ["name"].AsString ();
		description = raw ["description"].AsString ();
		stat = raw ["stat"].AsString ();
		
		// Stored as one less than the data value, so a max_level of 5 becomes 4. An absent key
		// gives -1.
		maxLevel = raw.ContainsKey("max_level") ? raw["max_level"].AsInt32() - 1 : -1;

		initValue = raw ["passiveInitValue"].AsSingle();
		scaleValue = raw ["passiveValueScale"].AsSingle ();

		// The optional effect parameters stay 0 when their keys are absent.
		if (raw.ContainsKey ("burnDuration"))
			burnDuration = raw["burnDuration"].AsSingle();
		if (raw.ContainsKey ("burnInterval"))
			burnInterval = raw["burnInterval"].AsSingle();

		if (raw.ContainsKey ("slowdownEffect")) {
			slowdownEffect = raw ["slowdownEffect"].AsSingle();
		}

		if (raw.ContainsKey("weakenedShot")) {
			weakenedShot = raw["weakenedShot"].AsSingle();
		}
	}
}

public class ActiveAbilityTuning {
	public string id;
	public string name;
	public string description;

	public float damage;
	public float duration;
	public float radius;
	public float period;
	public int num;
	public float left;
	public float right;
	public bool random;

	public string statName;
	public float multiplier;

	public string mutator;

	public float activeScalar;

	public float rankScaler;

	public float gunMulti;
	public float gunScaler;
	public float gunExp;

	public int maxLevel;

	/// <summary>
	/// Top-level defaults: period and num are 1, random is false, the other numbers are 0, and
	/// statName is empty.
	/// </summary>
	public ActiveAbilityTuning(string id, MessagePackObjectDictionary raw) {
		this.id = id;
		this.name = raw ["name"].AsString ();
		description = raw ["description"].AsString ();

		duration = raw.ContainsKey ("duration") ? raw ["duration"].AsSingle () : 0;
		radius = raw.ContainsKey ("radius") ? raw ["radius"].AsSingle () : 0;
		period = raw.ContainsKey ("period") ? raw ["period"].AsSingle () : 1;
		num = raw.ContainsKey ("num") ? raw ["num"].AsInt32 () : 1;
		left = raw.ContainsKey ("left") ? raw ["left"].AsSingle () : 0;
		right = raw.ContainsKey ("right") ? raw ["right"].AsSingle () : 0;
		random = raw.ContainsKey ("random") ? raw ["random"].AsBoolean () : false;

		statName = raw.ContainsKey ("upgrade_stat") ? raw ["upgrade_stat"].AsString () : string.Empty;

		// damage

		activeScalar = 0;
		damage = 0;
		
		// A "timer" inside the damage block overrides the top-level duration. The gun_* values are
		// 0 when missing, and rankScaler stays 0 unless rank_scaler is given.
		if (raw.ContainsKey ("damage")) {
			var d = raw ["damage"].AsDictionary ();
			if (d.ContainsKey ("init_damage"))
				damage = d ["init_damage"].AsSingle ();
			if (d.ContainsKey ("timer"))
				duration = d ["timer"].AsSingle ();

			if (d.ContainsKey ("active_scaler"))
				activeScalar = d ["active_scaler"].AsSingle ();

			if (d.ContainsKey ("rank_scaler"))
				rankScaler = d ["rank_scaler"].AsSingle ();

			gunMulti = d.ContainsKey ("gun_multi") ? d ["gun_multi"].AsSingle () : 0;
			gunScaler = d.ContainsKey ("gun_scaler") ? d ["gun_scaler"].AsSingle () : 0;
			gunExp = d.ContainsKey ("gun_exp") ? d ["gun_exp"].AsSingle () : 0;
		}
		
		// multiplier

		multiplier = 1.0f;

		// multiplier defaults to 1.0 and mutator stays null when this block or its keys are
		// absent.
		if (raw.ContainsKey ("multiplier")) {
			var m = raw ["multiplier"].AsDictionary ();
			if (m.ContainsKey ("init_multiplier"))
				multiplier = m ["init_multiplier"].AsSingle ();
			if (m.ContainsKey ("mutator"))
				mutator = m ["mutator"].AsString ();

			// The multiplier block is parsed after the damage block, so its active_scaler wins
			// when both blocks carry one.
			if (m.ContainsKey ("active_scaler"))
				activeScalar = m ["active_scaler"].AsSingle ();
		}
		
		// max level

		maxLevel = raw.ContainsKey ("max_level") ? raw ["max_level"].AsInt32 () - 1 : -1;
	}

	public bool UseTouch {
		get {
			// Only these three ids report touch use. The comparison is exact and case-sensitive.
			return id == "airstrike" || id == "frag" || id == "bomb";
		}
	}
}

public class AssetInfoTuning {
	public int initObjectPoolSize;
	/// <summary>
	/// Required. A missing "initObjectPoolSize" stops AssetTuning from building.
	/// </summary>
	public AssetInfoTuning(MessagePackObjectDictionary raw) {
		initObjectPoolSize = raw ["initObjectPoolSize"].AsInt32 ();
	}
}

public class AssetTuning {
	public Dictionary<string, AssetInfoTuning> assetsInfo = new Dictionary<string, AssetInfoTuning> ();
	public AssetTuning(MessagePackObjectDictionary raw) {
		assetsInfo.Clear ();
		// Every top-level key becomes an asset name and its value must be a dictionary.
		foreach (KeyValuePair<MessagePackObject, MessagePackObject> kvp in raw) {
			assetsInfo.Add (kvp.Key.AsString (), new AssetInfoTuning (kvp.Value.AsDictionary ()));
		}
	}
}

public class CurrencyTuningInfo {
	public string shortDescription;
	public string longDescription;
	public int exp;
	public CurrencyTuningInfo(MessagePackObjectDictionary raw) {
		// "abbreviation" becomes the shortDescription that Convert appends. All three keys are
		// required.
		shortDescription = raw ["abbreviation"].AsString ();
		longDescription = raw ["description"].AsString ();
		exp = raw ["exp"].AsInt32 ();
	}
}

public class CurrencyTuning {
	/// <summary>
	/// Null until a "max" entry is parsed. Convert returns it for overlong values and for lengths
	/// with no matching table entry.
	/// </summary>
	private string m_maxDisplayMessage;
	private int m_maxDigits = 99;
	private int m_minDigits;
	/// <summary>
	/// Keyed by digit count, as a multiple of three (0, 3, 6, …), taken from numeric top-level
	/// keys.
	/// </summary>
	private Dictionary<int, CurrencyTuningInfo> m_values = new Dictionary<int, CurrencyTuningInfo> ();
	public CurrencyTuning(MessagePackObjectDictionary raw) {
		// Recognised keys are "max", "min", and numeric strings. Other keys are skipped, but every
		// value must still be a dictionary because AsDictionary is called on it first.
		foreach( KeyValuePair<MessagePackObject, MessagePackObject> kvp in raw ) {
			kvp.Value.AsDictionary().PrettyPrint();
			string key = kvp.Key.AsString();
			MessagePackObjectDictionary props = kvp.Value.AsDictionary();
			if( key == "max" ) {
				if( props.ContainsKey( "display" ) ) {
					m_maxDisplayMessage = props[ "display" ].AsString();
				} else {
					m_maxDisplayMessage = string.Empty;
				}

				if( props.ContainsKey( "digits" ) ) {
					m_maxDigits = props[ "digits" ].AsInt32();
				} else {
					m_maxDigits = 99;
				}
			} else if( key == "min" ) {
				if( props.ContainsKey( "digits" ) ) {
					m_minDigits = props[ "digits" ].AsInt32();
				} else {
					m_minDigits = 0;
				}
			} else {
				int index;
				// "3" is stored under 3. Two keys that parse to the same number, such as "3" and
				// "03", make Add throw.
				if( int.TryParse( key, out index ) ) {
					m_values.Add( index, new CurrencyTuningInfo( props ) );
				}
			}
		}
	}
	public string Convert(long a_value) {
		// Length of the decimal text, which counts a leading minus sign for negative values.
		int lengthOfValue = a_value.ToString().Length;

		// Values shorter than m_minDigits come back as plain digits with no abbreviation.
		if( lengthOfValue < m_minDigits ) { return a_value.ToString(); }
		if( lengthOfValue > m_maxDigits ) { return m_maxDisplayMessage; }

		int remainder = lengthOfValue % 3;
		int key = lengthOfValue / 3;
		// Stepping down when the length is a multiple of three keeps the leading part between 1
		// and 999. For 123456: length 6 gives key 2, which becomes 1, so the divisor is 1000 and
		// roundedKey is 3.
		if( remainder == 0 && key > 0 ) { --key; }
		int roundedKey = key * 3;

		// Example: 1234567 has length 7, key 2, roundedKey 6, and divisor 1e6, giving 1.234567.
		double divisor = System.Math.Pow( 1000.0, key );

		double roundedValue = a_value / divisor;
		string representation = string.Empty;
		// Short values need a 0 entry. For example 12 gives roundedKey 0, so without m_values[0]
		// the max message is returned.
		if( m_values.ContainsKey( roundedKey ) ) {
			representation = m_values[ roundedKey ].shortDescription;
		} else {
			return m_maxDisplayMessage;
		}

		// "0.#" keeps at most one decimal and drops a trailing zero: 1.234567 gives "1.2", and
		// 2000 gives "2" followed by the abbreviation stored under 3.
		return string.Format("{0:0.#}{1}", roundedValue, representation );
	}
}

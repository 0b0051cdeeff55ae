using System;
using System.Collections.Generic;

using MsgPack;
using UnityEngine;
using Playground;
using Playground.App;

/// <summary>
/// The server's tuning: LoadPackageData loads the CMS package "tuning" and builds every tuning
/// object from its assets (one MsgPack map per asset), then raises TuningUpdated. The dictionaries
/// keep their instances across loads, so holders of a reference see the new entries.
/// </summary>
public class TuningManager
{
    public const string k_package = "tuning";

    private static TuningManager s_instance;

    public static TuningManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new TuningManager();
            }
            return s_instance;
        }
    }

    public event Action TuningUpdated;

    public CurrencyTuning currencyTuning;
    public PlayerTuning playerTuning;
    public TournamentTuning tournamentTuning;
    public RarityTuning rarityTuning;
    public Unlocks unlocks;

    public Dictionary<string, SurvivorTuning> survivorTuning = new Dictionary<string, SurvivorTuning>();
    public Dictionary<string, PassiveAbilitytuning> passiveAbilityTuning = new Dictionary<string, PassiveAbilitytuning>();
    public Dictionary<string, ActiveAbilityTuning> activeAbilityTuning = new Dictionary<string, ActiveAbilityTuning>();
    public Dictionary<string, InventoryTuning> inventoryTuning = new Dictionary<string, InventoryTuning>();
    public Dictionary<string, SkuTuning> skuTuning = new Dictionary<string, SkuTuning>();
    public Dictionary<string, ModuleTuning> moduleTuning = new Dictionary<string, ModuleTuning>();
    public Dictionary<string, ChallengeTuning> challengeTuning = new Dictionary<string, ChallengeTuning>();
    public Dictionary<string, DailyRewardTuning> dailyRewardTuning = new Dictionary<string, DailyRewardTuning>();
    public Dictionary<string, CalendarTuning> calendarTuning = new Dictionary<string, CalendarTuning>();
    public Dictionary<string, StoreFrontTuning> storeFrontTuning = new Dictionary<string, StoreFrontTuning>();
    public Dictionary<string, AssetTuning> assetTuning = new Dictionary<string, AssetTuning>();
    public Dictionary<string, HatTuning> hatTuning = new Dictionary<string, HatTuning>();

    public void LoadPackageData()
    {
        Assets.Load(k_package, (Error err) =>
        {
            if (err != Error.NONE)
            {
                Debug.LogWarning("[Tuning] Unable to load the tuning package: " + err);
                return;
            }

            Build();

            // The bank catalogue comes with the tuning; the purchase front end sets up its products from it.
            PurchaseManager.Instance.TuningUpdated(Asset("pg_bank"));

            if (TuningUpdated != null)
            {
                TuningUpdated();
            }
        });
    }

    private void Build()
    {
        currencyTuning = new CurrencyTuning(Asset("currency"));
        playerTuning = new PlayerTuning(Asset("player"));
        tournamentTuning = new TournamentTuning(Asset("tournament"));
        rarityTuning = new RarityTuning(Asset("rarity"));
        unlocks = new Unlocks(Asset("unlocks"));

        survivorTuning.Clear();
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> kvp in Asset("survivors"))
        {
            survivorTuning.Add(kvp.Key.AsString(), new SurvivorTuning(kvp.Key.AsString(), kvp.Value.AsDictionary()));
        }

        passiveAbilityTuning.Clear();
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> kvp in Asset("passives"))
        {
            passiveAbilityTuning.Add(kvp.Key.AsString(), new PassiveAbilitytuning(kvp.Key.AsString(), kvp.Value.AsDictionary()));
        }

        activeAbilityTuning.Clear();
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> kvp in Asset("actives"))
        {
            activeAbilityTuning.Add(kvp.Key.AsString(), new ActiveAbilityTuning(kvp.Key.AsString(), kvp.Value.AsDictionary()));
        }

        inventoryTuning.Clear();
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> kvp in Asset("items"))
        {
            inventoryTuning.Add(kvp.Key.AsString(), new InventoryTuning(kvp.Value.AsDictionary()));
        }

        skuTuning.Clear();
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> kvp in Asset("skus"))
        {
            skuTuning.Add(kvp.Key.AsString(), new SkuTuning(kvp.Value.AsDictionary()));
        }

        moduleTuning.Clear();
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> kvp in Asset("modules"))
        {
            moduleTuning.Add(kvp.Key.AsString(), new ModuleTuning(kvp.Value.AsDictionary()));
        }

        challengeTuning.Clear();
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> kvp in Asset("challenges"))
        {
            challengeTuning.Add(kvp.Key.AsString(), new ChallengeTuning(kvp.Value.AsDictionary()));
        }

        dailyRewardTuning.Clear();
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> kvp in Asset("daily_rewards"))
        {
            dailyRewardTuning.Add(kvp.Key.AsString(), new DailyRewardTuning(kvp.Value.AsDictionary()));
        }

        calendarTuning.Clear();
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> kvp in Asset("calendars"))
        {
            calendarTuning.Add(kvp.Key.AsString(), new CalendarTuning(kvp.Value.AsList()));
        }

        storeFrontTuning.Clear();
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> kvp in Asset("storefronts"))
        {
            storeFrontTuning.Add(kvp.Key.AsString(), new StoreFrontTuning(kvp.Value.AsList()));
        }

        assetTuning.Clear();
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> kvp in Asset("assets"))
        {
            assetTuning.Add(kvp.Key.AsString(), new AssetTuning(kvp.Value.AsDictionary()));
        }

        // Hats are keyed by sprite name: {day_min, day_max, spawn_rate, level (All or a Level name)}.
        hatTuning.Clear();
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> kvp in Asset("hats"))
        {
            MessagePackObjectDictionary hat = kvp.Value.AsDictionary();
            hatTuning.Add(kvp.Key.AsString(), new HatTuning(
                hat["day_min"].AsInt32(),
                hat["day_max"].AsInt32(),
                hat["spawn_rate"].AsSingle(),
                (HatLevelOption)Enum.Parse(typeof(HatLevelOption), hat["level"].AsString(), true)));
        }
    }

    private static MessagePackObjectDictionary Asset(string a_name)
    {
        return (MessagePackObjectDictionary)Manager.Driver.Deserialize(Assets.LoadBytesRaw(k_package, a_name, false));
    }
}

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

        Fill(survivorTuning, "survivors", (id, raw) => new SurvivorTuning(id, raw.AsDictionary()));
        Fill(passiveAbilityTuning, "passives", (id, raw) => new PassiveAbilitytuning(id, raw.AsDictionary()));
        Fill(activeAbilityTuning, "actives", (id, raw) => new ActiveAbilityTuning(id, raw.AsDictionary()));
        Fill(inventoryTuning, "items", (id, raw) => new InventoryTuning(raw.AsDictionary()));
        Fill(skuTuning, "skus", (id, raw) => new SkuTuning(raw.AsDictionary()));
        Fill(moduleTuning, "modules", (id, raw) => new ModuleTuning(raw.AsDictionary()));
        Fill(challengeTuning, "challenges", (id, raw) => new ChallengeTuning(raw.AsDictionary()));
        Fill(dailyRewardTuning, "daily_rewards", (id, raw) => new DailyRewardTuning(raw.AsDictionary()));
        Fill(calendarTuning, "calendars", (id, raw) => new CalendarTuning(raw.AsList()));
        Fill(storeFrontTuning, "storefronts", (id, raw) => new StoreFrontTuning(raw.AsList()));
        Fill(assetTuning, "assets", (id, raw) => new AssetTuning(raw.AsDictionary()));

        // Hats are keyed by sprite name: {day_min, day_max, spawn_rate, level (All or a Level name)}.
        Fill(hatTuning, "hats", (id, raw) =>
        {
            MessagePackObjectDictionary hat = raw.AsDictionary();
            return new HatTuning(
                hat["day_min"].AsInt32(),
                hat["day_max"].AsInt32(),
                hat["spawn_rate"].AsSingle(),
                (HatLevelOption)Enum.Parse(typeof(HatLevelOption), hat["level"].AsString(), true));
        });
    }

    /// <summary>
    /// Refills a tuning table from the asset of that name: one entry per key, made by a_make from
    /// the key and its value.
    /// </summary>
    private static void Fill<T>(Dictionary<string, T> a_table, string a_asset, Func<string, MessagePackObject, T> a_make)
    {
        a_table.Clear();
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> kvp in Asset(a_asset))
        {
            a_table.Add(kvp.Key.AsString(), a_make(kvp.Key.AsString(), kvp.Value));
        }
    }

    private static MessagePackObjectDictionary Asset(string a_name)
    {
        return (MessagePackObjectDictionary)Manager.Driver.Deserialize(Assets.LoadBytesRaw(k_package, a_name, false));
    }
}

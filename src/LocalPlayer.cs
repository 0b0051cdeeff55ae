/*
 * Holds the player's currencies, progress, tournament state, settings, survivors and team in
 * fields with private setters, which only OnPlayerUpdated writes. That method returns early until
 * both the SDK player and the player tuning exist. It then reads every property with a default,
 * rebuilds the survivor and team dictionaries in place, marks the object ready, and raises
 * OnTeamUpdated followed by OnLocalPlayerUpdated. The other members are lookups over that state:
 * barricade health from tuning and upgrade levels, team members by slot or survivor id, and
 * currency amounts formatted through the currency tuning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

using MsgPack;
using Playground.App;
using Playground.Extension;

/// <summary>
/// The game's view of the logged-in player. It is rebuilt from the SDK player's properties each
/// time they change (ConnectionManager registers it with the SDK player) and each time the tuning
/// loads, since survivors and team members are built against the tuning. The property names are
/// those the server sends; the survivors are the "s_" + id properties of the tuned survivors.
/// </summary>
public class LocalPlayer : IPlayerDelegate
{
    public delegate void LocalPlayerUpdated();

    /// <summary>
    /// Raised at the end of every rebuild that gets past the player-and-tuning check, after
    /// OnTeamUpdated.
    /// </summary>
    public event LocalPlayerUpdated OnLocalPlayerUpdated;
    public event Action OnTeamUpdated;

    private static LocalPlayer s_instance;

    /// <summary>
    /// The subscription to TuningUpdated is made once, when the instance is created, so every later
    /// tuning load reruns the rebuild against the new tuning.
    /// </summary>
    public static LocalPlayer Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new LocalPlayer();
                TuningManager.Instance.TuningUpdated += s_instance.OnPlayerUpdated;
            }
            return s_instance;
        }
    }

    // The dictionaries keep their instances, so holders of a reference see each rebuild.
    public Dictionary<string, SurvivorInfo> survivors = new Dictionary<string, SurvivorInfo>();
    /// <summary>
    /// Keyed by slot, with 0 as the leader; an empty slot has no key, so the slot numbers can have
    /// gaps.
    /// </summary>
    public Dictionary<int, SurvivorStageProperties> team = new Dictionary<int, SurvivorStageProperties>();

    /// <summary>
    /// Becomes true after the first full rebuild and is never set back to false here.
    /// </summary>
    public bool isReady { get; private set; }

    public object profile { get { return Manager.LocalPlayer != null ? Manager.LocalPlayer.Profile : null; } }

    public string LeaderboardName
    {
        get
        {
            MessagePackObjectDictionary dict = profile as MessagePackObjectDictionary;
            // Null when there is no SDK player, when the profile is not a
            // MessagePackObjectDictionary, or when it has no "name" entry.
            return dict != null && dict.ContainsKey("name") ? dict["name"].AsString() : null;
        }
    }

    public long coins { get; private set; }
    public long premiumCurrency { get; private set; }
    public long prestigeTokens { get; private set; }
    public long LastRunPrestigeEarned { get; private set; }
    public long VanModuleCost { get; private set; }
    public long treasureZombieReward { get; private set; }
    public long vanAdBonus { get; private set; }

    public string coinsAsString { get { return AsString(coins); } }
    public string premiumCurrencyAsString { get { return AsString(premiumCurrency); } }
    public string prestigeTokensAsString { get { return AsString(prestigeTokens); } }

    public int runsCompleted { get; private set; }
    public int currentStage { get; private set; }
    public int highestStage { get; private set; }
    public int startingStage { get; private set; }
    public int prestigeLevelReward { get; private set; }
    public int prestigeBossReward { get; private set; }
    public int nextBossBattle { get; private set; }
    public int nextPrestigeReward { get; private set; }
    public int nextCrateReward { get; private set; }

    public bool isOnRun { get; private set; }
    public bool autoUnlocked { get; private set; }
    public bool autoPlusUnlocked { get; private set; }
    public bool tutorialDone { get; private set; }
    public bool tutorialCrateDone { get; private set; }
    public bool treasureZombieIsPremium { get; private set; }
    public string lastLeaderID { get; private set; }

    public string TournamentId { get; private set; }
    public string TournamentLeaderboard { get; private set; }
    public int TournamentCheckpoint { get; private set; }
    public bool ActiveInTournament { get; private set; }
    public bool PaidForTournament { get; private set; }
    public bool ClaimedTournamentReward { get; private set; }

    public SoundManager.VolumeLevel sfxVolumeLevel { get; private set; }
    public SoundManager.VolumeLevel bgmVolumeLevel { get; private set; }

    public bool hasUnlockedSurvivors
    {
        get
        {
            foreach (SurvivorInfo survivor in survivors.Values)
            {
                if (survivor.unlocked)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// The raw "barricades" list, indexed by barrier id; null when the property is missing or is
    /// not a list.
    /// </summary>
    private IList m_barricadeLevels;

    /// <summary>
    /// The tuned starting health grown geometrically by the barricade's upgrade level (prop
    /// "barricades", levels by barrier id).
    /// </summary>
    public float GetMaxBarricadeHealth(int barrierId)
    {
        Barricade tuning = TuningManager.Instance.playerTuning.barricade;
        // A missing list or an id past its end counts as level 0, which gives the tuned starting
        // health. Example: a start of 100, a scalar of 1.5 and level 2 give 100 × 1.5² = 225.
        int level = m_barricadeLevels != null && barrierId < m_barricadeLevels.Count ? Convert.ToInt32(m_barricadeLevels[barrierId]) : 0;
        return tuning.initBarricadeHealth * (float)Math.Pow(tuning.barricadeHealthGeometricScalar, level);
    }

    public int GetInventoryCount(string id, int def = 0)
    {
        return (int)Inventory.GetCount(id, def);
    }

    public SurvivorStageProperties GetTeamMember(int slot, SurvivorStageProperties def = null)
    {
        SurvivorStageProperties member;
        // The default is returned for an empty or unknown slot.
        return team.TryGetValue(slot, out member) ? member : def;
    }

    public SurvivorStageProperties GetTeamMember(string survivorId)
    {
        // Returns the first member with that survivor id in the dictionary's enumeration order, or
        // null when none matches.
        foreach (SurvivorStageProperties member in team.Values)
        {
            if (member.id == survivorId)
            {
                return member;
            }
        }
        return null;
    }

    public int GetTeamSize()
    {
        // Counts only the filled slots, so a team with slots 0 and 2 filled has size 2.
        return team.Count;
    }

    #region IPlayerDelegate

    /// <summary>
    /// Rebuilds everything from the SDK player. Waits for both the player and the tuning.
    /// </summary>
    public void OnPlayerUpdated()
    {
        Playground.App.LocalPlayer player = Manager.LocalPlayer;
        // An early return leaves every field, both dictionaries and isReady as they were, and
        // raises no event.
        if (player == null || TuningManager.Instance.playerTuning == null)
        {
            return;
        }

        coins = player.Property<long>("coins", 0);
        // Premium currency is read from the SDK player's Meta value rather than from a named
        // property.
        premiumCurrency = player.Meta;
        prestigeTokens = player.Property<long>("prestige_tokens", 0);
        LastRunPrestigeEarned = player.Property<long>("last_prestige_earned", 0);
        VanModuleCost = player.Property<long>("van_module_cost", 0);
        treasureZombieReward = player.Property<long>("tz_reward", 0);
        treasureZombieIsPremium = player.Property<bool>("tz_premium", false);
        vanAdBonus = player.Property<long>("van_ad_bonus", 0);

        runsCompleted = player.Property<int>("runs", 0);
        currentStage = player.Property<int>("stage", 0);
        highestStage = player.Property<int>("highest_stage", 0);
        startingStage = player.Property<int>("starting_stage", 0);
        prestigeLevelReward = player.Property<int>("prestige_level_reward", 0);
        prestigeBossReward = player.Property<int>("prestige_boss_reward", 0);
        nextBossBattle = player.Property<int>("next_boss", 0);
        nextPrestigeReward = player.Property<int>("next_prestige", 0);
        nextCrateReward = player.Property<int>("next_crate", 0);

        isOnRun = player.Property<bool>("on_run", false);
        autoUnlocked = player.Property<bool>("auto_unlocked", false);
        autoPlusUnlocked = player.Property<bool>("auto_plus_unlocked", false);

        // Tutorial steps done, by the names the game reports with "tutorialProgress".
        HybridDictionary tutorial = player.Property("tutorial") as HybridDictionary;
        // For a missing key the HybridDictionary indexer yields null, and Convert.ToBoolean(null)
        // is false, so an absent step counts as not done.
        tutorialCrateDone = tutorial != null && Convert.ToBoolean(tutorial["crate"]);
        tutorialDone = tutorial != null && Convert.ToBoolean(tutorial["prestige"]);

        TournamentId = player.Property<string>("t_id", string.Empty);
        TournamentLeaderboard = player.Property<string>("t_board", string.Empty);
        TournamentCheckpoint = player.Property<int>("t_checkpoint", 0);
        ActiveInTournament = player.Property<bool>("t_active", false);
        PaidForTournament = player.Property<bool>("t_paid", false);
        ClaimedTournamentReward = player.Property<bool>("t_claimed", false);

        // Enum.Parse is case-sensitive and throws on a string that is not a VolumeLevel name;
        // "High" is used only when the property is absent.
        sfxVolumeLevel = (SoundManager.VolumeLevel)Enum.Parse(typeof(SoundManager.VolumeLevel), player.Property<string>("cfg_sfx_volume", "High"));
        bgmVolumeLevel = (SoundManager.VolumeLevel)Enum.Parse(typeof(SoundManager.VolumeLevel), player.Property<string>("cfg_bgm_volume", "High"));

        m_barricadeLevels = player.Property("barricades") as IList;

        // Only ids in the survivor tuning are looked up. A property for an untuned survivor is
        // ignored, and a tuned survivor without a property gets no entry.
        survivors.Clear();
        foreach (string id in TuningManager.Instance.survivorTuning.Keys)
        {
            HybridDictionary raw = player.Property("s_" + id) as HybridDictionary;
            if (raw != null)
            {
                survivors.Add(id, new SurvivorInfo(id, raw));
            }
        }

        // Team members as a list by slot (0 = leader, nil = empty slot); a list is replaced whole
        // by each update. The abilities used this stage stay with a member that keeps its slot.
        Dictionary<int, SurvivorStageProperties> previous = new Dictionary<int, SurvivorStageProperties>(team);
        // The copy in previous is needed because team is cleared in place, which would otherwise
        // lose the old members before their stage uses are carried over.
        team.Clear();
        IList members = player.Property("team") as IList;
        for (int slot = 0; members != null && slot < members.Count; slot++)
        {
            HybridDictionary raw = members[slot] as HybridDictionary;
            if (raw != null)
            {
                SurvivorStageProperties member = new SurvivorStageProperties(raw);
                SurvivorStageProperties old;
                // Example: slot 1 held survivor "a" with 2 stage uses. If the update still has "a"
                // in slot 1, the new member gets 2. If "a" moved to slot 2, it keeps whatever its
                // constructor set.
                if (previous.TryGetValue(slot, out old) && old.id == member.id)
                {
                    member.active.stageUses = old.active.stageUses;
                }
                team.Add(slot, member);
            }
        }

        SurvivorStageProperties leader = GetTeamMember(0, null);
        // Without "last_leader", the fallback is the id of the member in slot 0, or an empty
        // string when that slot is empty.
        lastLeaderID = player.Property<string>("last_leader", leader != null ? leader.id : string.Empty);

        isReady = true;

        // Both events fire only after all fields and both dictionaries are rebuilt, so a handler
        // of either one sees a complete state.
        if (OnTeamUpdated != null)
        {
            OnTeamUpdated();
        }
        if (OnLocalPlayerUpdated != null)
        {
            OnLocalPlayerUpdated();
        }
    }

    /// <summary>
    /// Group updates from the SDK are ignored.
    /// </summary>
    public void OnGroupUpdated(string name)
    {
    }

    #endregion

    private static string AsString(long a_value)
    {
        // Before the currency tuning has loaded, the amount prints as plain digits.
        return TuningManager.Instance.currencyTuning != null ? TuningManager.Instance.currencyTuning.Convert(a_value) : a_value.ToString();
    }
}

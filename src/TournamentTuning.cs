/*
 * Parses a tournament from a MessagePack map into a required stats block and a list of rank-band
 * rewards. Each reward may carry optional crate and survivor lists, and each of their elements is
 * read as a map into a small struct. Most scalar keys are required, and only the listed optional
 * ones fall back to defaults.
 */
using System.Collections.Generic;

using MsgPack;


public class TournamentTuning
{
    public TournamentStats stats;
    /// <summary>
    /// The list is created at declaration so the constructor only appends to it, one entry per
    /// element of the rewards array.
    /// </summary>
    public List<TournamentReward> rewards = new List<TournamentReward>();
    
    public TournamentTuning(MessagePackObjectDictionary raw)
    {
        // Both stats and rewards are read without a presence check, so a map missing either key
        // cannot be parsed.
        stats = new TournamentStats(raw["stats"].AsDictionary());

        var rwds = raw["rewards"].AsList();
        foreach(var rwd in rwds)
        {
            rewards.Add(new TournamentReward(rwd.AsDictionary()));
        }
    }
}

public class TournamentStats
{
    public string id;
    public string name;
    public long start;
    public long end;
    public string winCondition;
    public string winDesc;
    public bool isSpecial;
    public string splashScreen;
    public int checkpointsMult;
    public int joinCost;
    public int warmup;
    public int cooldown;
    public string scoreFormat;
    
    public TournamentStats(MessagePackObjectDictionary raw)
    {
        id             = raw["id"].AsString();
        name           = raw["name"].AsString();
        start          = raw["start_date"].AsInt64();
        end            = raw["end_date"].AsInt64();
        winCondition   = raw["win_condition"].AsString();
        winDesc        = raw["win_desc"].AsString();
        isSpecial      = raw["special"].AsBoolean();
        splashScreen   = raw["splash_screen"].AsString();
        checkpointsMult= raw["checkpoints_multiplier"].AsInt32();
        joinCost       = raw["cost"].AsInt32();
        warmup         = raw["warmup"].AsInt32();
        cooldown       = raw["cooldown"].AsInt32();
        // When score_format is missing, this defaults to "{0}", a format string with a single
        // placeholder.
        scoreFormat    = raw.ContainsKey("score_format") ? raw["score_format"].AsString() : "{0}";
    }
}

public class TournamentReward
{
    public int startRank;
    public int endRank;
    public int prestigeCount;
    public int premiumCount;
    /// <summary>
    /// Both lists start empty and stay empty when their keys are absent, so callers never see null
    /// here.
    /// </summary>
    public List<CrateItem>    crates    = new List<CrateItem>();
    public List<SurvivorItem> survivors = new List<SurvivorItem>();
    
    public TournamentReward(MessagePackObjectDictionary raw)
    {
        startRank = raw["start_rank"].AsInt32();
        endRank   = raw["end_rank"].AsInt32();
        prestigeCount = raw["prestige"].AsInt32();
        premiumCount  = raw["premium"].AsInt32();

        // The null case happens only when the key is absent, and then the loop below is skipped.
        IList<MessagePackObject> crateList = raw.ContainsKey("crates") ? raw["crates"].AsList() : null;
        if(crateList != null)
        {
            foreach(var c in crateList)
            {
                crates.Add(new CrateItem(c.AsDictionary()));
            }
        }

        IList<MessagePackObject> survivor_list = raw.ContainsKey("survivors") ? raw["survivors"].AsList() : null;
        if(survivor_list != null)
        {
            foreach(var s in survivor_list)
            {
                survivors.Add(new SurvivorItem(s.AsDictionary()));
            }
        }
    }
}

public struct CrateItem
{
    public string bundle;
    public string icon;
    
    public CrateItem(MessagePackObjectDictionary raw)
    {
        // Each key is optional, and a missing one leaves its field null.
        bundle = raw.ContainsKey("bundle") ? raw["bundle"].AsString() : null;
        icon   = raw.ContainsKey("icon")   ? raw["icon"].AsString()   : null;
    }
}

public struct SurvivorItem
{
    public string name;
    public int count;
    
    public SurvivorItem(MessagePackObjectDictionary raw)
    {
        name  = raw.ContainsKey("name") ? raw["name"].AsString() : null;
        // A missing count reads as -1, not 0, while a missing name is null.
        count = raw.ContainsKey("count")?raw["count"].AsInt32()  : -1;
    }
}

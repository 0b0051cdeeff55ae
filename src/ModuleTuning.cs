/*
 * Builds a module from a MessagePack map: the name, description, rarity, image and stat keys are
 * required, and the numeric values are optional.
 */
using UnityEngine;

using MsgPack;


public class ModuleTuning
{
    public string name;
    public string description;
    public Rarity rarity;
    public string image;
    public string stat;
    public float flatVal;
    public float percentVal;
    public int maxLvl;
    
    public ModuleTuning(MessagePackObjectDictionary raw)
    {
        this.name = raw["name"].AsString();
        this.description = raw["description"].AsString();
        // The rarity text is turned into the enum by SurvivorTuning.ParseRarity.
        this.rarity = SurvivorTuning.ParseRarity(raw["rarity"].AsString());
        this.image = raw["image"].AsString();
        this.stat = raw["stat"].AsString();
        
        // When an optional key is absent, its field keeps the default 0, so a missing max_level
        // reads as level 0.
        if(raw.ContainsKey("flat_value"))  { this.flatVal    = raw["flat_value"].AsSingle();    }
        if(raw.ContainsKey("percent_value"))  { this.percentVal = raw["percent_value"].AsSingle(); }
        if(raw.ContainsKey("max_level")) { this.maxLvl = raw["max_level"].AsInt32(); }
    }
}

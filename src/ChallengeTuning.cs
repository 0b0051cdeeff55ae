/*
 * Builds one challenge from a MessagePack map; every key is read without a presence check, so each
 * must be present, and the reward key fills rewardAmt.
 */
using UnityEngine;

using MsgPack;

public class ChallengeTuning
{
    public string name;
    public string description;
    public long required;
    public int rewardAmt;
    public string rewardImg;
    
    public ChallengeTuning(MessagePackObjectDictionary raw)
    {
        name         = raw["name"].AsString();
        description  = raw["description"].AsString();
        required     = raw["required"].AsInt64();
        rewardAmt    = raw["reward"].AsInt32();
        rewardImg    = raw["reward_image"].AsString();
    }
}

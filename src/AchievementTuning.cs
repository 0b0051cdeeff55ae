/*
 * Holds one achievement's tuning, parsed from a MessagePack dictionary, together with the player's
 * current rank and progress, and works out from these what the current rank requires, what it pays
 * and whether it can be claimed. The constructor and UpdateTuning share one parsing path, which
 * rebuilds the rank list each time. Ranks are indexed by currentRank; once currentRank reaches the
 * rank count, the achievement counts as completed and reward is 0.
 */
using System.Collections;
using System.Collections.Generic;
using MsgPack;

public class Achievement
{
    public AchievementIds id;
    public string name;
    public string description;
    public int currentRank;
    public long progress;
    public string rewardImage;

    List<AchievementRank> ranks = new List<AchievementRank>();

    public Achievement (AchievementIds id, MessagePackObjectDictionary tuning)
    {
        UpdateTuning(id, tuning);
    }

    public int maxRank { get { return ranks.Count; }}
    /// <summary>
    /// Caps progress at the current requirement; for example, progress 150 against a requirement of
    /// 100 gives 100.
    /// </summary>
    public long clampedProgress { get { return progress < required ? progress : required; }}
    /// <summary>
    /// Past the last rank this falls back to the final rank's requirement, so it needs at least one
    /// rank.
    /// </summary>
    public long required { get { return currentRank < ranks.Count ? ranks[currentRank].required : ranks[maxRank-1].required;}}
    public bool claimable { get { return currentRank < ranks.Count && progress >= ranks[currentRank].required;}}
    public int reward { get { return currentRank < ranks.Count ? ranks[currentRank].reward : 0;}}
    public bool completed { get { return currentRank >= ranks.Count; }}

    public void UpdateTuning (AchievementIds id, MessagePackObjectDictionary tuning)
    {
        this.id = id;
        name = tuning["name"].AsString();
        description = tuning["description"].AsString();
        rewardImage = tuning["reward_image"].AsString();

        // Clearing first keeps repeated UpdateTuning calls from piling up duplicate ranks.
        ranks.Clear();
        IList<MessagePackObject> ranksArray = tuning["ranks"].AsList();
        foreach (MessagePackObject rankJson in ranksArray)
        {
            MessagePackObjectDictionary rankDict = rankJson.AsDictionary();
            ranks.Add(new AchievementRank(rankDict["required"].AsInt64(), rankDict["reward"].AsInt32()));
        }
    }
}

public struct AchievementRank
{
    public long required;
    public int reward;

    public AchievementRank(long required, int reward)
    {
        this.required = required;
        this.reward = reward;
    }
}

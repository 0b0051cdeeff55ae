using System.Collections.Generic;

using Playground;
using MsgPack;

using UnityEngine;

/// <summary>
/// Per-run state kept across the reconnect so an interrupted ad or prestige can resume.
/// </summary>
public class GameSessionData : MonoBehaviour
{
    /// <summary>
    /// Clears the ad and prestige flags; crate, treasure reward and account fields are left as they
    /// are.
    /// </summary>
    void Reset()
    {
        // With no TeamBuilder the team is an empty list with capacity 5.
        CurrentTeam = TeamBuilder.Instance ? TeamBuilder.Instance.GetTeam() : new List<MessagePackObject>(5);

        UserWatchedStartRunAd = false;

        UserWatchedTreasureZombieData = false;

        UserPrestigePending = false;
        UserWatchedPrestigeAd = false;
    }

    void Awake()
    {
        Reset();
    }

    public void SetUserStartRunPending()
    {
        // Needs TeamBuilder.Instance; unlike Reset there is no fallback here.
        CurrentTeam = TeamBuilder.Instance.GetTeam();
    }

    public List<MessagePackObject> CurrentTeam { get; private set; }

    public bool UserWatchedStartRunAd { get; private set; }
    public void SetUserWatchedStartRunAd(bool watched)
    {
        UserWatchedStartRunAd = watched;
    }

    /// <summary>
    /// Say whether the user got eligible for the Treasure Zombie Video and the server data has already been retrieved, so don't request again.
    /// </summary>
    public bool UserWatchedTreasureZombieData { get; set; }

    /// <summary>
    /// The reward (diamonds) for playing the Treasure Zombie Video.
    /// </summary>
    public long TreasureZombieReward { get; set; }

    /// <summary>
    /// Whether the Treasure Zombie ad is premium (cannot be skipped) or not (can be skipped)
    /// </summary>
    public bool TreasureZombieIsPremium { get; set; }

    public void OnStartRun()
    {
        Reset();
    }

    public bool UserPrestigePending { get; set; }
    public bool UserWatchedPrestigeAd { get; set; }
    public bool ShowingPrestigeTransition { get; set; }

    public void OnEndRun()
    {
        Reset();
    }

    public bool UserCrateUpsellPending { get; set; }
    public bool UserWatchedCrateAd { get; set; }
    public string CrateID { get; set; }

    public bool IsLinkingAccount { get; set; }
    public bool ShouldClearAccount { get; set; }

}

/*
 * Loads leaderboard ranges from Playground.App.Leaderboard and turns each entry's MessagePack
 * profile into a Leaderboard row holding name, rank, score and team ids. Rows are cached per
 * leaderboard id in dictLeaderboards. The Action overload of GetLeaderboardsList replaces the
 * cached list. RequestNextSet appends the range that follows the cached rows, with a flag allowing
 * one page request at a time. Instance finds the scene object lazily and forgets it when that
 * object is destroyed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Playground;
using Playground.App;
using MsgPack;

/// <summary>
/// id is not set by the constructor.
/// </summary>
public class Leaderboard
{
    public string id;
    public int rank;
    public string name;
    public int score;

    public List<string> spriteId = new List<string>();

    public Leaderboard(string name, int rank, int score, string team)
    {
        this.name = name;
        this.rank = rank;
        this.score = score;
        // The default team ",,,," splits into five empty strings, so spriteId always has one slot
        // per comma-separated member.
        string[] ids = team.Split(new char[] { ',' });
        foreach (string memberId in ids)
        {
            spriteId.Add(memberId);
        }
    }
}

public class LeaderboardsManager : MonoBehaviour
{
    private bool m_bIsrequestingNextSet = false;
    public List<Leaderboard> leaderboards = new List<Leaderboard>();
    public Dictionary<string, List<Leaderboard>> dictLeaderboards = new Dictionary<string, List<Leaderboard>>();

    private static LeaderboardsManager mInstance;
    public static LeaderboardsManager Instance
    {
        get
        {
            // When no object exists, this logs and returns null, and the next access searches the
            // scene again.
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<LeaderboardsManager>();
                if (!mInstance)
                {
                    Debug.LogError("Missing Leaderboards Manager.");
                }
            }
            return mInstance;
        }
    }

    private void OnDestroy()
    {
        // Clearing the static field makes the next Instance access search the scene again.
        mInstance = null;
    }


    /// <summary>
    /// Adapts the Playground callback: results go to success only when err is Error.OK, and
    /// anything else is logged and passed to fail.
    /// </summary>
    public void GetLeaderboardsList(string leaderboardsID, int fromRank, int toRank, bool isAscOrder, LeaderboardSuccessCallback success, LeaderboardFailCallback fail)
    {
        Playground.App.Leaderboard.GetEntitiesBetweenRanks(leaderboardsID, fromRank, toRank, isAscOrder, true, delegate (List<LeaderboardEntity> results, Error err) {
            if (err == Error.OK)
            {
                success(results);
            }
            else
            {
                Debug.LogWarning("[Playground] Unable to retrieve leaderboard entries: " + err);
                fail(err);
            }
        });
    }

    public void GetLeaderboardsList(string leaderboardsID, int fromRank = 1, int toRank = 5, Action a_callBackSuccess = null, Action a_callBackFail = null)
    {
        Instance.GetLeaderboardsList(leaderboardsID, fromRank, toRank, false, delegate(List<LeaderboardEntity> list)
        {
            // The old list is removed first because Dictionary.Add below throws on an existing
            // key.
            dictLeaderboards.Remove(leaderboardsID);
            List<Leaderboard> tempList = new List<Leaderboard>();
            tempList.Capacity = list.Count;
            for (int index = 0; index < list.Count; ++index)
            {
                LeaderboardEntity leaderboardEntity = list[index];
                MessagePackObjectDictionary profile = Playground.App.Manager.Driver.Deserialize<MessagePackObjectDictionary>(leaderboardEntity.Profile);

                const string nameTag = "name";

                // The team key is "tourny_team" during a tournament or when the result screen
                // forces it. Otherwise it is the leaderboard id plus "_team", for example
                // "dmg_team".
                string teamTag = LocalPlayer.Instance.ActiveInTournament || TournamentResultScreen.ForceShowTournyLeaderBorads == true ? "tourny_team" : leaderboardsID + "_team";

                string pName = profile.ContainsKey(nameTag) ? profile[nameTag].AsString() : "Player #1";
                string pTeam = profile.ContainsKey(teamTag) ? profile[teamTag].AsString() : ",,,,";

                // Covers a team key that is present but holds no string.
                if (pTeam == null)
                {
                    pTeam = ",,,,";
                }

                Leaderboard leaderboard = new Leaderboard(pName, leaderboardEntity.Rank, leaderboardEntity.Score, pTeam);
                tempList.Add(leaderboard);
            }
            dictLeaderboards.Add(leaderboardsID, tempList);
            if (a_callBackSuccess != null)
                a_callBackSuccess();
        }, delegate(Error err)
        {
            if (a_callBackFail != null)
                a_callBackFail();
        });
    }
     
    public Dictionary<string, List<Leaderboard>> GetLeaderboard()
    {
        return dictLeaderboards;
    }


    public void RequestNextSet(string leaderboardsID, int a_range, Action<int> a_callBackSuccess = null, Action a_callBackFail = null)
    {
        // Calls made while a page is loading are dropped. Both callbacks clear the flag.
        if (m_bIsrequestingNextSet)
            return;
        
        m_bIsrequestingNextSet = true;

        List<Leaderboard> tempLeaderboards;
        int from = 0;
        if (dictLeaderboards.TryGetValue(leaderboardsID, out tempLeaderboards))
            from = tempLeaderboards.Count;
        Spinner.Show(leaderboardsID, null);
        Instance.GetLeaderboardsList(leaderboardsID, from + 1, from + a_range, false, delegate (List<LeaderboardEntity> list) {  
            for(int index = 0; index < list.Count; ++index)
            {
                LeaderboardEntity leaderboardEntity = list[index];
                MessagePackObjectDictionary profile = Playground.App.Manager.Driver.Deserialize<MessagePackObjectDictionary>(leaderboardEntity.Profile);
                const string nameTag = "name";

                // Unlike the replacing overload, this check ignores ForceShowTournyLeaderBorads.
                string teamTag = LocalPlayer.Instance.ActiveInTournament == true  ? "tourny_team" : leaderboardsID + "_team";

                string pName = profile.ContainsKey(nameTag) ? profile[nameTag].AsString() : "Player #1";
                string pTeam = profile.ContainsKey(teamTag) ? profile[teamTag].AsString() : ",,,,";

                if (pTeam == null)
                {
                    pTeam = ",,,,";
                }
                Leaderboard leaderboard = new Leaderboard(pName, leaderboardEntity.Rank, leaderboardEntity.Score, pTeam);
                // Starts an empty list for this id when no rows were loaded first.
                if (!dictLeaderboards.ContainsKey(leaderboardsID))
                    dictLeaderboards[leaderboardsID] = new List<Leaderboard>();
                dictLeaderboards[leaderboardsID].Add(leaderboard);     
            }
            m_bIsrequestingNextSet = false;
            if (a_callBackSuccess != null)
                a_callBackSuccess(list.Count);
            Spinner.Hide(leaderboardsID);  
        }, delegate (Error err) {
            m_bIsrequestingNextSet = false;
            Spinner.Hide(leaderboardsID);  
        });
    }

    /// <summary>
    /// Sends a "requestMemberInfo" request whose parameters are the leaderboard name as "id" and
    /// the isInverse flag. Results come back through the ConnectionManager callbacks.
    /// </summary>
    public void RequestMemberInfo(string leaderboardName, long pKey, bool isInverse, ConnectionManager.RequestSuccess successCallback, ConnectionManager.RequestFailure failureCallback = null)
    {
        MessagePackObjectDictionary _paramDict = new MessagePackObjectDictionary();
        _paramDict.Add("id", leaderboardName);
        _paramDict.Add("isInverse", isInverse);
        ConnectionManager.Instance.Request("requestMemberInfo", _paramDict, successCallback, failureCallback);
    }
}

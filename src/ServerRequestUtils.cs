/*
 * Builds and sends the server messages for stage results and for starting and ending a run.
 * BuildLevelComplete gathers values from several game managers into one MessagePack dictionary and
 * returns it. The two request methods send their data through ConnectionManager and, only on a
 * successful response, log an analytics event and notify GameAppStateManager.
 */
using MsgPack;
using Playground;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ServerRequestUtils
{
    public static MessagePackObjectDictionary BuildLevelComplete(StageData a_data, bool a_playerWonLevel)
    {
        MessagePackObjectDictionary mpData = new MessagePackObjectDictionary();

        // Stage
        mpData.Add("completedStage", LocalPlayer.Instance.currentStage);

        // Success
        mpData.Add("success", a_playerWonLevel);

        // Coins
        mpData.Add("coinsEarned", CoinManager.Instance.StageCoinCount.RoundAwayFromZeroToInt());
        // Stage coin and diamond counts are rounded away from zero to whole numbers before
        // sending.
        mpData.Add("diamondsEarned", DiamondManager.Instance.StageDiamondCount.RoundAwayFromZeroToInt());

        // Damage
        long teamDamageDone = DamageStatsManagerScript.Instance.TeamDamage;
        mpData.Add("totalDamage", teamDamageDone);

        // Total Kills
        int totalKillCount = ZombieManager.Instance.NumZombiesKilled();
        mpData.Add("zombiesKilled", totalKillCount);

        // Team
        int numCharactersDied = Mathf.Max(5 - LocalPlayer.Instance.team.Count, 0);
        mpData.Add("team", numCharactersDied);
        
        // Fixed three slots indexed by barrier ID; barriers with an ID of 3 or more are skipped,
        // and slots with no matching barrier keep their default value.
        MessagePackObject[] barricadesHealth = new MessagePackObject[3];
        foreach (GameObject barricade in a_data.m_barriers)
        {
            int index = barricade.GetComponent<BarrierControl>().m_barrier_ID;

            if (index < 3)
            {                
                barricadesHealth[index] = barricade.GetComponent<BarrierControl>().CurrentHealth;
            }            
        }
        mpData.Add("barricadesHealth", new MessagePackObject(
            new List<MessagePackObject>(barricadesHealth)));

        Dictionary<int, SurvivorStageProperties> team = LocalPlayer.Instance.team;

        // Maps each team slot key to the list of its stage ability uses; survivors with no uses
        // are left out, and the usedAbilities entry is omitted entirely when nobody used one.
        MessagePackObjectDictionary usedAbilitiesMP = new MessagePackObjectDictionary();
        foreach (KeyValuePair<int, SurvivorStageProperties> pair in team)
        {
            int key = pair.Key;
            SurvivorStageProperties ssp = pair.Value;
            int uses = ssp.active.stageUses == null ? 0 : ssp.active.stageUses.Count;

            if (uses > 0)
            {
                MessagePackObject[] abilitiesUsedThisStage = new MessagePackObject[uses];
                for (int i = 0; i < uses; i++)
                {
                    abilitiesUsedThisStage[i] = new MessagePackObject(ssp.active.stageUses[i]);
                }

                usedAbilitiesMP.Add(key, abilitiesUsedThisStage);
            }
        }
        if (usedAbilitiesMP.Count > 0)
        {
            mpData.Add("usedAbilities", new MessagePackObject(usedAbilitiesMP));
        }

        return mpData;
    }

    public static void RequestStartRun(List<MessagePackObject> a_team, bool adWatched)
    {
        MessagePackObjectDictionary data = new MessagePackObjectDictionary();
        data.Add("team", new MessagePackObject(a_team));
        data.Add("adsWatched", adWatched);

        // A response without success is ignored here, so the run state only advances once the
        // server confirms.
        ConnectionManager.Instance.Request("startRun", data, delegate (MessagePackObjectDictionary response)
        {
            if (response.GetSuccess())
            {
                Debug.Log("startRun: success");

                AnalyticsManager.Instance.CustomEvent("startRun", null);

                GameAppStateManager.Instance.OnStartRun();
            }
        }, null);
    }

    public static void RequestEndRun()
    {
        MessagePackObjectDictionary data = new MessagePackObjectDictionary();
        data.Add("currentStage", LocalPlayer.Instance.currentStage);
        // The ad flag goes out as 1 or 0 here, whereas RequestStartRun sends its flag as a
        // boolean.
        data.Add("adsWatched", GameAppStateManager.Instance.m_data.UserWatchedPrestigeAd ? 1 : 0);

        ConnectionManager.Instance.Request("completedRun", data, delegate (MessagePackObjectDictionary response)
        {
            if (response.GetSuccess())
            {
                AnalyticsManager.Instance.CustomEvent("completedRun", null);
                GameAppStateManager.Instance.OnEndRun();
            }
        }, null);
    }
}

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using MsgPack;
using Playground.App;
using UnityEngine;

/// <summary>
/// The player's achievements. Their ranks come from the tuning asset "achievements" (a map by
/// achievement key of {name, description, reward_image, ranks: [{required, reward}]}), and the
/// player's standing from the player property "achievements" (a map by the same key of
/// {prog, rank}). A finished rank is claimed with the request "claimAchievement" {id: key}; the
/// server gives the reward and moves the rank on.
/// </summary>
public class AchievementsManager
{
    private const string k_tuningAsset = "achievements";
    private const string k_playerProperty = "achievements";
    private const string k_claimRequest = "claimAchievement";

    private static AchievementsManager s_instance;

    public static AchievementsManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new AchievementsManager();
                s_instance.OnTuningUpdated();
            }
            return s_instance;
        }
    }

    public delegate void AchievementAction(AchievementIds a_id);

    public event AchievementAction OnAchievementUpdated;
    public event AchievementAction OnRewardClaimed;

    public Dictionary<AchievementIds, Achievement> achievements = new Dictionary<AchievementIds, Achievement>();

    // The tuning key of each achievement, as the server names it.
    private Dictionary<AchievementIds, string> m_keys = new Dictionary<AchievementIds, string>();
    // Claims waiting for the server; their standing is not taken from the player meanwhile.
    private HashSet<AchievementIds> m_claiming = new HashSet<AchievementIds>();

    private AchievementsManager()
    {
        TuningManager.Instance.TuningUpdated += OnTuningUpdated;
        LocalPlayer.Instance.OnLocalPlayerUpdated += OnPlayerUpdated;
    }

    public bool HasUnclaimedRewards
    {
        get
        {
            foreach (Achievement achievement in achievements.Values)
            {
                if (achievement.claimable)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Sends the claim of the achievement's finished rank; false when it has none to claim or a
    /// claim is already on its way.
    /// </summary>
    public bool ClaimAchievementReward(AchievementIds a_id)
    {
        Achievement achievement;
        if (!achievements.TryGetValue(a_id, out achievement) || !achievement.claimable || m_claiming.Contains(a_id))
        {
            return false;
        }

        m_claiming.Add(a_id);

        MessagePackObjectDictionary request = new MessagePackObjectDictionary();
        request.Add("id", m_keys[a_id]);
        ConnectionManager.Instance.Request(k_claimRequest, request, (response) =>
        {
            m_claiming.Remove(a_id);
            if (response.GetSuccess())
            {
                SoundManager.Instance.PlaySfxUI(SfxUIEvent.Achievement_Claim);

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("id", m_keys[a_id]);
                data.Add("rank", achievement.currentRank);
                AnalyticsManager.Instance.CustomEvent(Constants.Analytics.E_ACHIEVEMENT_CLAIMED, data);

                // Raised before the rank moves on, so the row shows the reward just claimed.
                if (OnRewardClaimed != null)
                {
                    OnRewardClaimed(a_id);
                }
                achievement.currentRank++;
            }
            else
            {
                Debug.LogWarning("claimAchievement " + m_keys[a_id] + " refused: " + response.GetResponse());
            }
            Changed(a_id);
        }, (error) =>
        {
            m_claiming.Remove(a_id);
            Changed(a_id);
        });

        return true;
    }

    private void OnTuningUpdated()
    {
        byte[] raw = Assets.LoadBytesRaw(TuningManager.k_package, k_tuningAsset, false);
        if (raw == null)
        {
            return;
        }

        MessagePackObjectDictionary tuning = (MessagePackObjectDictionary)Manager.Driver.Deserialize(raw);
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> pair in tuning)
        {
            string key = pair.Key.AsString();
            AchievementIds id;
            if (!Enum.TryParse(key, true, out id) || id == AchievementIds.Unknown)
            {
                Debug.LogWarning("Unknown achievement " + key);
                continue;
            }

            // Existing entries are updated in place, so rows holding them see the new ranks.
            Achievement achievement;
            if (achievements.TryGetValue(id, out achievement))
            {
                achievement.UpdateTuning(id, pair.Value.AsDictionary());
            }
            else
            {
                achievements.Add(id, new Achievement(id, pair.Value.AsDictionary()));
            }
            m_keys[id] = key;
        }

        OnPlayerUpdated();
    }

    private void OnPlayerUpdated()
    {
        Playground.App.LocalPlayer player = Manager.LocalPlayer;
        HybridDictionary standing = player != null ? player.Property(k_playerProperty) as HybridDictionary : null;

        foreach (Achievement achievement in achievements.Values)
        {
            if (m_claiming.Contains(achievement.id))
            {
                continue;
            }

            HybridDictionary entry = standing != null ? standing[m_keys[achievement.id]] as HybridDictionary : null;
            long progress = entry != null ? Convert.ToInt64(entry["prog"]) : 0;
            int rank = entry != null ? Convert.ToInt32(entry["rank"]) : 0;
            if (progress != achievement.progress || rank != achievement.currentRank)
            {
                achievement.progress = progress;
                achievement.currentRank = rank;
                Changed(achievement.id);
            }
        }
    }

    /// <summary>
    /// Tells the open screen and the badge.
    /// </summary>
    private void Changed(AchievementIds a_id)
    {
        if (OnAchievementUpdated != null)
        {
            OnAchievementUpdated(a_id);
        }
        if (GameAppStateManager.Instance != null)
        {
            GameAppStateManager.Instance.m_gameEvent.AchievementChanged(HasUnclaimedRewards);
        }
    }
}

/*
 * Gathers the scene's team slots, keeps the shown team damage figure current, and starts a run
 * once a leader is chosen. Awake orders the slots and counts unlocked survivors. Each slot change
 * or local player update recomputes damage and hides the slot arrows once the team holds as many
 * survivors as are unlocked. Starting a run fades the scene, then sends the slot ids and the
 * stored ad flag to the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MsgPack;
using UnityEngine;
using UnityEngine.UI;

public class TeamBuilder : MonoBehaviour
{
    public static TeamBuilder Instance
    {
        get
        {
            // Looks up the scene instance on first access; it stays null if no TeamBuilder exists.
            if (_instance == null) _instance = FindObjectOfType<TeamBuilder>();
            return _instance;
        }
    }

    private static TeamBuilder _instance;
    private TeamSlot[] m_teamSlots;
    public Text m_teamTitle;
    public Text m_damageTextLabel;

    private int m_survivorCount;

    private bool adWatched;

    private void Awake()
    {
        var teamSlots = new List<TeamSlot>();
        teamSlots.AddRange(FindObjectsOfType<TeamSlot>());

        // Sorting by parent name fixes the slot order, so index 0 is the leader slot that
        // CheckIfLeaderAssigned and BuildTeamAndStartTeam test.
        m_teamSlots = teamSlots.OrderBy(x => x.transform.parent.name).ToArray();

        m_damageTextLabel.text = "0";

        foreach (TeamSlot teamSlot in m_teamSlots)
        {
            teamSlot.OnIconChanged += OnTeamModified;
        }

        foreach (KeyValuePair<string, SurvivorInfo> survivor in LocalPlayer.Instance.survivors)
        {
            if (survivor.Value.unlocked)
            {
                // This count is only built here, so survivors unlocked later do not raise it.
                m_survivorCount++;
            }
        }

        LocalPlayer.Instance.OnLocalPlayerUpdated += OnLocalPlayerUpdated;
    }

    private void OnDestroy()
    {
        LocalPlayer.Instance.OnLocalPlayerUpdated -= OnLocalPlayerUpdated;
    }

    ~TeamBuilder()
    {
        if (m_teamSlots == null)
        {
            return;
        }

        foreach (TeamSlot teamSlot in m_teamSlots)
        {
            teamSlot.OnIconChanged -= OnTeamModified;
        }
    }

    public bool CheckIfLeaderAssigned()
    {
        if (m_teamSlots[0].CurrentIcon != null)
        {
            return true;
        }

        OpenFrontEndScreen.Instance.OpenErrorScreen("ERROR", "PLEASE CHOOSE A LEADER FOR THE TEAM!");
        return false;
    }

    public void BuildTeamAndStartTeam(bool adWatched = false)
    {
        // Kept in a field because StartRunCallback runs only after the fade ends and takes no
        // arguments.
        this.adWatched = adWatched;

        if (m_teamSlots[0].CurrentIcon != null)
        {
            OpenFrontEndScreen.Instance.sceneFader.FadeIn(1f, StartRunCallback, true);
        }
        else
        {
            OpenFrontEndScreen.Instance.OpenErrorScreen("ERROR", "PLEASE CHOOSE A LEADER FOR THE TEAM!");
        }
    }

    public void OnTeamModified()
    {
        List<string> teamSurvivorIds = m_teamSlots.Where(x => x.CurrentIcon != null).Select(x => x.CurrentIcon.SurvivorID).ToList();

        // The DPS is cast to int, so a value of 123.9 shows as "123".
        m_damageTextLabel.text = ((int)TeamPower.CalculateTeamDPS(teamSurvivorIds)).ToString();

        // Arrows are hidden only once filled slots reach the unlocked count, and nothing here
        // turns them back on.
        if (GetCurrentCount() < m_survivorCount) return;

        foreach (TeamSlot teamSlot in m_teamSlots)
        {
            teamSlot.m_arrow.SetActive(false);
        }
    }

    private void StartRunCallback()
    {
        ServerRequestUtils.RequestStartRun(GetTeam(), adWatched);
    }

    private void OnLocalPlayerUpdated()
    {
        OnTeamModified();
    }

    public int GetCurrentCount()
    {
        int count = 0;

        for (int i = 0; i < m_teamSlots.Length; i++)
        {
            if (m_teamSlots[i].CurrentIcon != null && !String.IsNullOrEmpty(m_teamSlots[i].CurrentIcon.SurvivorID))
            {
                count++;
            }
        }

        return count;
    }

    public List<MessagePackObject> GetTeam()
    {
        var team = new List<MessagePackObject>(m_teamSlots.Length);

        for (int i = 0; i < m_teamSlots.Length; i++)
        {
            // Empty slots send an empty id, so the list has one entry per slot, in slot order.
            string id = m_teamSlots[i].CurrentIcon != null ? m_teamSlots[i].CurrentIcon.SurvivorID : string.Empty;
            team.Add(new MessagePackObject(id));
        }

        return team;
    }
}

using System.Collections.Generic;
using MsgPack;
using Playground.App;
using UnityEngine;

/// <summary>
/// The server's announcements, from the tuning asset "announcements" (a map by id of announcement
/// entries, see AnnouncementTuning), and which of them the player has seen: the newest timestamp
/// seen is kept in PlayerPrefs "announcement_seen". Opening the announcements screen marks all as
/// seen.
/// </summary>
public class AnnouncementManager
{
    private const string k_tuningAsset = "announcements";
    private const string k_seenKey = "announcement_seen";

    private List<AnnouncementTuning> m_announcements = new List<AnnouncementTuning>();

    public AnnouncementManager()
    {
        TuningManager.Instance.TuningUpdated += Load;
        Load();
    }

    /// <summary>
    /// True while an announcement newer than the last seen one exists and the screen is closed.
    /// </summary>
    public bool IsThereANewAnnouncement()
    {
        long newest = -1;
        foreach (AnnouncementTuning announcement in m_announcements)
        {
            newest = announcement.timestamp > newest ? announcement.timestamp : newest;
        }

        long seen;
        long.TryParse(PlayerPrefs.GetString(k_seenKey, "-1"), out seen);

        if (newest > seen && OpenFrontEndScreen.Instance != null && OpenFrontEndScreen.Instance.IsScreenOpen("Screen_Announcements"))
        {
            PlayerPrefs.SetString(k_seenKey, newest.ToString());
            PlayerPrefs.Save();
            seen = newest;
        }

        return newest > seen;
    }

    private void Load()
    {
        byte[] raw = Assets.LoadBytesRaw(TuningManager.k_package, k_tuningAsset, false);
        if (raw == null)
        {
            return;
        }

        m_announcements.Clear();
        MessagePackObjectDictionary announcements = (MessagePackObjectDictionary)Manager.Driver.Deserialize(raw);
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> pair in announcements)
        {
            m_announcements.Add(new AnnouncementTuning(pair.Value.AsDictionary()));
        }
    }
}

/*
 * Handles local notification state behind a singleton that is looked up in the scene.
 * HasRequestedPermission stores a flag in PlayerPrefs as 0 or 1 and saves it at once. Each
 * Schedule method reads a message list from player tuning, picks one message at random and cancels
 * any pending notification with the matching id. Both return early when player tuning is not
 * loaded.
 */
using UnityEngine;
using System.Collections.Generic;


public class NotificationManager : MonoBehaviour 
{
    private const string k_localNotificationKey = "local_notification";

    private static NotificationManager _instance;
    /// <summary>
    /// On first access, finds a NotificationManager in the scene and caches it; the result is null
    /// when none exists.
    /// </summary>
    public static NotificationManager Instance 
    {
        get 
        {
            if ( _instance == null ) 
            {
                _instance = FindObjectOfType<NotificationManager>();
            }
            return _instance;
        }
    }

    private string lastPlayedId = "last_played";
    private string crateAvailableId = "crate_available";

    public bool HasRequestedPermission
    {
        get
        {
            // A missing key reads as 0, meaning not yet requested; any non-zero value means
            // requested.
            int hasRequestedPermission = PlayerPrefs.GetInt( k_localNotificationKey, 0 );
            return !(hasRequestedPermission == 0);
        }

        set 
        {
            PlayerPrefs.SetInt( k_localNotificationKey, value ? 1 : 0 );
            PlayerPrefs.Save();
        }
    }

    public void RequestPermission() 
    {
		Upsight.registerForPushNotifications(  );
    }

    public void ScheduleLastPlayedMessage() 
    {
        if (TuningManager.Instance.playerTuning == null) {
            return;
        }

        int hoursToWait = TuningManager.Instance.playerTuning.notifications.hoursSincePlayedMins;
        List<Notifications.Message> hoursSincePlayedMessages = TuningManager.Instance.playerTuning.notifications.hoursSincePlayedMsgs;
        // Integer Random.Range excludes the upper bound, so the index runs from 0 to Count-1; the
        // list must hold at least one message.
        Notifications.Message message = hoursSincePlayedMessages[Random.Range(0, hoursSincePlayedMessages.Count)];

        CancelNotifications( lastPlayedId );
    }

    public void ScheduleFreeCrateMessage( int secs ) 
    {
        if (TuningManager.Instance.playerTuning == null) {
            return;
        }

        List<Notifications.Message> freeCrateMessages = TuningManager.Instance.playerTuning.notifications.freeCrateMsgs;
        Notifications.Message message = freeCrateMessages[Random.Range(0, freeCrateMessages.Count)];

        CancelNotifications( crateAvailableId );
    }

    void CancelNotifications(string id) 
    {
    }

    public void ClearBadgeNumber() 
    {
    }
}

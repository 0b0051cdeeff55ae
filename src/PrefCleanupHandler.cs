/*
 * Moves locally stored AI-mode and volume settings from PlayerPrefs to the server, deleting each
 * local key once the server reports success. StartCleanup runs both steps. Each step calls
 * CleanUpComplete right away when there is nothing to move, or from its request callback after
 * success. When both steps have reported, the registered callbacks fire and the component destroys
 * itself. A failed request never reports completion, so the callbacks are not called and the
 * component remains.
 */
using MsgPack;
using UnityEngine;

public class PrefCleanupHandler : MonoBehaviour
{
    public delegate void CleanUpCompleteDel();

    /// <summary>
    /// Must equal the number of steps StartCleanup runs, since each step reports completion once.
    /// </summary>
    private const int MAX_CLEANUP_METHODS = 2;
    private int m_methodsCleaned = 0;

    public CleanUpCompleteDel m_cleanupCompleteEvent;

    //For other classes
    public void RegisterForCallback(CleanUpCompleteDel _event)
    {
        // Register before calling StartCleanup: when neither setting is stored, both steps
        // complete inside StartCleanup and the event fires at once.
        m_cleanupCompleteEvent += _event;
    }
    public void StartCleanup()
    {
        SearchAndCleanAutoPlay();
        SearchAndCleanupVolumeControls();
    }

    //Clean up functions
    void SearchAndCleanAutoPlay()
    {
        if (PlayerPrefs.HasKey("ai_mode"))
        {

            AIMode aiMode = (AIMode)PlayerPrefs.GetInt("ai_mode");

            MessagePackObjectDictionary autoPlayToggle = new MessagePackObjectDictionary();
            autoPlayToggle.Add((MessagePackObject)"gp_aiMode", (MessagePackObject)aiMode.ToString() );
            ConnectionManager.Instance.Request("toggleAIMode", autoPlayToggle, (MessagePackObjectDictionary Response) =>
            {
                if (Response.GetSuccess())
                {
                    PlayerPrefs.DeleteKey("ai_mode");
                    CleanUpComplete();
                }
            }, null);
        }
        else
        {
            CleanUpComplete();
        }
    }
    void SearchAndCleanupVolumeControls()
    {
        if (PlayerPrefs.HasKey("sfx_volume") || PlayerPrefs.HasKey("music_volume"))
        {
            // If only one of the two keys exists, the missing one reads as 0 and is sent as the
            // name of VolumeLevel 0.
            string sfxVolume = ((SoundManager.VolumeLevel)PlayerPrefs.GetInt("sfx_volume")).ToString();
            string musicVolume = ((SoundManager.VolumeLevel)PlayerPrefs.GetInt("music_volume")).ToString();

            MessagePackObjectDictionary volumeConfig = new MessagePackObjectDictionary();
            volumeConfig.Add((MessagePackObject)"cfg_sfx_volume", (MessagePackObject)sfxVolume);
            volumeConfig.Add((MessagePackObject)"cfg_bgm_volume", (MessagePackObject)musicVolume);
            ConnectionManager.Instance.Request("set_config", volumeConfig, (MessagePackObjectDictionary Response) =>
            {
                if (Response.GetSuccess())
                {
                    PlayerPrefs.DeleteKey("sfx_volume");
                    PlayerPrefs.DeleteKey("music_volume");
                    CleanUpComplete();
                }
                else
                {
                    Debug.LogError("Can't update values on server");
                }
            }, null);
        }
        else
        {
            CleanUpComplete();
        }
    }


    void CleanUpComplete()
    {
        m_methodsCleaned++;
        if (m_methodsCleaned >= MAX_CLEANUP_METHODS)
        {
            if (m_cleanupCompleteEvent != null)
            {
                m_cleanupCompleteEvent();
            }
            // Destroy removes only this component, not its GameObject.
            Destroy(this);
        }
    }

    void OnDestroy()
    {
        // Drops every subscriber so the delegate holds no references once the component is gone.
        m_cleanupCompleteEvent = null;
    }
}

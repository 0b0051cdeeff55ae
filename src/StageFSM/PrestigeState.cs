using UnityEngine;
using System.Collections.Generic;
using MsgPack;

namespace StageFSM
{
  /**
   * @brief Responsible for governing the prestige state of the stage.
   */
  public class PrestigeState : FSMState
  {
    private StageData m_data;
    private bool m_requestSent = false;
    private Camera[] m_disabledCameras;
    public bool m_shouldPrestige = false;

    /**
     * @brief Constructor dealing with stage data
     */
    public PrestigeState( StageData a_data )
    {
      stateID = StageStateID.K_PRESTIGE_SCREEN;
      m_data = a_data;
    }

    /**
     * @brief Part of state lifecycle. Function called when the stage state is set on.
     */
    public override void DoOnEnterState()
    {
      // m_shouldPrestige is not reset on entry. Only the failure callback clears it.
      m_requestSent = false;
    }

    /**
     * @brief Part of state lifecycle. Function called during normal game ticks.
     * The bulk of logic should go here.
     * @param a_gameObject The game object executing this
     */
    public override void DoUpdateState( GameObject a_gameObject )
    {
      // Checked first, so a cancel wins over a pending prestige.
      if( !m_data.IsPrestigeScreen )// user wants to cancel
      {
        a_gameObject.GetComponent<StageManager>().SetTransition( StageTransition.K_CANCEL ); // go back to home screen
      } // end user wants to cancel
      else if( m_shouldPrestige && !m_requestSent ) // do prestige
      {
        // FindObjectsOfType returns only active cameras.
        Camera[] cameras = GameObject.FindObjectsOfType<Camera>();
        m_disabledCameras = cameras;

        foreach( var camera in cameras )
        {
          camera.enabled = false;
        }

        // Set before the request so later updates do not send it again while the reply is pending.
        m_requestSent = true;
        ConnectionManager.Instance.Request(
            "completedRun",
            GetRequestData(),
            RunCompleteServerSuccess,
            RunCompleteServerFailure );
      } // end do prestige
    } // end DoUpdateState

    /** 
     * @brief Used to retrieve the data for the server call.
     */
    private MessagePackObjectDictionary GetRequestData()
    {
      MessagePackObjectDictionary request = new MessagePackObjectDictionary();
      request.Add( "currentStage", LocalPlayer.Instance.currentStage );
      // Sent as 1 or 0.
      request.Add( "adsWatched", GameAppStateManager.Instance.m_data.UserWatchedPrestigeAd ? 1 : 0 );
      return request;
    }

    /**
     * @brief Success callback that lets us continue to prestige and do extra things.
     */
    private void RunCompleteServerSuccess( MessagePackObjectDictionary response )
    {
      // Analytics reads currentStage and the ad choice here, before OnEndRun.
      TrackPrestigeAnalytics();
      SoundManager.Instance.TransitionToMenu();
      StageManager.Instance.m_data.IsOnRun = false;
      TutorialManager.Instance.PrestigeCompleted();
      StageManager.Instance.m_data.ClearCachedStageData();
      
      GameAppStateManager.Instance.OnEndRun();
    } // End RunCompleteSuccess()

    private void RunCompleteServerFailure( Playground.Error error )
    {
      // Clears both flags, so a retry needs another StartPrestige call.
      if( m_disabledCameras != null )
      {
        foreach( var camera in m_disabledCameras )
        {
          if( camera != null )
          {
            camera.enabled = true;
          }
        }
        m_disabledCameras = null;
      }
      m_requestSent = false;
      m_shouldPrestige = false;
    }

    /**
     * @brief Used to track analytics for prestige.
     */
    private void TrackPrestigeAnalytics()
    {
      Dictionary<string, object> prestigeData = new Dictionary<string, object>();
      prestigeData.Add( "stage", LocalPlayer.Instance.currentStage );
      prestigeData.Add( "ad_watch_choice", GameAppStateManager.Instance.m_data.UserWatchedPrestigeAd );
      AnalyticsManager.Instance.CustomEvent( "completedRun", prestigeData );
    } // End TrackPrestigeAnalytics()

  } // end PrestigeState

} // end StageFSM

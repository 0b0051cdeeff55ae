using UnityEngine;
using System.Collections.Generic;
using MsgPack;

namespace StageFSM
{
  /**
   * @brief Responsible for awarding the crates to a player at the end of a stage.
   */
  public class AwardCratesState : FSMState
  {
    private StageData m_data;
    private List< string > m_pendingRequests;
    private List< MessagePackObject > m_awards;
    private CrateScreen m_crateScreen;
    private SurvivorStatManager m_book;

    private LoadMessagePopup m_popup;

    private bool didResetSurvivors = false;

    /**
     * @brief Constructor requiring stage data.
     */
    public AwardCratesState( StageData a_data )
    {
      stateID = StageStateID.K_AWARDING_CRATES;
      m_data = a_data;
    }

    /**
     * @brief Part of state lifecycle. Function called when the state is set on.
     */
    public override void DoOnEnterState()
    {
      // The lists are rebuilt and the reset flag cleared on every entry, so nothing carries over
      // from an earlier award.
      m_pendingRequests = new List<string>();
      m_awards = new List<MessagePackObject>();
      didResetSurvivors = false;

      // Moves the found crates into a local queue and clears the shared list, so each crate is
      // awarded only once even if this state is entered again.
      foreach( var crate in m_data.m_cratesFound )
      {
        m_awards.Add( crate );
      }
      m_data.m_cratesFound.Clear();

      GameAppStateManager.Instance.m_gameEvent.CrateAwarded();

      GameObject ui = GameObject.Find( "UI" );
      if( ui )
      {
        // Optional. If it is not found here, the survivor loader is never switched on below.
        Transform modal = ui.transform.Find( "loading_survivors" );
        if( modal )
        {
          m_popup = modal.GetComponent<LoadMessagePopup>();
        }
      }
    }

    /**
     * @brief Part of state lifecycle. Function called during normal game ticks.
     * The bulk of logic should go here.
     * @param a_gameObject The game object executing this
     */
    public override void DoUpdateState( GameObject a_gameObject )
    {
      // Runs once per entry, and only after the background scene has become inactive.
      if( !BackgroundSceneManager.Instance.IsActive && !didResetSurvivors )
      {
        SurvivorGroupManager.Instance.ResetAllSurvivors();
        didResetSurvivors = true;
      }

      // The state leaves only when the queue is empty and the crate screen has been found and is
      // closed.
      if( m_awards.Count <= 0 && m_pendingRequests.Count <= 0 && ( m_crateScreen && !m_crateScreen.IsOpen ) )
      {
        if( m_book == null )
        {
          m_book = UnityEngine.Object.FindObjectOfType< SurvivorStatManager >();
        }

        // Waits while the survivor stat book is open.
        if( m_book && m_book.gameObject.activeInHierarchy )
        {
          Debug.Log( "AwardCratesState: book is open" );
          return;
        }

        // Goes to upgrades only after every survivor has loaded. Until then the loader popup is
        // shown.
        if( SurvivorGroupManager.Instance.SurvivorStillToLoad == 0 )
        {
          Debug.Log( "Setting transition to upgrade" );
          a_gameObject.GetComponent<StageManager>().SetTransition( StageTransition.K_UPGRADE );
        }
        else if( m_popup != null && !m_popup.gameObject.activeSelf )
        {
          // Turn on the survivor loader if it isn't complete
          m_popup.gameObject.SetActive( true );
        }
      }
      else if( m_crateScreen == null )
      {
        // Found lazily. No crate is shown until the screen exists.
        m_crateScreen = UnityEngine.Object.FindObjectOfType<CrateScreen>();
      }
      else if( m_awards.Count > 0 && !m_crateScreen.IsOpen )
      {
        MessagePackObject crateEvent = m_awards[ 0 ];

        GameAppStateManager.Instance.m_crate.LoadData( crateEvent, "metal" );
        m_crateScreen.InitCrateWithItems( false, 0 );
        // Takes the next queued crate once the screen has closed the one before.
        m_awards.RemoveAt( 0 );
      }


    }

  }

}

/*
 * Builds the stage state machine once in Awake, then each frame runs the current state's update
 * unless gameplay is paused. While the component is enabled, StageData events are routed to the
 * StageView on the same GameObject. Other code drives the machine through SetTransition and
 * through flags that StartNextStage and StartPrestige set on the two states held directly. Awake
 * runs before OnEnable, so the machine and its states exist before listeners bind or Update runs.
 */
using UnityEngine;

using StageFSM;
using MsgPack;

using ManagedProperties;

/**
 * @brief Class managing the front
 */
public class StageManager : MonoBehaviour
{
  private static StageManager _instance = null;
  public static StageManager Instance
  {
    get
    {
      if( _instance == null )
      {
        // After the cached instance is destroyed, Unity's overloaded null check treats it as null,
        // so the next access searches the scene again.
        _instance = FindObjectOfType<StageManager>();
      }
      return _instance;
    }
  }

  private FSMSystem m_fsm;
  /// <summary>
  /// Held as fields, unlike the other states, so outside callers can set flags on them directly.
  /// </summary>
  private PreStageState m_preStageScreenState;
  private PrestigeState m_prestigeState;

  /**
   * @brief Holds non-view specific stage data
   */
  public StageData m_data = new StageData();

  /** 
   * @brief Function to set transition on
   * @param a_trans The transition 
   **/
  public void SetTransition( Transition a_trans )
  {
    // The transition must be one registered for the current state in InitFSM.
    m_fsm.DoTransition( a_trans );
  }

  /** 
   * @brief Retrieves the ID of the current state.
   **/
  public StateID GetCurrentStateID()
  {
    return m_fsm.CurrentStateID;
  }

  /**
   * @brief Called at initialisation
   */
  void Awake()
  {
    InitFSM();
  }

  void OnEnable()
  {
    // Subscribing here and unsubscribing in OnDisable keeps the pairs balanced, so disabling and
    // re-enabling never adds a handler twice.
    InitViewListeners();
  }

  void OnDisable()
  {
    DisableViewListeners();
  }

  /**  
   * @brief Called on destruction
   */
  void OnDestroy()
  {
    m_preStageScreenState = null;
    m_fsm = null;
    m_data = null;
    // Clears the shared int and float property caches when the stage manager goes away.
    PropertiesManager<int>.Instance.Clear();
    PropertiesManager<float>.Instance.Clear();
  } // End of OnDestroy()

  /**
   * @brief Initialises the event listeners for the States
   */
  void InitViewListeners()
  {
    StageView view = GetComponent<StageView>();
    m_data.OnRunBegin += view.OnRunBegin;
    m_data.OnRunFinish += view.OnRunFinish;
    m_data.OnEnterPreStage += view.OnEnterPreStage;
    m_data.OnExitPreStage += view.OnExitPreStage;
    m_data.OnShowUpgrades += view.OnShowUpgrades;
    m_data.OnEnterStage += view.OnEnterStage;
    m_data.OnExitStage += view.OnExitStage;
    m_data.OnPrestige += view.OnPrestige;
    m_data.OnPrestigeExit += view.OnPrestigeExit;
    m_data.OnStagePreReset += view.OnStagePreReset;
    m_data.OnStageReset += view.OnStageReset;
    m_data.OnStageResetFinish += view.OnStageResetFinish;
  }

  /**
   * @brief Removes the event listeners 
   */
  void DisableViewListeners()
  {
    StageView view = GetComponent<StageView>();
    m_data.OnRunBegin -= view.OnRunBegin;
    m_data.OnRunFinish -= view.OnRunFinish;
    m_data.OnEnterPreStage -= view.OnEnterPreStage;
    m_data.OnExitPreStage -= view.OnExitPreStage;
    m_data.OnShowUpgrades -= view.OnShowUpgrades;
    m_data.OnEnterStage -= view.OnEnterStage;
    m_data.OnExitStage -= view.OnExitStage;
    m_data.OnPrestige -= view.OnPrestige;
    m_data.OnPrestigeExit -= view.OnPrestigeExit;
    m_data.OnStagePreReset -= view.OnStagePreReset;
    m_data.OnStageReset -= view.OnStageReset;
    m_data.OnStageResetFinish -= view.OnStageResetFinish;
  }

  /**
   * @brief Retrieves the view object
   */
  public StageView GetStageView()
  {
    return GetComponent<StageView>();
  }

  public void StartNextStage()
  {
    // Only sets a flag and makes no transition here; the field is assigned in InitFSM.
    m_preStageScreenState.startGame = true;
  }

  /**
   * @brief Show Prestige screen
   */
  public void ShowPrestigeUI()
  {
    // PrestigeState sends K_CANCEL back to pre-stage on any update where this flag is false, so it
    // must stay true while that state is current.
    m_data.IsPrestigeScreen = true;

    MessengerManager.OnPrestigePressed();
    AndroidBackButton.Instance.Register_Cancel_Prestige();
  }

  /**
   * @brief Prestige screen has been opened ( animation complete )
   */
  public void PrestigeScreenOpened()
  {
    // In InitFSM only the pre-stage state registers K_PRESTIGE, so from any other state the
    // transition is skipped, while the ad is still prepared.
    if( m_fsm.CurrentState.GetNextState( StageFSM.StageTransition.K_PRESTIGE ) != StateID.none )
    {
      m_fsm.DoTransition( StageFSM.StageTransition.K_PRESTIGE );
    }
    // AdManager
    AdsManager.Instance.TryPrepareAd( "prestige_reset" );
  }

  /**
   * @brief Start prestige ( after prestige animation )
   */
  public void StartPrestige()
  {
    // On its next unpaused update, PrestigeState disables every camera and sends one completedRun
    // request; the failure callback re-enables the cameras and clears this flag, so the player
    // must start again.
    m_prestigeState.m_shouldPrestige = true;
  }

  /**
   * @brief Called every frame
   */
  void Update()
  {

    // While paused, no state updates run, so no state can request a transition on its own.
    if( !GameplayStateManager.Instance.Paused )
    {
      m_fsm.CurrentState.DoUpdateState(this.gameObject);
    }

  }

  /**
   * @brief Initialises the FSM
   */
  void InitFSM()
  {
    // Init State
    var initState = new StageFSM.InitState(m_data);
    initState.AddTransition( StageTransition.K_LOAD, StageStateID.K_LOAD_STAGE);
    initState.AddTransition( StageTransition.K_READY, StageStateID.K_PRE_STAGE );

    // PreStage State
    m_preStageScreenState = new PreStageState( gameObject, m_data );
    m_preStageScreenState.AddTransition( StageTransition.K_LOAD, StageStateID.K_LOAD_STAGE);
    m_preStageScreenState.AddTransition( StageTransition.K_PRESTIGE, StageStateID.K_PRESTIGE_SCREEN );

    // LoadingStageState
    var loadingStageState = new LoadingStageState(m_data);
    loadingStageState.AddTransition( StageTransition.K_BEGIN, StageStateID.K_STAGE_IN_PROGRESS);

    // StageInProgress
    var stageInProgState = new StageInProgressState(m_data);
    stageInProgState.AddTransition( StageTransition.K_WIN, StageStateID.K_COMPLETED);
    stageInProgState.AddTransition( StageTransition.K_LOSE, StageStateID.K_FAILED );
    stageInProgState.AddTransition( StageTransition.K_BEGIN, StageStateID.K_BOSS_IN_PROGRESS );

    // BossState
    var bossState = new BossState( m_data );
    bossState.AddTransition( StageTransition.K_WIN, StageStateID.K_COMPLETED );
    bossState.AddTransition( StageTransition.K_LOSE, StageStateID.K_FAILED );

    // StageFailed
    var stageFailedState = new StageFailedState(m_data);
    stageFailedState.AddTransition( StageTransition.K_RESET, StageStateID.K_RESTART_STAGE );

    // StageCompletedState
    var stageCompletedState = new StageCompletedState(m_data);
    stageCompletedState.AddTransition( StageTransition.K_UPGRADE, StageStateID.K_UPGRADE );
    // A completed stage goes either straight to upgrades or through the crate award state, which
    // itself ends in K_UPGRADE once every crate has been shown and all survivors are loaded.
    stageCompletedState.AddTransition( StageTransition.K_AWARD_CRATES, StageStateID.K_AWARDING_CRATES );

    // ResetState
    var resetState = new ResetState(m_data);
    resetState.AddTransition( StageTransition.K_UPGRADE, StageStateID.K_UPGRADE );

    // UpgradeState
    var upgradeState = new UpgradeState(m_data);
    upgradeState.AddTransition( StageTransition.K_READY, StageStateID.K_PRE_STAGE);

    // Award Crates State
    var awardCratesState = new AwardCratesState( m_data );
    awardCratesState.AddTransition( StageTransition.K_UPGRADE, StageStateID.K_UPGRADE );

    /// Prestige State
    m_prestigeState = new PrestigeState( m_data );
    // Prestige registers only a cancel transition; on a successful completedRun response the run
    // is ended through GameAppStateManager.OnEndRun instead.
    m_prestigeState.AddTransition( StageTransition.K_CANCEL, StageStateID.K_PRE_STAGE );

    // Init FSM
    m_fsm = new FSMSystem();
    m_fsm.AddState(initState);
    m_fsm.AddState(m_preStageScreenState);
    m_fsm.AddState(loadingStageState);
    m_fsm.AddState(stageInProgState);
    m_fsm.AddState(bossState);
    m_fsm.AddState(stageFailedState);
    m_fsm.AddState(stageCompletedState);
    m_fsm.AddState(resetState);
    m_fsm.AddState(upgradeState);
    m_fsm.AddState(awardCratesState);
    m_fsm.AddState( m_prestigeState );
  } // End of InitFSM()
} // End of class StageManager

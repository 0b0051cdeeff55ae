/*
 * Switches the leader survivor between player control and AI control by swapping a LeaderControl
 * component for a SurvivorControl component on the same object. ToggleAI only records the wanted
 * state in m_nextState, and Update applies it later. It does so once the game is unpaused, the
 * active control is not reloading and the stage is not completed. PlayerToAI and AIToPlayer each
 * add the new component, initialise it from the old one, move the upgrade HUD over and destroy the
 * old one. Listeners hear about changes through OnAutoPlayStatusChanged.
 */
using MsgPack;
using UnityEngine;
using UnityEngine.UI;

public class AIController : MonoBehaviour
{
    public LeaderControl m_leaderControl;
    public SurvivorControl m_survivorControl;
    public LeaderView m_leaderView;

    public LeaderControlState m_currentState;
    /// <summary>
    /// m_currentState is the mode actually applied and m_nextState is the requested one; Update
    /// keeps retrying until the two match.
    /// </summary>
    public LeaderControlState m_nextState;

    /// <summary>
    /// Reports the requested state, so it can read true before Update has swapped in
    /// SurvivorControl.
    /// </summary>
    public bool IsAIActive { get { return m_nextState == LeaderControlState.AI; } }

    public event AutoPlayStatusChanged OnAutoPlayStatusChanged;
    public delegate void AutoPlayStatusChanged( bool a_isAIActive );

    private AIUpgrade m_aiUpgrade;
    private AIContinueRun m_aiContinueRun;
    private SurvivorUpgradeHUD m_survivorUpgradeHUD;

    //---------------------------------------------------------------------

	void Awake()
	{
        m_leaderView = SurvivorGroupManager.Instance.Leader.GetComponent< LeaderView >();

        m_leaderControl = SurvivorGroupManager.Instance.Leader.GetComponent<LeaderControl>();

        m_aiUpgrade = GetComponent<AIUpgrade>();

        m_aiContinueRun = GetComponent<AIContinueRun>();

        m_survivorUpgradeHUD = SurvivorUpgradeHUD.Instance;

        m_currentState = LeaderControlState.Player;
	}
	
    //---------------------------------------------------------------------

	void Update()
	{
        // A pending switch waits while paused, and the auto tooltips pause the game, so the switch
        // lands after they close.
        if ( GameplayStateManager.Instance.Paused )
        {
            return;
        }

        if( m_nextState != m_currentState )
        {
            // Either control that exists and is not reloading allows the switch; a reload or a
            // completed stage defers it to a later frame.
            bool canSwitchAIMode = ( ( m_leaderControl != null && !m_leaderControl.m_data.IsReloading ||
                        m_survivorControl != null && !m_survivorControl.m_data.IsReloading ) &&
                        StageManager.Instance.GetCurrentStateID() != StageFSM.StageStateID.K_COMPLETED );

            if( canSwitchAIMode )
            {
                Debug.Log( "switching auto mode" );

                switch ( m_currentState )
                {
                    case LeaderControlState.Player:

                        // Without a gun no switch happens and m_currentState stays Player, so the
                        // switch is retried next frame.
                        if( m_leaderControl.m_data.m_gun != null )
                        {
                            PlayerToAI();
                            m_currentState = LeaderControlState.AI;
                        }

                        break;

                    case LeaderControlState.AI:

                        AIToPlayer();
                        m_currentState = LeaderControlState.Player;

                        break;

                    default:

                        break;
                }

                // Raised with the requested state after each switch attempt.
                if ( OnAutoPlayStatusChanged != null )
                {
                    OnAutoPlayStatusChanged( IsAIActive );
                }

            }
        }
    }

    //---------------------------------------------------------------------

    public void ToggleAI()
    {
        // Only flips the request, and the component swap happens in Update; toggling twice before
        // Update runs cancels out.
        switch ( m_nextState )
        {
            case LeaderControlState.Player:

                m_nextState = LeaderControlState.AI;

                break;

            case LeaderControlState.AI:


                m_nextState = LeaderControlState.Player;

                break;

            default:

                break;
        }

        if ( OnAutoPlayStatusChanged != null )
        {
            OnAutoPlayStatusChanged( IsAIActive );
        }
    }

    //---------------------------------------------------------------------

    void PlayerToAI()
    {
        // AIContinueRun.OnEnterPreStage skips its continue while AI is off, so entering AI during
        // the pre-stage with auto play plus on buys upgrades at once and queues the continue here.
        if( StageManager.Instance.m_data.IsPreStage && AIManager.Instance.AutoPlayPlusActive )
        {
            if ( m_aiUpgrade )
            {
                m_aiUpgrade.StartSurvivorUpgrade();
            }

            if( m_aiContinueRun )
            {
                // Started by name on AIContinueRun so it runs there; DelayContinue raises the 0.5
                // second delay to m_minWaitTime, 5 seconds by default.
                m_aiContinueRun.StartCoroutine("DelayContinue", 0.5f );
            }
        }

        m_survivorControl = SurvivorGroupManager.Instance.Leader.AddComponent<SurvivorControl>();
        m_survivorControl.Init( m_leaderControl );

        if( m_survivorUpgradeHUD.gameObject.activeInHierarchy )
        {
            m_survivorUpgradeHUD.EnableHUDForActiveSurivor( m_survivorControl, m_leaderControl.m_data.Slot );
        }

        // DestroyImmediate removes the component this frame, so the old control does not run
        // alongside the new one.
        m_leaderControl.enabled = false;
        DestroyImmediate(m_leaderControl);
    }

    //---------------------------------------------------------------------
    //AI -> Player

    void AIToPlayer()
    {
        //add leader back
        m_leaderControl = SurvivorGroupManager.Instance.Leader.AddComponent<LeaderControl>();
        // Init reads the survivor control, so it must run before that component is destroyed
        // below.
        m_leaderControl.Init( m_survivorControl );

        if ( m_survivorUpgradeHUD.gameObject.activeInHierarchy )
        {
            m_survivorUpgradeHUD.EnableHUDForActiveSurivor( m_leaderControl, m_survivorControl.m_data.Slot );
        }

        //remove survivor
        m_survivorControl.enabled = false;
        DestroyImmediate( m_survivorControl );
    }


}

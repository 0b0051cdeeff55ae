/*
 * Base controller for a survivor, holding its state machine and the data shared with its view.
 * Init creates or borrows the data, builds the machine and subscribes the SurvivorView handlers.
 * After that, every unpaused frame runs the current state's DoUpdateState, and states move the
 * machine through SetTransition. The base machine goes from idling to aiming to shooting and back
 * to aiming. Reset refills the ammo and returns to the init state, and OnDestroy unsubscribes the
 * view and drops the references.
 */
using UnityEngine;
using SurvivorFSM;

public class SurvivorControl : MonoBehaviour
{
	#region Private_Variables

	protected FSMSystem m_fsm;
	/// <summary>
	/// Public so that another control's Init can take this data over.
	/// </summary>
	public SurvivorData m_data;

	#endregion

	#region Initializaition

	protected InitState m_initState = null;

	/// <summary>
	/// Sets the transition.
	/// </summary>
	/// <param name="a_trans">A trans.</param>
	public void SetTransition( Transition a_trans )
	{
		// Each state calls this through GetComponent<SurvivorControl>(), which also finds a
		// LeaderControl.
		m_fsm.DoTransition(a_trans);
	}

	public virtual void Init( int a_slot )
	{
		// The order matters: data first, then the states built with it, then m_data.Init and the
		// view subscriptions.
		m_data = new SurvivorData( a_slot );
		
		m_data.m_shootingPosition = transform.position;

		InitFSM();
		m_data.Init(gameObject);
		InitViewListeners();
	}
	
	/// <summary>
	/// Shares the leader's data object, so both controls read and change the same state and events,
	/// and m_data.Init is not run again.
	/// </summary>
	public void Init( LeaderControl a_control )
	{
		m_data = a_control.m_data;

		m_data.m_shootingPosition = transform.position;

		InitFSM();
		
		InitViewListeners();
	}
	
	private void OnDestroy()
	{
		// Unsubscribes through the virtual method, so a subclass removes its own extra handlers.
		DisableViewListeners();
		
		m_fsm = null;
		m_data = null;
	}
	
	protected virtual void InitViewListeners()
	{
		SurvivorView view = GetComponent<SurvivorView>();
		m_data.OnReload += view.OnReload;
		m_data.m_gun.m_ammo.OnAmmoModified += view.OnAmmoChange;
		m_data.m_gun.OnShoot += view.OnShoot;
		m_data.OnFallBack += view.OnFallBack;
		m_data.OnAdvance += view.OnAdvance;
		m_data.OnIdle += view.OnIdle;
	}
	
	protected virtual void DisableViewListeners()
	{
		SurvivorView view = GetComponent<SurvivorView>();
		m_data.OnReload -= view.OnReload;
		m_data.m_gun.m_ammo.OnAmmoModified -= view.OnAmmoChange;
		m_data.m_gun.OnShoot -= view.OnShoot;
		m_data.OnFallBack -= view.OnFallBack;
		m_data.OnAdvance -= view.OnAdvance;
		m_data.OnIdle -= view.OnIdle;
	}

	public virtual void Update()
	{
		if( GameplayStateManager.Instance.Paused == false )
		{
			// While paused the state machine is frozen, because no state updates or transitions
			// run.
			m_fsm.CurrentState.DoUpdateState( gameObject );
		}
	}
	#endregion

	#region Survivor_FSM_Solution_Setup

	/// <summary>
	/// Refills ammo, sets the current state to m_initState and runs its enter step directly.
	/// </summary>
	public virtual void Reset( )
	{
		m_data.m_gun.m_ammo.Reload();
		m_fsm.CurrentState = m_initState;
		m_fsm.CurrentState.DoOnEnterState();
	}
	
	/// <summary>
	/// The base machine puts aiming between idle and shooting, and shooting can only go back to
	/// aiming. States are created with the current m_data, so it must be set before this runs.
	/// </summary>
	protected virtual void InitFSM( )
	{
		// Create and add all states that the FSM can be.
		// Create base states he is always able to do, like fireing a gun.

		m_initState = new InitState( gameObject, m_data );
		m_initState.AddTransition( SurvivorTransition.K_IDLE, 
		                          SurvivorStateID.K_IDLING);

		IdlingState idlingState = new IdlingState( gameObject, m_data );
		idlingState.AddTransition(SurvivorTransition.K_TAKE_AIM, 
		                              SurvivorStateID.K_AIMING);
		idlingState.AddTransition( SurvivorTransition.K_RELOAD, 
		                          SurvivorStateID.K_RELOADING);
		idlingState.AddTransition( SurvivorTransition.K_RUN_AWAY, 
		                          SurvivorStateID.K_RUNNING_AWAY);
		idlingState.AddTransition( SurvivorTransition.K_ADVANCE, 
		                          SurvivorStateID.K_ADVANCING);
		
		ReloadingState reloadingState = new ReloadingState( gameObject, m_data );
		reloadingState.AddTransition( SurvivorTransition.K_IDLE, 
		                              SurvivorStateID.K_IDLING);
		reloadingState.AddTransition( SurvivorTransition.K_RUN_AWAY, 
		                          SurvivorStateID.K_RUNNING_AWAY);
		reloadingState.AddTransition( SurvivorTransition.K_ADVANCE, 
		                          SurvivorStateID.K_ADVANCING);

		AimingState aimingState = new AimingState( gameObject, m_data );
		aimingState.AddTransition( SurvivorTransition.K_IDLE, 
		                          SurvivorStateID.K_IDLING );
		aimingState.AddTransition(SurvivorTransition.K_SHOOT, 
		                          SurvivorStateID.K_SHOOTING);
		aimingState.AddTransition( SurvivorTransition.K_RELOAD, 
		                            SurvivorStateID.K_RELOADING);
		aimingState.AddTransition( SurvivorTransition.K_RUN_AWAY, 
		                          SurvivorStateID.K_RUNNING_AWAY);
		aimingState.AddTransition( SurvivorTransition.K_ADVANCE, 
		                          SurvivorStateID.K_ADVANCING);
		
		ShootingState shootingState = new ShootingState( gameObject, m_data );
		shootingState.AddTransition( SurvivorTransition.K_TAKE_AIM, 
		                            SurvivorStateID.K_AIMING );

		// Survivor is in cover and running away from zombies.
		RunningAwayState runningAwayState = new RunningAwayState(gameObject, m_data);
		runningAwayState.AddTransition(SurvivorTransition.K_IDLE, SurvivorStateID.K_IDLING);
		
		// Survivor is advancing away from retreat zone.
		AdvanceState advancingState = new AdvanceState(gameObject, m_data);
		advancingState.AddTransition(SurvivorTransition.K_IDLE, SurvivorStateID.K_IDLING);

		m_fsm = new FSMSystem();
		m_fsm.AddState(m_initState);
		m_fsm.AddState(idlingState);
		m_fsm.AddState(reloadingState);
		m_fsm.AddState(aimingState);
		m_fsm.AddState(shootingState);
		m_fsm.AddState(runningAwayState);
		m_fsm.AddState(advancingState);
	}

	#endregion
}

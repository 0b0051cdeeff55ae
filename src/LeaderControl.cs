/*
 * Drives the leader survivor by giving it a LeaderData, wiring the reload_icon child to a manual
 * Reload, building a state machine and subscribing a LeaderView to data and gun events. Unlike the
 * base machine, idling goes straight to shooting on K_SHOOT, with no aiming state. Init must run
 * before the first Update, because only Init creates m_fsm and m_data. The LeaderFSM states change
 * state each frame through the base SetTransition. The base OnDestroy calls the
 * DisableViewListeners override to detach the view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LeaderFSM;

public class LeaderControl : SurvivorControl
{
	override public void Init(int a_slot)
	{
		// Both overloads assign m_data before InitFSM, because every state is built with the
		// current m_data.
		m_data = new LeaderData( a_slot );
		m_data.m_shootingPosition = transform.position;
		
		// Transform.Find returns null when no child is named reload_icon, so this line would then
		// throw.
		DoCreateReloadListener( transform.Find("reload_icon").gameObject );
		
		InitFSM();
		m_data.Init(gameObject);
		InitViewListeners();
	}

	/// <summary>
	/// Reuses another control's data and skips m_data.Init. That data must be a LeaderData, because
	/// InitFSM casts it for LeaderShootingState and the cast throws InvalidCastException otherwise.
	/// </summary>
	public void Init( SurvivorControl a_control )
	{
		m_data = a_control.m_data;
		m_data.m_shootingPosition = transform.position;
		
		DoCreateReloadListener( transform.Find("reload_icon").gameObject );
		
		InitFSM();
		
		InitViewListeners();
	}
	
	/// <summary>
	/// Adds the EventTrigger and its list only when they are missing. Every call appends one more
	/// PointerClick entry, so calling it twice on the same object makes one click run Reload twice.
	/// </summary>
	private void DoCreateReloadListener( GameObject a_reloadObj )
	{	
		EventTrigger trigger = a_reloadObj.GetComponent<EventTrigger>();
		if( trigger == null )
		{
			trigger = a_reloadObj.AddComponent<EventTrigger>();
		}
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerClick;
		EventTrigger.TriggerEvent callback = new EventTrigger.TriggerEvent();
		callback.AddListener( (x) => {
			Reload();
		} );
		entry.callback = callback;
		
		if( trigger.triggers == null )
		{
			trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
		}
		trigger.triggers.Add( entry );
	}
	
	/// <summary>
	/// Sizes the ammo icons to the gun's maximum, then subscribes. Every handler added here must
	/// also be removed in DisableViewListeners, or the data keeps calling into this view.
	/// </summary>
	protected override void InitViewListeners()
	{
		LeaderView view = GetComponent<LeaderView>();
		view.InitAmmoCount( m_data.m_gun.m_ammo.MaxAmmo );
		m_data.OnReload += view.OnReload;
		m_data.OnReloadAmmoFull += view.OnReloadAmmoFull;
		m_data.m_gun.OnShoot += view.OnShoot;
		m_data.m_gun.m_ammo.OnAmmoModified += view.OnAmmoChange;
		m_data.m_gun.OnShootAmmoEmpty += view.OnShootAmmoEmpty;
		m_data.OnFallBack += view.OnFallBack;
		m_data.OnAdvance += view.OnAdvance;
		m_data.OnIdle += view.OnIdle;
	}
	
	protected override void DisableViewListeners()
	{
		LeaderView view = GetComponent<LeaderView>();
		m_data.OnReload -= view.OnReload;
		m_data.OnReloadAmmoFull -= view.OnReloadAmmoFull;
		m_data.m_gun.OnShoot -= view.OnShoot;
		m_data.m_gun.m_ammo.OnAmmoModified -= view.OnAmmoChange;
		m_data.m_gun.OnShootAmmoEmpty -= view.OnShootAmmoEmpty;
		m_data.OnFallBack -= view.OnFallBack;
		m_data.OnAdvance -= view.OnAdvance;
		m_data.OnIdle -= view.OnIdle;
	}

	public override void Update()
	{
		if( GameplayStateManager.Instance.Paused == false )
		{
			base.Update();
		}
	}

	/// <summary>
	/// Does nothing under AI control, while IsShooting is set, while already in K_RELOADING, or
	/// when the current state has no K_RELOAD transition. GetNextState returns StateID.none for the
	/// init, running-away and advancing states.
	/// </summary>
	public void Reload()
	{
		if( AIManager.Instance.Manual == false )
		{
			return;
		}
		// LeaderShootingState sets IsShooting on entry and clears it on exit, so its own K_RELOAD
		// transition is not taken from here while that flag is set.
		if (m_data.IsShooting == false )
		{
			if ( m_fsm.CurrentState.ID != SurvivorFSM.SurvivorStateID.K_RELOADING )
			{
				if (m_fsm.CurrentState.GetNextState (SurvivorFSM.SurvivorTransition.K_RELOAD) != StateID.none)
				{
					m_fsm.DoTransition (SurvivorFSM.SurvivorTransition.K_RELOAD);
				}
			}
		}
	}

	/// <summary>
	/// Shooting can fall back to idle or go on to reloading, running away or advancing, while
	/// advancing can only return to idle. Reloading lists K_RELOAD back to itself, but Reload skips
	/// that transition while already reloading.
	/// </summary>
	protected override void InitFSM( )
	{
		// Create and add all states that the FSM can be.
		// Create base states he is always able to do, like fireing a gun.
		m_initState = new SurvivorFSM.InitState( gameObject, m_data );
		m_initState.AddTransition( SurvivorFSM.SurvivorTransition.K_IDLE, 
		                          SurvivorFSM.SurvivorStateID.K_IDLING);

		LeaderIdlingState idlingState = new LeaderIdlingState( gameObject, m_data );
		idlingState.AddTransition(SurvivorFSM.SurvivorTransition.K_SHOOT, 
		                              SurvivorFSM.SurvivorStateID.K_SHOOTING);
		idlingState.AddTransition( SurvivorFSM.SurvivorTransition.K_RELOAD, 
		                          SurvivorFSM.SurvivorStateID.K_RELOADING);
		idlingState.AddTransition( SurvivorFSM.SurvivorTransition.K_RUN_AWAY, 
		                          SurvivorFSM.SurvivorStateID.K_RUNNING_AWAY);
		idlingState.AddTransition( SurvivorFSM.SurvivorTransition.K_ADVANCE, 
		                          SurvivorFSM.SurvivorStateID.K_ADVANCING);

		SurvivorFSM.ReloadingState reloadingState = new SurvivorFSM.ReloadingState( gameObject, m_data );
		reloadingState.AddTransition( SurvivorFSM.SurvivorTransition.K_IDLE, 
		                              SurvivorFSM.SurvivorStateID.K_IDLING);
		reloadingState.AddTransition( SurvivorFSM.SurvivorTransition.K_RUN_AWAY, 
		                          SurvivorFSM.SurvivorStateID.K_RUNNING_AWAY);
		reloadingState.AddTransition( SurvivorFSM.SurvivorTransition.K_RELOAD, 
		                          SurvivorFSM.SurvivorStateID.K_RELOADING);
		reloadingState.AddTransition( SurvivorFSM.SurvivorTransition.K_ADVANCE, 
		                          SurvivorFSM.SurvivorStateID.K_ADVANCING);

		LeaderShootingState shootingState = new LeaderShootingState( gameObject, (LeaderData)m_data );
		shootingState.AddTransition( SurvivorFSM.SurvivorTransition.K_IDLE, 
		                            SurvivorFSM.SurvivorStateID.K_IDLING );
		shootingState.AddTransition( SurvivorFSM.SurvivorTransition.K_RUN_AWAY, 
		                          SurvivorFSM.SurvivorStateID.K_RUNNING_AWAY);
		shootingState.AddTransition( SurvivorFSM.SurvivorTransition.K_ADVANCE, 
		                          SurvivorFSM.SurvivorStateID.K_ADVANCING);
		shootingState.AddTransition( SurvivorFSM.SurvivorTransition.K_RELOAD, 
		                            SurvivorFSM.SurvivorStateID.K_RELOADING);

		// Survivor is in cover and running away from zombies.
		SurvivorFSM.RunningAwayState runningAwayState = new SurvivorFSM.RunningAwayState(gameObject, m_data);
		runningAwayState.AddTransition(SurvivorFSM.SurvivorTransition.K_IDLE, SurvivorFSM.SurvivorStateID.K_IDLING);
		runningAwayState.AddTransition(SurvivorFSM.SurvivorTransition.K_ADVANCE, SurvivorFSM.SurvivorStateID.K_ADVANCING);

		// Survivor is advancing away from retreat zone.
		SurvivorFSM.AdvanceState advancingState = new SurvivorFSM.AdvanceState(gameObject, m_data);
		advancingState.AddTransition(SurvivorFSM.SurvivorTransition.K_IDLE, SurvivorFSM.SurvivorStateID.K_IDLING);

		// m_initState is also kept in a field so that the base Reset can return to it.
		m_fsm = new FSMSystem();
		m_fsm.AddState(m_initState);
		m_fsm.AddState(idlingState);
		m_fsm.AddState(reloadingState);
		m_fsm.AddState(shootingState);
		m_fsm.AddState(runningAwayState);
		m_fsm.AddState(advancingState);
	}
}

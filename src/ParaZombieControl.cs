/*
 * Para zombie controller. InitData builds a ParaZombieData from spawn settings, and the view
 * listener methods attach its OnFall and OnLand events to ParaZombieView. InitFSM wires an init
 * state and an entering state given the advance target, then the shared advancing, shot,
 * explosion, coin-drop and dead states plus a falling-death state.
 */
using UnityEngine;
using ZombieFSM;
using ParaZombieFSM;

public class ParaZombieControl : ZombieControl
{
    /// <summary>
    /// Copies the spawn settings into a new ParaZombieData; IsFalling is set to false before any
    /// view handler is attached, so no OnLand is raised.
    /// </summary>
    override protected void InitData (ZombieToSpawn a_zombieData)
    {
        m_data = new ParaZombieData();
        
        m_data.m_health.MaxHealth = a_zombieData.m_health;
        m_data.m_coinsToDrop = a_zombieData.m_coins;
        m_data.Speed = a_zombieData.m_speed;
        m_data.m_baseSpeedModifier = a_zombieData.m_speedModifier;
		m_data.AttackStrength = a_zombieData.m_attackStrength;
		m_data.ExplosionRadius = a_zombieData.m_explosionRadius;
		m_data.ExplosionDamage = a_zombieData.m_explosionDamage;
        
        ((ParaZombieData)m_data).FallVelocity = a_zombieData.m_fallVelocity;
        ((ParaZombieData)m_data).IsFalling = false;
	}
	
	override protected void DisableViewListeners()
	{
		base.DisableViewListeners();
		ParaZombieView view = GetComponent<ParaZombieView>();
		// Returns early when there is no data, after the base listeners have already been removed.
		if(m_data == null)
			return;
	
		((ParaZombieData)m_data).OnFall -= view.OnFall;
		((ParaZombieData)m_data).OnLand -= view.OnLand;
	}
	
	/// <summary>
	/// Requires m_data to already be a ParaZombieData, since the casts below are hard casts.
	/// </summary>
	override protected void InitViewListeners()
	{
		base.InitViewListeners();
		ParaZombieView view = GetComponent<ParaZombieView>();
		
		((ParaZombieData)m_data).OnFall += view.OnFall;
		((ParaZombieData)m_data).OnLand += view.OnLand;
	}
	
	override protected void InitFSM ()
    {
		// The same target is handed to both the entering and the advancing states.
		Vector3 advanceTarget = new Vector3(-12, 0, 0);
		
		///Initial State
		m_initState = new ParaInitState(this.gameObject, m_data);
		m_initState.AddTransition(ParaZombieTransition.K_ENTER_PARA, ParaZombieStateID.K_ENTERING_PARA);
		
		///Entering State
		ParaEnterState enterState = new ParaEnterState(this.gameObject, advanceTarget, m_data);
		// Here landing leads straight to advancing through K_LAND, and a kill while entering leads
		// to falling death; entering has no K_KILL_IN_AIR route.
		enterState.AddTransition(ParaZombieTransition.K_LAND, ZombieStateID.K_ADVANCING);
		enterState.AddTransition(ZombieTransition.K_SHOT, ZombieStateID.K_SHOT);
		enterState.AddTransition(ZombieTransition.K_KILL, ParaZombieStateID.K_FALLING_DEAD);
		
		///Advancing State
		ZombieFSM.AdvancingState advanceState = new ZombieFSM.AdvancingState(gameObject, advanceTarget, m_data);
		advanceState.AddTransition(ZombieTransition.K_ATTACK_BARRIER, ZombieStateID.K_ATTACKING_BARRIER);
		advanceState.AddTransition(ZombieTransition.K_SHOT, ZombieStateID.K_SHOT);
		advanceState.AddTransition(ZombieTransition.K_HITBYEXPLOSION, ZombieStateID.K_HITBYEXPLOSION);
		advanceState.AddTransition(ZombieTransition.K_KILL, ZombieStateID.K_DEAD);
		
		///Shot State
		m_shotState = new ParaShotState(this.gameObject, m_data);
		m_shotState.AddTransition(ZombieTransition.K_SHOT, ZombieStateID.K_SHOT);
		m_shotState.AddTransition(ZombieTransition.K_HITBYEXPLOSION, ZombieStateID.K_HITBYEXPLOSION);
		m_shotState.AddTransition(ZombieTransition.K_ADVANCE, ZombieStateID.K_ADVANCING);
		m_shotState.AddTransition(ZombieTransition.K_ATTACK_BARRIER, ZombieStateID.K_ATTACKING_BARRIER);
		// From the shot and explosion states a kill passes through coin drop, while advancing and
		// barrier kills go straight to dead.
		m_shotState.AddTransition(ZombieTransition.K_KILL, ZombieStateID.K_COIN_DROP);
		// These give the shot state routes back to entering or into falling death.
		m_shotState.AddTransition(ParaZombieTransition.K_ENTER_PARA, ParaZombieStateID.K_ENTERING_PARA);
		m_shotState.AddTransition(ParaZombieTransition.K_KILL_IN_AIR, ParaZombieStateID.K_FALLING_DEAD);
		
		///Hit By Explosion State
		m_hitByExplosionState = new ZombieFSM.HitByExplosionState(this.gameObject, m_data);
		m_hitByExplosionState.AddTransition(ZombieTransition.K_SHOT, ZombieStateID.K_SHOT);
		m_hitByExplosionState.AddTransition(ZombieTransition.K_ADVANCE, ZombieStateID.K_ADVANCING);
		m_hitByExplosionState.AddTransition(ZombieTransition.K_ATTACK_BARRIER, ZombieStateID.K_ATTACKING_BARRIER);
		m_hitByExplosionState.AddTransition(ZombieTransition.K_KILL, ZombieStateID.K_COIN_DROP);
		
		///Falling State 	
		ParaZombieFallDeathState fallDeathState = new ParaZombieFallDeathState(gameObject, m_data);
		// Falling death leaves only on K_LAND, to coin drop; the dead state gets no outgoing
		// transitions.
		fallDeathState.AddTransition(ParaZombieTransition.K_LAND, ZombieStateID.K_COIN_DROP);
		
		///Coin Drop
		ZombieFSM.CoinDropState coinState = new ZombieFSM.CoinDropState(this.gameObject, m_data);
		coinState.AddTransition(ZombieTransition.K_KILL, ZombieStateID.K_DEAD);
		
		///Dead
		ZombieFSM.DeadState deadState = new ZombieFSM.DeadState(this.gameObject);
		
		///Attack Barrier
		ZombieFSM.AttackingBarrierState attackBarrierState = new ZombieFSM.AttackingBarrierState(m_data);
		attackBarrierState.AddTransition(ZombieTransition.K_ADVANCE, ZombieStateID.K_ADVANCING);
		attackBarrierState.AddTransition(ZombieTransition.K_SHOT, ZombieStateID.K_SHOT);
		attackBarrierState.AddTransition(ZombieTransition.K_HITBYEXPLOSION, ZombieStateID.K_HITBYEXPLOSION);
		attackBarrierState.AddTransition(ZombieTransition.K_KILL, ZombieStateID.K_DEAD);
		
		m_fsm = new FSMSystem();
		m_fsm.AddState(m_initState);
		m_fsm.AddState(enterState);
		m_fsm.AddState(advanceState);
		m_fsm.AddState(m_shotState);
		m_fsm.AddState(m_hitByExplosionState);
		m_fsm.AddState(coinState);
		m_fsm.AddState(deadState);
		m_fsm.AddState(attackBarrierState);
		m_fsm.AddState(fallDeathState);
		
		// The machine starts in the init state, and its enter step is called here directly.
		m_fsm.CurrentState = m_initState;
		m_fsm.CurrentState.DoOnEnterState();
	}
}

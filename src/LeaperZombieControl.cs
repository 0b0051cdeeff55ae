/*
 * Leaper zombie controller. InitData builds a LeaperZombieData from spawn settings, and the view
 * listener methods attach its OnFall and OnLand events to LeaperZombieView. InitFSM wires the
 * leaper's states, from an init state through the airborne entry to the shared advancing, shot,
 * coin-drop and dead states. Shot chooses between the normal shot state and direct damage
 * depending on whether the leaper has landed or is still falling.
 */
using UnityEngine;
using ZombieFSM;
using LeaperZombieFSM;

public class LeaperZombieControl : ZombieControl
{
    /// <summary>
    /// The flight flags are reset on a fresh data object, so setting IsFalling to false here has no
    /// subscribers and raises no OnLand.
    /// </summary>
    override protected void InitData (ZombieToSpawn a_zombieData)
    {
        m_data = new LeaperZombieData();
        
        m_data.m_health.MaxHealth = a_zombieData.m_health;
        m_data.m_coinsToDrop = a_zombieData.m_coins;
        m_data.Speed = a_zombieData.m_speed;
        m_data.m_baseSpeedModifier = a_zombieData.m_speedModifier;
		m_data.AttackStrength = a_zombieData.m_attackStrength;
		m_data.ExplosionRadius = a_zombieData.m_explosionRadius;
		m_data.ExplosionDamage = a_zombieData.m_explosionDamage;
        
        ((LeaperZombieData)m_data).InitVelocity = a_zombieData.m_initVelocity;
        ((LeaperZombieData)m_data).IsFalling = false;
		((LeaperZombieData)m_data).HasLanded = false;
		((LeaperZombieData)m_data).CurrentVelocity = Vector3.zero;
	}
	
	override protected void DisableViewListeners()
	{
		base.DisableViewListeners();
		LeaperZombieView view = GetComponent<LeaperZombieView>();
		// The view is looked up before this check, but nothing is unsubscribed when no data has
		// been created.
		if(m_data == null)
			return;
	
		((LeaperZombieData)m_data).OnFall -= view.OnFall;
		((LeaperZombieData)m_data).OnLand -= view.OnLand;
	}
	
	/// <summary>
	/// The hard casts need m_data to already hold a LeaperZombieData, so InitData must have run
	/// first.
	/// </summary>
	override protected void InitViewListeners()
	{
		base.InitViewListeners();
		LeaperZombieView view = GetComponent<LeaperZombieView>();
		
		((LeaperZombieData)m_data).OnFall += view.OnFall;
		((LeaperZombieData)m_data).OnLand += view.OnLand;
	}
	
	/// <summary>
	/// There are three cases. Once landed, a shot goes through the shot state if the current state
	/// accepts K_SHOT. While falling, the shot damages health directly and, at zero, triggers
	/// K_KILL_IN_AIR if the state allows it. Otherwise it is ignored, for example after touchdown
	/// but before the walking animation.
	/// </summary>
	public override void Shot (IBullet a_bullet)
	{
		if(((LeaperZombieData)m_data).HasLanded && m_fsm.CurrentState.GetNextState(ZombieTransition.K_SHOT) != StateID.none)
		{
			// The bullet is stored before the transition, so the shot state already holds it when
			// the transition runs.
			m_shotState.Bullet = a_bullet;
			m_fsm.DoTransition(ZombieTransition.K_SHOT);
		}
		else if(((LeaperZombieData)m_data).IsFalling)
		{
			m_data.m_health.Shot(a_bullet);
			
			if(m_data.m_health.IsZero() && m_fsm.CurrentState.GetNextState(LeaperZombieTransition.K_KILL_IN_AIR) != StateID.none)
			{
				m_fsm.DoTransition(LeaperZombieTransition.K_KILL_IN_AIR);
			}
		}	
		
	}
	
	override protected void InitFSM ()
    {
		Vector3 advanceTarget = new Vector3(-12, 0, 0);
		
		///Initial State
		m_initState = new LeaperInitState(this.gameObject, m_data);
		m_initState.AddTransition(LeaperZombieTransition.K_ENTER_LEAPER, LeaperZombieStateID.K_ENTERING_LEAPER);
		
		///Entering
		LeaperEnterState enterState = new LeaperEnterState(this.gameObject, m_data);
		enterState.AddTransition(ZombieTransition.K_ADVANCE, ZombieStateID.K_ADVANCING);
		enterState.AddTransition(ZombieTransition.K_SHOT, ZombieStateID.K_SHOT);
		// While entering, a kill goes to the falling-death state rather than straight to dead,
		// because LeaperEnterState raises K_KILL mid-flight when health reaches zero.
		enterState.AddTransition(ZombieTransition.K_KILL, LeaperZombieStateID.K_FALLING_DEAD);
		enterState.AddTransition(LeaperZombieTransition.K_KILL_IN_AIR, LeaperZombieStateID.K_FALLING_DEAD);
		
		///Advancing State
		ZombieFSM.AdvancingState advanceState = new ZombieFSM.AdvancingState(gameObject, advanceTarget, m_data);
		advanceState.AddTransition(ZombieTransition.K_ATTACK_BARRIER, ZombieStateID.K_ATTACKING_BARRIER);
		advanceState.AddTransition(ZombieTransition.K_SHOT, ZombieStateID.K_SHOT);
		advanceState.AddTransition(ZombieTransition.K_HITBYEXPLOSION, ZombieStateID.K_HITBYEXPLOSION);
		advanceState.AddTransition(ZombieTransition.K_KILL, ZombieStateID.K_DEAD);
		
		///Shot State
		m_shotState = new LeaperShotState(this.gameObject, m_data);
		m_shotState.AddTransition(ZombieTransition.K_SHOT, ZombieStateID.K_SHOT);
		m_shotState.AddTransition(ZombieTransition.K_HITBYEXPLOSION, ZombieStateID.K_HITBYEXPLOSION);
		m_shotState.AddTransition(ZombieTransition.K_ADVANCE, ZombieStateID.K_ADVANCING);
		m_shotState.AddTransition(ZombieTransition.K_ATTACK_BARRIER, ZombieStateID.K_ATTACKING_BARRIER);
		// Kills from the shot and explosion states pass through coin drop, while advancing and
		// barrier kills go straight to dead.
		m_shotState.AddTransition(ZombieTransition.K_KILL, ZombieStateID.K_COIN_DROP);
		// These let LeaperShotState send a leaper that has not landed back to the entering state
		// or into falling death.
		m_shotState.AddTransition(LeaperZombieTransition.K_ENTER_LEAPER, LeaperZombieStateID.K_ENTERING_LEAPER);
		m_shotState.AddTransition(LeaperZombieTransition.K_KILL_IN_AIR, LeaperZombieStateID.K_FALLING_DEAD);
		
		///Hit By Explosion State
		m_hitByExplosionState = new ZombieFSM.HitByExplosionState(this.gameObject, m_data);
		m_hitByExplosionState.AddTransition(ZombieTransition.K_SHOT, ZombieStateID.K_SHOT);
		m_hitByExplosionState.AddTransition(ZombieTransition.K_ADVANCE, ZombieStateID.K_ADVANCING);
		m_hitByExplosionState.AddTransition(ZombieTransition.K_ATTACK_BARRIER, ZombieStateID.K_ATTACKING_BARRIER);
		m_hitByExplosionState.AddTransition(ZombieTransition.K_KILL, ZombieStateID.K_COIN_DROP);
		
		///Falling State 	
		LeaperZombieFallDeathState fallDeathState = new LeaperZombieFallDeathState(gameObject, m_data);
		// The fall-death state leaves only on K_LAND, to coin drop; coin drop then reaches the
		// dead state, which has no outgoing transitions.
		fallDeathState.AddTransition(LeaperZombieTransition.K_LAND, ZombieStateID.K_COIN_DROP);
		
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

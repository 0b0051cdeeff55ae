/*
 * Base controller for a zombie. Init copies the spawn settings into a new ZombieData, prepares the
 * view, subscribes view handlers to data and health events, initializes active health systems,
 * builds the state machine and enters its init state, and then caches the targets. Update forwards
 * each unpaused frame to the current state and to the data. Shot, HitByExplosion and
 * DoAttackBarrier turn outside events into transitions only when the current state allows them,
 * and DoConfuse merges confusion into the data. OnDestroy removes the view subscriptions and drops
 * references. The virtual methods let subclasses supply their own data, listeners and states.
 */
using UnityEngine;
using System.Linq;
using ZombieFSM;

public class ZombieControl : MonoBehaviour
{
	protected FSMSystem m_fsm;
	protected ZombieFSM.ShotState m_shotState;
	protected ZombieFSM.HitByExplosionState m_hitByExplosionState;
	protected ZombieFSM.InitState m_initState;
	
	/// <summary>
	/// Assigned by InitData. It is null before Init runs and after OnDestroy.
	/// </summary>
	public ZombieData m_data { get; set; }
	
	public ShooterTargetScript[] m_shooterTargets;

	public ITarget[] m_targets;

	/// <summary>
	/// States call this to request their own transitions, and it is passed straight to the FSM.
	/// </summary>
	public void SetTransition(Transition a_trans)
	{
		m_fsm.DoTransition(a_trans);
	}

	/// <summary>
	/// Includes inactive children and keeps only those that report IsTargetableByNPC.
	/// </summary>
	protected ShooterTargetScript[] GetTargetableShooterTargetScripts()
	{
		var _stcs = this.GetComponentsInChildren<ShooterTargetScript>(true);
		return _stcs.Where(_stc =>_stc.IsTargetableByNPC).ToArray();
	}

	void OnDestroy()
	{
		// Unsubscribing runs before m_data is nulled, because DisableViewListeners returns early
		// when m_data is null.
		this.DisableViewListeners();

		this.m_shotState = null;
		this.m_initState = null;
		this.m_fsm = null;
		this.m_data = null;
	}

	/// <summary>
	/// Virtual so a subclass can build a different ZombieData type. The base version copies health,
	/// coins, speed, speed modifier, attack strength and explosion values from the spawn record.
	/// </summary>
	protected virtual void InitData(ZombieToSpawn a_zombieData)
	{
		this.m_data = new ZombieData();

		m_data.m_health.MaxHealth = a_zombieData.m_health;
		this.m_data.m_coinsToDrop = a_zombieData.m_coins;
		m_data.Speed = a_zombieData.m_speed;
		m_data.m_baseSpeedModifier = a_zombieData.m_speedModifier;
		m_data.AttackStrength = a_zombieData.m_attackStrength;
		m_data.ExplosionRadius = a_zombieData.m_explosionRadius;
		m_data.ExplosionDamage = a_zombieData.m_explosionDamage;
	}

	public virtual void Init(ZombieToSpawn a_zombieData)
	{
		// Order matters: the data must exist before listeners subscribe to its events and before
		// the states receive it. InitFSM also runs the init state's entry logic.
		this.InitData(a_zombieData);
		
		ZombieView view = this.GetComponent<ZombieView>();
		view.Init();
		this.InitViewListeners();
		this.InitHealthSystems();
		this.InitFSM();
		
		//Adding one-off cosmetic(s) ---------------
		GameAppStateManager.Instance.m_hats.AddHat(this.gameObject);
		
		// Targets are cached after the state machine is built. The ITarget lookup includes
		// inactive children, and the shooter lookup filters on NPC targetability.
		this.m_shooterTargets = this.GetTargetableShooterTargetScripts();
		
		//set up shooter targets for this enemy
		this.m_targets = this.GetComponentsInChildren<ITarget>(true);
	}

	public void InitHealthSystems()
	{
		// Without the includeInactive flag, only active health systems are initialized.
		HealthSystem[] systems = this.gameObject.GetComponentsInChildren<HealthSystem>();
		foreach (HealthSystem system in systems) {
			system.Init();
		}
	}

	/// <summary>
	/// Must remove exactly the handlers that InitViewListeners adds. It does nothing when m_data
	/// was never set.
	/// </summary>
	protected virtual void DisableViewListeners()
	{
		var v = this.GetComponent<ZombieView>();

		if(m_data == null) return;

		m_data.m_health.OnHealthChange -= v.UpdateHealthUI;
		m_data.m_health.OnShot -= v.OnShot;
		m_data.m_health.OnDead -= v.OnDeath;
		m_data.OnSpeedChange -= v.OnSpeedChange;
		m_data.OnConfused -= v.OnConfused;
		m_data.m_health.OnHitByExplosion -= v.OnHitByExplosion;
		m_data.m_health.OnTakeDamage -= v.OnTakeDamage;
		m_data.OnAttackingStateChange -= v.OnAttackingStateChange;
	}

	/// <summary>
	/// Requires a ZombieView on the same object and a non-null m_data. Any handler added here needs
	/// a matching removal above.
	/// </summary>
	protected virtual void InitViewListeners()
	{
		var v = this.GetComponent<ZombieView>();

		m_data.m_health.OnHealthChange += v.UpdateHealthUI;
		m_data.m_health.OnShot += v.OnShot;
		m_data.m_health.OnDead += v.OnDeath;
		m_data.OnSpeedChange += v.OnSpeedChange;
		m_data.OnConfused += v.OnConfused;
		m_data.m_health.OnHitByExplosion += v.OnHitByExplosion;
		m_data.m_health.OnTakeDamage += v.OnTakeDamage;
		m_data.OnAttackingStateChange += v.OnAttackingStateChange;
	}

	public virtual void Shot(IBullet a_bullet)
	{
		// GetNextState returns StateID.none when the current state has no K_SHOT mapping, and the
		// shot is then ignored. The bullet is stored on the shared shot state before the
		// transition so that it is in place when that state runs.
		if(m_fsm.CurrentState.GetNextState(ZombieFSM.ZombieTransition.K_SHOT) != StateID.none)
		{
			m_shotState.Bullet = a_bullet;	
			m_fsm.DoTransition(ZombieFSM.ZombieTransition.K_SHOT);
		}
	}

	public virtual void HitByExplosion(IExplosion a_explosion)
	{
		// Same gating as Shot, using the explosion state and K_HITBYEXPLOSION.
		if(m_fsm.CurrentState.GetNextState(ZombieFSM.ZombieTransition.K_HITBYEXPLOSION) != StateID.none)
		{
			this.m_hitByExplosionState.Explosion = a_explosion;
			m_fsm.DoTransition(ZombieFSM.ZombieTransition.K_HITBYEXPLOSION);
		}
	}

	public virtual void DoConfuse(float a_movementSpeed, float a_duration)
	{
		m_data.IsConfused = true;
		// Keeps the stronger modifier and the longer duration. With 0.3 active and 1 s left, a
		// call with (0.5, 0.5) sets the modifier to 0.5 and keeps 1 s, while (0.2, 2) keeps 0.3
		// and extends the duration to 2 s. Once the duration is used up, any new value replaces
		// the modifier.
		if (a_movementSpeed > m_data.m_confusedSpeedModifier || m_data.m_confusedSpeedModifierDuration <= 0)
		{
			m_data.m_confusedSpeedModifier = a_movementSpeed;
		}
		m_data.m_confusedSpeedModifierDuration = Mathf.Max(a_duration, m_data.m_confusedSpeedModifierDuration);
	}

	public virtual void DoAttackBarrier(BarrierControl a_barrier)
	{
		// Barrier attacks start only from the advancing state.
		if(m_fsm.CurrentStateID == ZombieFSM.ZombieStateID.K_ADVANCING)
		{
			this.m_data.BarrierAttacking = a_barrier;
			m_fsm.DoTransition(ZombieFSM.ZombieTransition.K_ATTACK_BARRIER);
		}
	}

	void Update()
	{
		// While paused, neither the state update nor the data update runs.
		if(!GameplayStateManager.Instance.Paused)
		{
			m_fsm.CurrentState.DoUpdateState(this.gameObject);
			m_data.DoUpdate();
		}
	}
	
	protected virtual void InitFSM()
	{
		// Every zombie built by the base FSM advances toward this fixed point.
		Vector3 destination = new Vector3(-12.0f, 0.0f, 0.0f);

		this.m_initState = new InitState(this.gameObject, this.m_data);
		m_initState.AddTransition(ZombieFSM.ZombieTransition.K_ADVANCE, ZombieFSM.ZombieStateID.K_ADVANCING);

		ZombieFSM.AdvancingState advancingState = new AdvancingState(this.gameObject, destination, this.m_data);
		advancingState.AddTransition(ZombieFSM.ZombieTransition.K_ATTACK_BARRIER, ZombieFSM.ZombieStateID.K_ATTACKING_BARRIER);
		advancingState.AddTransition(ZombieFSM.ZombieTransition.K_SHOT, ZombieFSM.ZombieStateID.K_SHOT);
		advancingState.AddTransition(ZombieFSM.ZombieTransition.K_HITBYEXPLOSION, ZombieFSM.ZombieStateID.K_HITBYEXPLOSION);
		advancingState.AddTransition(ZombieFSM.ZombieTransition.K_KILL, ZombieFSM.ZombieStateID.K_DEAD);

		m_shotState = new ZombieFSM.ShotState(this.gameObject, this.m_data);
		m_shotState.AddTransition(ZombieFSM.ZombieTransition.K_SHOT, ZombieFSM.ZombieStateID.K_SHOT);
		m_shotState.AddTransition(ZombieFSM.ZombieTransition.K_HITBYEXPLOSION, ZombieFSM.ZombieStateID.K_HITBYEXPLOSION);
		m_shotState.AddTransition(ZombieFSM.ZombieTransition.K_ADVANCE, ZombieFSM.ZombieStateID.K_ADVANCING);
		m_shotState.AddTransition(ZombieFSM.ZombieTransition.K_ATTACK_BARRIER, ZombieFSM.ZombieStateID.K_ATTACKING_BARRIER);
		// A kill from the shot or explosion state goes through coin drop before death, while a
		// kill from the advancing or barrier state goes straight to dead. The dead state has no
		// outgoing transitions.
		m_shotState.AddTransition(ZombieFSM.ZombieTransition.K_KILL, ZombieFSM.ZombieStateID.K_COIN_DROP);

		this.m_hitByExplosionState = new ZombieFSM.HitByExplosionState(this.gameObject, this.m_data);
		m_hitByExplosionState.AddTransition(ZombieFSM.ZombieTransition.K_SHOT, ZombieFSM.ZombieStateID.K_SHOT);
		m_hitByExplosionState.AddTransition(ZombieFSM.ZombieTransition.K_ADVANCE, ZombieFSM.ZombieStateID.K_ADVANCING);
		m_hitByExplosionState.AddTransition(ZombieFSM.ZombieTransition.K_ATTACK_BARRIER, ZombieFSM.ZombieStateID.K_ATTACKING_BARRIER);
		m_hitByExplosionState.AddTransition(ZombieFSM.ZombieTransition.K_KILL, ZombieFSM.ZombieStateID.K_COIN_DROP);

		ZombieFSM.CoinDropState coinDropState = new ZombieFSM.CoinDropState(this.gameObject, this.m_data);
		coinDropState.AddTransition(ZombieFSM.ZombieTransition.K_KILL, ZombieFSM.ZombieStateID.K_DEAD);

		ZombieFSM.DeadState deadState = new ZombieFSM.DeadState(this.gameObject);

		ZombieFSM.AttackingBarrierState attackingBarrierState = new ZombieFSM.AttackingBarrierState(this.m_data);
		attackingBarrierState.AddTransition(ZombieFSM.ZombieTransition.K_ADVANCE, ZombieFSM.ZombieStateID.K_ADVANCING);
		attackingBarrierState.AddTransition(ZombieFSM.ZombieTransition.K_SHOT, ZombieFSM.ZombieStateID.K_SHOT);
		attackingBarrierState.AddTransition(ZombieFSM.ZombieTransition.K_HITBYEXPLOSION, ZombieFSM.ZombieStateID.K_HITBYEXPLOSION);
		attackingBarrierState.AddTransition(ZombieFSM.ZombieTransition.K_KILL, ZombieFSM.ZombieStateID.K_DEAD);

		this.m_fsm = new FSMSystem();

		this.m_fsm.AddState(this.m_initState);
		this.m_fsm.AddState(advancingState);
		this.m_fsm.AddState(this.m_shotState);
		this.m_fsm.AddState(this.m_hitByExplosionState);
		this.m_fsm.AddState(coinDropState);
		this.m_fsm.AddState(deadState);
		this.m_fsm.AddState(attackingBarrierState);

		// No transition leads into the init state, so it is made current directly and its entry is
		// run by hand.
		this.m_fsm.CurrentState = this.m_initState;
		this.m_fsm.CurrentState.DoOnEnterState();
	}
}

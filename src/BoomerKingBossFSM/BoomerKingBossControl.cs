/*
 * Drives the boss through a state machine built here. It pauses for one second, plays an entry
 * animation, then advances left toward the target point, with hit reactions along the way. The run
 * ends either in an attack that reports a player loss or in a death that reports a win. Init
 * copies the spawn settings into a BoomerKingBossData and wires that data's events to the view
 * and, if present, the AI, then builds the FSM, and every state shares that same data object.
 * Update ticks the current state each unpaused frame, while Shot and HitByExplosion feed damage
 * into the shared health.
 */
using UnityEngine;
using BoomerKingBossFSM;

public class BoomerKingBossControl : ZombieControl 
{
	/// <summary>
	/// Gates InitViewListeners and DisableViewListeners so that neither touches the view before
	/// Init has run.
	/// </summary>
	bool m_initialized = false;	

	#region Init

	/// <summary>
	/// Reads BossToSpawn fields, so the spawn data passed in must be a BossToSpawn or the casts
	/// throw. Duration is copied before the two point setters because each of them recomputes Speed
	/// from it.
	/// </summary>
	protected override void InitData(ZombieToSpawn a_zombieData) 
	{
		m_data = new BoomerKingBossData();
		((BoomerKingBossData)m_data).m_duration = ((BossToSpawn)a_zombieData).m_duration;
		((BoomerKingBossData)m_data).m_shotDamageMod = ((BossToSpawn)a_zombieData).m_shotDamageMod;

		((BoomerKingBossData)m_data).m_minionList = ((BossToSpawn)a_zombieData).m_minionList;
		((BoomerKingBossData)m_data).SetSpawnPoint(((BossToSpawn)a_zombieData).m_spawnPosition);
		((BoomerKingBossData)m_data).SetTargetPoint(((BossToSpawn)a_zombieData).m_targetPosition);
		((BoomerKingBossData)m_data).m_health.MaxHealth = a_zombieData.m_health;
	}

    public override void Init(ZombieToSpawn a_zombieData) 
    {		
		// Set before InitViewListeners, which does nothing while this flag is false.
		m_initialized = true;	

		InitData(a_zombieData);

		InitViewListeners();
		InitHealthSystems();
		InitFSM();

		// The view hides its health bar here; the entering state turns it on again once the boss
		// starts walking.
		GetComponent<BoomerKingBossView>().Init();

		// The AI is optional. When present, it hears the same entry, hit, game-over and death
		// events as the view, and it gets the minion list before its own Init.
		BoomerKingBossAI BossAI = GetComponent<BoomerKingBossAI>();
		if (BossAI) {
			((BoomerKingBossData)m_data).OnEnter += BossAI.OnEnter;
			((BoomerKingBossData)m_data).OnBossDamage += BossAI.OnShowDamage;
			((BoomerKingBossData)m_data).OnGameOver += BossAI.OnGameOver;
			((BoomerKingBossData)m_data).m_health.OnDead += BossAI.OnBossDeath;

			BossAI.m_minionList = ((BoomerKingBossData)m_data).m_minionList;
			BossAI.Init();
		}

		m_shooterTargets = GetTargetableShooterTargetScripts();
    
        // Passing true includes targets on inactive children.
        m_targets = GetComponentsInChildren<ITarget>(true);
		m_initialized = true;
    }

	protected override void DisableViewListeners() 
	{
		if (m_initialized) {
			BoomerKingBossView bossView = GetComponent<BoomerKingBossView>();

			((BoomerKingBossData)m_data).OnEnter -= bossView.OnEnter;
			((BoomerKingBossData)m_data).OnBossDamage -= bossView.OnShowDamage;
			((BoomerKingBossData)m_data).OnGameOver -= bossView.OnGameOver;
			((BoomerKingBossData)m_data).OnConfused -= bossView.OnConfused;
			((BoomerKingBossData)m_data).m_health.OnShot -= bossView.OnShot;
			((BoomerKingBossData)m_data).m_health.OnDead -= bossView.OnDeath;
			((BoomerKingBossData)m_data).m_health.OnHealthChange -= bossView.UpdateHealthUI;
		}
	}

    protected override void InitViewListeners() 
	{
		if (m_initialized) {
			BoomerKingBossView bossView = GetComponent<BoomerKingBossView>();

			((BoomerKingBossData)m_data).OnEnter += bossView.OnEnter;
			((BoomerKingBossData)m_data).OnBossDamage += bossView.OnShowDamage;
			((BoomerKingBossData)m_data).OnGameOver += bossView.OnGameOver;
			((BoomerKingBossData)m_data).OnConfused += bossView.OnConfused;
			((BoomerKingBossData)m_data).m_health.OnShot += bossView.OnShot;
			((BoomerKingBossData)m_data).m_health.OnDead += bossView.OnDeath;
			((BoomerKingBossData)m_data).m_health.OnHealthChange += bossView.UpdateHealthUI;
		}
	}
	
	#endregion
	
	#region Behaviours
	/// <summary>
	/// States only advance through this call, so while the game is paused every state timer and the
	/// walk stand still.
	/// </summary>
	void Update()
	{
		if(!GameplayStateManager.Instance.Paused)
			m_fsm.CurrentState.DoUpdateState(gameObject);
	}
	#endregion
	
	#region Hits
	public override void Shot(IBullet a_bullet)
	{
		// Scales the bullet's own Damage before health sees it, truncating toward zero: 15 damage
		// with a modifier of 0.5 becomes 7.
		a_bullet.Damage = (int)(a_bullet.Damage * ((BoomerKingBossData)m_data).m_shotDamageMod);
		m_data.m_health.Shot(a_bullet);
	}

    public override void HitByExplosion(IExplosion a_explosion)
	{
		// Explosions skip the shot modifier and go straight to health.
		m_data.m_health.HitByExplosion(a_explosion);
	}
	#endregion

	/// <summary>
	/// Barrier contact does nothing for this boss; its attack comes from the attacking state once
	/// it reaches the target point.
	/// </summary>
	public override void DoAttackBarrier(BarrierControl a_barrier) {}

	#region FSM
	/// <summary>
	/// Builds the graph. Init goes to entering, and entering goes to advancing. Advancing can go to
	/// attacking, shot or dying, and shot goes back to advancing. Attacking and dying add no
	/// transitions, so each stays current until it reports the result.
	/// </summary>
	protected override void InitFSM()
	{
		m_initState = new BoomerKingBossInitState(gameObject, m_data);
		m_initState.AddTransition(BoomerKingBossTransition.K_BOOMER_KING_ENTER, BoomerKingBossStateID.K_BOOMER_KING_ENTERING);
		BoomerKingBossEnterState enterState = new BoomerKingBossEnterState(gameObject, m_data);
		enterState.AddTransition(BoomerKingBossTransition.K_BOOMER_KING_ADVANCE, BoomerKingBossStateID.K_BOOMER_KING_ADVANCING);

		BoomerKingBossAdvanceState advanceState = new BoomerKingBossAdvanceState(gameObject, m_data);
		advanceState.AddTransition(BoomerKingBossTransition.K_BOOMER_KING_ATTACK, BoomerKingBossStateID.K_BOOMER_KING_ATTACKING);
		advanceState.AddTransition(BoomerKingBossTransition.K_BOOMER_KING_HIT, BoomerKingBossStateID.K_BOOMER_KING_SHOT);
		advanceState.AddTransition(BoomerKingBossTransition.K_BOOMER_KING_DEATH, BoomerKingBossStateID.K_BOOMER_KING_DYING);

		m_shotState = new BoomerKingBossShotState(gameObject, m_data);
		m_shotState.AddTransition(BoomerKingBossTransition.K_BOOMER_KING_ADVANCE, BoomerKingBossStateID.K_BOOMER_KING_ADVANCING);

		BoomerKingBossAttackState attackState = new BoomerKingBossAttackState(gameObject, m_data);

		BoomerKingBossDeathState deathState = new BoomerKingBossDeathState(gameObject, m_data);

		m_fsm = new FSMSystem();
		m_fsm.AddState(m_initState);
		m_fsm.AddState(enterState);
		m_fsm.AddState(advanceState);
		m_fsm.AddState(m_shotState);
		m_fsm.AddState(attackState);
		m_fsm.AddState(deathState);

		// The starting state's enter hook is called directly, so its health reset and camera pan
		// happen before the first Update.
		m_fsm.CurrentState = m_initState;
		m_fsm.CurrentState.DoOnEnterState();
	}
	#endregion
}

namespace BoomerKingBossFSM
{
	/// <summary>
	/// Each state ID is a distinct static instance, and the protected constructor stops new IDs
	/// being made outside this class and its subclasses.
	/// </summary>
	public class BoomerKingBossStateID: ZombieFSM.ZombieStateID
	{
		protected BoomerKingBossStateID() {}
		public static readonly BoomerKingBossStateID K_BOOMER_KING_INITIALIZING = new BoomerKingBossStateID();
		public static readonly BoomerKingBossStateID K_BOOMER_KING_ENTERING = new BoomerKingBossStateID();
		public static readonly BoomerKingBossStateID K_BOOMER_KING_ADVANCING = new BoomerKingBossStateID();
		public static readonly BoomerKingBossStateID K_BOOMER_KING_DYING = new BoomerKingBossStateID();
		public static readonly BoomerKingBossStateID K_BOOMER_KING_ATTACKING = new BoomerKingBossStateID();
		public static readonly BoomerKingBossStateID K_BOOMER_KING_SHOT = new BoomerKingBossStateID();
		
	}
	
	/// <summary>
	/// Uses the same one-instance-per-value pattern as the state IDs; these are the keys passed to
	/// AddTransition.
	/// </summary>
	public class BoomerKingBossTransition: ZombieFSM.ZombieTransition
	{
		protected BoomerKingBossTransition() {}
		public static readonly BoomerKingBossTransition K_BOOMER_KING_INIT = new BoomerKingBossTransition();
		public static readonly BoomerKingBossTransition K_BOOMER_KING_ENTER = new BoomerKingBossTransition();
		public static readonly BoomerKingBossTransition K_BOOMER_KING_ADVANCE = new BoomerKingBossTransition();
		public static readonly BoomerKingBossTransition K_BOOMER_KING_DEATH = new BoomerKingBossTransition();
		public static readonly BoomerKingBossTransition K_BOOMER_KING_ATTACK = new BoomerKingBossTransition();
		public static readonly BoomerKingBossTransition K_BOOMER_KING_HIT = new BoomerKingBossTransition();
	}

	/// <summary>
	/// Holds the boss still for m_enterDuration seconds while resetting it and panning the camera.
	/// </summary>
	public class BoomerKingBossInitState : ZombieFSM.InitState 
	{ 
		float m_enterDuration = 1.0f;
		
		public BoomerKingBossInitState(GameObject a_gameObject, ZombieData a_data) : base(a_gameObject, a_data) 
		{ 		
			stateID = BoomerKingBossStateID.K_BOOMER_KING_INITIALIZING;
			
			m_gameObject = a_gameObject; 
			m_data = a_data;
			m_enterDuration = 1.0f;
		}
		
		/// <summary>
		/// Revives the boss for a run. It restores main health and clears IsDead, and it
		/// reactivates every child HealthSystem at full health. It also re-enables every child
		/// collider, including inactive ones, which undoes what the dying state turns off.
		/// </summary>
		public override void DoOnEnterState() 
		{
			m_data.m_health.RestoreFullHealth();
			((BoomerKingBossData)m_data).IsDead = false;

            HealthSystem[] healthSys = m_gameObject.GetComponentsInChildren<HealthSystem>(true);
            foreach (HealthSystem h in healthSys)
            {
                h.gameObject.SetActive(true);   
                h.m_health.RestoreFullHealth();
            }

            Collider2D[] colliders = m_gameObject.transform.GetComponentsInChildren<Collider2D>(true);
            foreach (Collider2D c in colliders)
            {
                c.enabled = true;
            }

			CameraManager.Instance.PanTo();
		}
		
		/// <summary>
		/// Counts down from one second; once the timer reaches zero, the ENTER transition is
		/// requested.
		/// </summary>
		public override void DoUpdateState(GameObject a_gameObject)
		{  
			m_enterDuration-= Time.deltaTime;

			if(m_enterDuration <= 0)
				m_gameObject.GetComponent<BoomerKingBossControl>().SetTransition(BoomerKingBossTransition.K_BOOMER_KING_ENTER);
		}
	}
	
	public class BoomerKingBossEnterState : FSMState
	{
		private GameObject m_gameObject;
		private BoomerKingBossData m_data;
		private float waitTime;
		bool hasShakenCam = false;
		bool hasResetCam = false;

		private Animator m_puppetAnim;
		
		public BoomerKingBossEnterState(GameObject a_gameObject, ZombieData a_data) : base() 
		{ 		
			stateID = BoomerKingBossStateID.K_BOOMER_KING_ENTERING;
			
			m_gameObject = a_gameObject; 
			m_data = (BoomerKingBossData)a_data;

			// The spawn point is taken from the object's position when the state is built. Speed
			// is not recomputed here, so it still reflects the configured spawn position.
			m_data.m_spawnPoint = m_gameObject.transform.position;
		}
		
		/// <summary>
		/// Caches the first child Animator and raises OnEnter so the view plays its entry trigger.
		/// From here on every health change is routed to OnTakeDamage, which is what drives the hit
		/// budget.
		/// </summary>
		public override void DoOnEnterState() 
		{
			m_puppetAnim = m_gameObject.GetComponentInChildren<Animator>();

			m_data.HasEntered = true;

			m_data.m_health.OnHealthChange += m_data.OnTakeDamage;
		}
		
		public override void DoUpdateState(GameObject a_gameObject)
		{
			waitTime += Time.deltaTime;
			// Each camera effect fires once, 0.02 s and 0.3 s after the state began, guarded by
			// its flag.
			if(!hasShakenCam && waitTime >= 0.02f)
			{
				hasShakenCam = true;
				CameraManager.Instance.ShakeCamera(1.0f, 1.10f, 1.0f, 0.08f);
			}

			if(!hasResetCam && waitTime >= 0.3f)
			{
				hasResetCam = true;
				CameraManager.Instance.Reset();
			}
			// The state ends when the entry animation hands over to a layer-0 state tagged
			// walking, and the health bar is shown at that point.
			if(m_puppetAnim.GetCurrentAnimatorStateInfo(0).IsTag("walking")) 
			{
				m_gameObject.GetComponent<BoomerKingBossControl>().SetTransition(BoomerKingBossTransition.K_BOOMER_KING_ADVANCE);
				m_gameObject.GetComponent<BoomerKingBossView>().healthUI.gameObject.SetActive(true);
			}
		}
	}

	public class BoomerKingBossAdvanceState : FSMState
	{
		private GameObject m_gameObject;
		private BoomerKingBossData m_data;
		
		public BoomerKingBossAdvanceState(GameObject a_gameObject, ZombieData a_data) : base() 
		{ 		
			stateID = BoomerKingBossStateID.K_BOOMER_KING_ADVANCING;
			
			m_gameObject = a_gameObject; 
			m_data = (BoomerKingBossData)a_data;
		}
		
		/// <summary>
		/// Marks the boss intro as over in the zombie manager as soon as the walk begins.
		/// </summary>
		public override void DoOnEnterState() 
		{
			ZombieManager.Instance.BossIntroActive = false;
		}
		
		/// <summary>
		/// Checks in priority order: a pending hit first, then death, and otherwise the boss walks.
		/// Death is only checked once the counters agree, so the last hit's reaction plays before
		/// the dying state.
		/// </summary>
		public override void DoUpdateState(GameObject a_gameObject)
		{
			
			// HitRemaining runs ahead of CurrentHits when health crosses a step. Each pass through
			// the shot state closes the gap by one, so crossing two steps plays two hit reactions
			// in turn.
			if (m_data.HitRemaining != m_data.CurrentHits)
			{
				m_gameObject.GetComponent<BoomerKingBossControl>().SetTransition(BoomerKingBossTransition.K_BOOMER_KING_HIT);
			}
			else if (m_data.IsDead)
			{
				m_gameObject.GetComponent<BoomerKingBossControl>().SetTransition(BoomerKingBossTransition.K_BOOMER_KING_DEATH);
			}
			else
			{
				// Distance moved this frame: at Speed 0.5, modifier 1 and a 0.02 s frame, the boss
				// moves 0.01 units left.
				float moveDelta =  m_data.Speed * m_data.SpeedModifier * Time.deltaTime;
				// Confusion only counts down while walking, and IsConfused clears once the
				// remaining duration reaches zero or below.
				if(m_data.IsConfused)
				{
					m_data.m_confusedSpeedModifierDuration -= Time.deltaTime;
					m_data.IsConfused = m_data.m_confusedSpeedModifierDuration > 0.0f;
				}

				Vector3 pos = a_gameObject.transform.position;
				pos.x -= moveDelta;
				a_gameObject.transform.position = pos;

				// Only x is compared, so the target point's y and z have no effect on arrival.
				if (a_gameObject.transform.position.x <= m_data.m_targetPoint.x)
				{
					m_gameObject.GetComponent<BoomerKingBossControl>().SetTransition(BoomerKingBossTransition.K_BOOMER_KING_ATTACK);
				}
			}
		}
	}

	public class BoomerKingBossAttackState : FSMState
	{ 
		BoomerKingBossData m_data;
		float m_smashTime = 2.0f;
		
		public BoomerKingBossAttackState(GameObject a_gameObject, ZombieData a_data) : base() 
		{ 		
			stateID = BoomerKingBossStateID.K_BOOMER_KING_ATTACKING;
			m_data = (BoomerKingBossData)a_data;
		}
		
		/// <summary>
		/// Setting IsAtBarricade raises OnGameOver, which plays the view's attack trigger and
		/// informs the AI.
		/// </summary>
		public override void DoOnEnterState() 
		{
			m_data.IsAtBarricade = true;
		}

		/// <summary>
		/// The attack gets 2 seconds before PlayerLoss is called, and with no outgoing transition
		/// the boss stays in this state.
		/// </summary>
		public override void DoUpdateState(GameObject a_gameObject)
		{
            m_smashTime -= Time.deltaTime;
		    if (m_smashTime <= 0)
		    {
		        ZombieManager.Instance.PlayerLoss();
			}
		}
	}

	public class BoomerKingBossShotState : ZombieFSM.ShotState 
	{ 
		
		public BoomerKingBossShotState(GameObject a_gameObject, ZombieData a_data) : base(a_gameObject, a_data) 
		{ 		
			stateID = BoomerKingBossStateID.K_BOOMER_KING_SHOT;
			m_gameObject = a_gameObject; 
			m_data = a_data;
		}
		
		/// <summary>
		/// Each entry uses up one hit: ShowDamage lowers CurrentHits and raises OnBossDamage, which
		/// sets the view's Hit trigger. Only when both counters reach zero is the boss flagged
		/// dead, and the advancing state acts on that after this reaction ends.
		/// </summary>
		public override void DoOnEnterState() 
		{
			m_puppetAnim = m_gameObject.GetComponentInChildren<Animator>();
			
			BoomerKingBossData bkData = (BoomerKingBossData)m_data;
			bkData.ShowDamage();
			if(bkData.HitRemaining == 0 && bkData.CurrentHits == 0)
			{
				bkData.IsDead = true;
			}
		}
		
		/// <summary>
		/// Returns to advancing as soon as layer 0 is no longer in a state tagged hit.
		/// </summary>
		public override void DoUpdateState(GameObject a_gameObject)
		{
			if(!m_puppetAnim.GetCurrentAnimatorStateInfo(0).IsTag("hit")) 
			{
				m_gameObject.GetComponent<BoomerKingBossControl>().SetTransition(BoomerKingBossTransition.K_BOOMER_KING_ADVANCE);
			}
		}
	}

	public class BoomerKingBossDeathState : FSMState
	{
		private GameObject m_gameObject;
		private BoomerKingBossData m_data;
		float m_celebrateTime = 3.0f;
		
		public BoomerKingBossDeathState(GameObject a_gameObject, ZombieData a_data) : base() 
		{ 		
			stateID = BoomerKingBossStateID.K_BOOMER_KING_DYING;
			
			m_gameObject = a_gameObject; 
			m_data = (BoomerKingBossData)a_data;
		}
		
		/// <summary>
		/// Disabling every child collider means the boss no longer registers hits through them; the
		/// init state turns them back on.
		/// </summary>
		public override void DoOnEnterState() 
		{
            Collider2D[] colliders = m_gameObject.transform.GetComponentsInChildren<Collider2D>(true);
            foreach (Collider2D c in colliders)
            {
                c.enabled = false;
            }

			m_data.IsBossDead = true;
		}

		/// <summary>
		/// After 3 seconds the win is reported; like the attacking state, this state has no way
		/// out.
		/// </summary>
		public override void DoUpdateState(GameObject a_gameObject)
		{
		    m_celebrateTime -= Time.deltaTime;
		    if (m_celebrateTime <= 0)
		    {
		        ZombieManager.Instance.PlayerWin();
		    }
		}
	}
}

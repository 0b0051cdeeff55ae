/*
 * Holds the totem summoner boss's settings, events and the states of its state machine, all of
 * which share the one TotemSummonerBossData instance passed to their constructors. The init state
 * heals the boss and its child health systems, re-enables colliders, spawns a totem hand and,
 * after 2 seconds, requests the enter transition. The enter state shows the puppet, raises
 * OnEnter, shakes the camera once and moves to the powered state when the animator reaches
 * "power_idle". The powered state waits on a random timer and cycles through two attacks, then one
 * warp. The attack state fires the child projectile during its charge animation. The inactive
 * state waits for IsDead, and the death state raises OnBossDeath and then calls PlayerWin. Every
 * state moves on by asking TotemSummonerBossControl.SetTransition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using TotemSummonerBossFSM;

/// <summary>
/// Boss-specific ZombieData that adds movement timing, the spawned totems, minion and warp lists,
/// and write-only flags that raise boss events.
/// </summary>
[System.Serializable]
public class TotemSummonerBossData : ZombieData
{
	[Header("Totem Summoner Boss Data")]
	public float m_duration = 20f;
    public float m_shotDamageMod = 1.0f;
	public float m_minionSpawnRate = 1f;
    /// <summary>
    /// SpawnTotems in the init state appends one HandControl each time that state is entered.
    /// </summary>
    public List<HandControl> m_totems = new List<HandControl>();
	public Vector3 m_spawnPoint = new Vector3(8f, 0f, 0f);
	public Vector3 m_targetPoint = new Vector3(-2f, 0f, 0f);
	public List<BossToSpawn.MinionData> m_minionList;
	/// <summary>
	/// Warp destinations. The warp state reads them by index and needs at least one entry, because
	/// an empty list leads to indexing element 0.
	/// </summary>
	public List<Vector2> m_warpList;
	/// <summary>
	/// Reset to false by the init state and polled every frame by the inactive state to request the
	/// death transition.
	/// </summary>
	public bool IsDead;

	/// <summary>
	/// OnEnter is raised through HasEntered, OnBossDamage through ShowDamage and OnBossDeath
	/// through IsBossDead.
	/// </summary>
	public delegate void OnEnterAction();
	public delegate void OnBossDamageAction();
	public delegate void OnBossDeathAction();
	public event OnEnterAction OnEnter;
	
	public delegate void OnGameOverAction();
	public event OnGameOverAction OnGameOver;
	
	public event OnBossDamageAction OnBossDamage;
	public event OnBossDeathAction OnBossDeath;

	/// <summary>
	/// Replaces the inherited health object with a fresh ZombieData.Health.
	/// </summary>
	public TotemSummonerBossData() : base()
	{
		this.m_health = new ZombieData.Health();
	}

	/// <summary>
	/// Speed is recomputed from the x gap alone. Spawn x 10 with target x -2 gives 12 / 20 = 0.6. A
	/// spawn point left of the target gives a negative Speed.
	/// </summary>
	public void SetSpawnPoint(Vector3 a_position)
	{
		this.m_spawnPoint = a_position;
		float distance = m_spawnPoint.x - m_targetPoint.x;
		this.Speed = distance / m_duration;
	}

	/// <summary>
	/// Same formula as SetSpawnPoint, so either setter keeps Speed consistent with both points.
	/// </summary>
	public void SetTargetPoint(Vector3 a_position)
	{
		this.m_targetPoint = a_position;
		float distance = m_spawnPoint.x - m_targetPoint.x;
		this.Speed = distance / m_duration;
	}

	/// <summary>
	/// Write-only trigger. Assigning true raises OnEnter every time, and assigning false does
	/// nothing.
	/// </summary>
	public bool HasEntered
	{
		set
		{
			if (value && OnEnter != null){ OnEnter(); }
		}
	}

	/// <summary>
	/// Raises OnBossDamage when it has subscribers, and otherwise does nothing.
	/// </summary>
	public void ShowDamage() {
		if (OnBossDamage != null) { OnBossDamage(); }
	}

	/// <summary>
	/// Write-only trigger like HasEntered. Every true assignment raises OnBossDeath, and false is
	/// ignored.
	/// </summary>
	public bool IsBossDead
	{
		set
		{
			if (value && OnBossDeath != null){ OnBossDeath(); }
		}
	}
}

namespace TotemSummonerBossFSM
{
	/// <summary>
	/// State IDs for the boss. The constructor is protected, so these static fields are the only
	/// instances and each is a distinct object.
	/// </summary>
	public class TotemSummonerBossStateID : ZombieFSM.ZombieStateID
	{
		protected TotemSummonerBossStateID(){}
		public static readonly TotemSummonerBossStateID K_TOTEM_SUMMONER_INITIALIZING = new TotemSummonerBossStateID();
		public static readonly TotemSummonerBossStateID K_TOTEM_SUMMONER_ENTERING = new TotemSummonerBossStateID();
		public static readonly TotemSummonerBossStateID K_TOTEM_SUMMONER_POWERED = new TotemSummonerBossStateID();
		public static readonly TotemSummonerBossStateID K_TOTEM_SUMMONER_INACTIVE = new TotemSummonerBossStateID();
		public static readonly TotemSummonerBossStateID K_TOTEM_SUMMONER_DYING = new TotemSummonerBossStateID();
		public static readonly TotemSummonerBossStateID K_TOTEM_SUMMONER_ATTACKING = new TotemSummonerBossStateID();
		public static readonly TotemSummonerBossStateID K_TOTEM_SUMMONER_WARPING = new TotemSummonerBossStateID();
	}
	
	/// <summary>
	/// Transition keys for the boss, built the same way as the state IDs: each static field is its
	/// own instance.
	/// </summary>
	public class TotemSummonerBossTransition : ZombieFSM.ZombieTransition
	{
		protected TotemSummonerBossTransition(){}
		public static readonly TotemSummonerBossTransition K_TOTEM_SUMMONER_INIT = new TotemSummonerBossTransition();
		public static readonly TotemSummonerBossTransition K_TOTEM_SUMMONER_ENTER = new TotemSummonerBossTransition();
		public static readonly TotemSummonerBossTransition K_TOTEM_SUMMONER_POWER_UP = new TotemSummonerBossTransition();
		public static readonly TotemSummonerBossTransition K_TOTEM_SUMMONER_POWER_DOWN = new TotemSummonerBossTransition();
		public static readonly TotemSummonerBossTransition K_TOTEM_SUMMONER_DEATH = new TotemSummonerBossTransition();
		public static readonly TotemSummonerBossTransition K_TOTEM_SUMMONER_ATTACK = new TotemSummonerBossTransition();
		public static readonly TotemSummonerBossTransition K_TOTEM_SUMMONER_WARP = new TotemSummonerBossTransition();
	}

	/// <summary>
	/// Entry state that resets the boss, spawns its totem and hands off to the enter state after a
	/// delay.
	/// </summary>
	public class TotemSummonerBossInitState : ZombieFSM.InitState
	{
		float m_enterDuration = 1f;

		public TotemSummonerBossInitState(GameObject a_gameObject, ZombieData a_data) : base(a_gameObject, a_data)
		{
			this.stateID = TotemSummonerBossStateID.K_TOTEM_SUMMONER_INITIALIZING;
			this.m_gameObject = a_gameObject;
			this.m_data = a_data;

			// Overrides the field's initial 1 s, so the init state waits 2 s of frame time before
			// requesting the enter transition. The countdown is not reset in DoOnEnterState.
			m_enterDuration = 2f;
		}
		
		public override void DoOnEnterState()
		{
			// Restores the boss's own health and clears the death flag that the inactive state
			// polls.
			m_data.m_health.RestoreFullHealth();
			((TotemSummonerBossData)m_data).IsDead = false;
			
			Transform trans = m_gameObject.transform;
			// The z coordinate is replaced with the depth that LocationSystem derives from the
			// current y, while x and y are kept.
			float depth = LocationSystem.Instance.GetDepthPosition(trans.position.y);
			trans.position = new Vector3(trans.position.x, trans.position.y, depth);

			// Passing true includes inactive children, so parts switched off earlier are
			// reactivated and healed here.
			HealthSystem[] healthSystems = m_gameObject.GetComponentsInChildren<HealthSystem>(true);
			foreach (HealthSystem child in healthSystems)
			{
				child.gameObject.SetActive(true);
				child.m_health.RestoreFullHealth();
			}

			// Enable colliders
			Collider2D[] colliderComponents = m_gameObject.transform.GetComponentsInChildren<Collider2D>(true);
			foreach (Collider2D child in colliderComponents)
			{
				child.enabled = true;
			}
			
			// Target scripts stay disabled and the puppet stays hidden until later states change
			// them. The enter state re-shows the puppet, and the inactive state enables the
			// targets.
			SpawnTotems();
			m_gameObject.GetComponent<TotemSummonerBossControl>().SetTargetScriptsEnabled(false);
			m_gameObject.transform.Find("puppet").gameObject.SetActive(false);
		}

		public override void DoUpdateState(GameObject a_gameObject)
		{
			m_enterDuration -= Time.deltaTime;
			// The request is made on the first frame the countdown reaches zero or below.
			if (m_enterDuration <= 0)
			{
				m_gameObject.GetComponent<TotemSummonerBossControl>().SetTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_ENTER);
			}
		}
		
		/// <summary>
		/// Spawns one "totem_hand" zombie with 100 health and 0 attack strength at the fixed point
		/// (2, -0.4, 0), and records its HandControl in the shared data.
		/// </summary>
		private void SpawnTotems()
		{
			//spawn boss minions to guard from attack
			ZombieToSpawn totem = new ZombieToSpawn();
			totem.m_type = "totem_hand";
			totem.m_health = 100;
			totem.m_attackStrength = 0;
			
			GameObject newTotem = ZombieManager.Instance.SpawnZombie(totem, new Vector3(2.0f, -0.4f, 0f));
			((TotemSummonerBossData)m_data).m_totems.Add( newTotem.GetComponent<HandControl>() );
		}
	}

	/// <summary>
	/// Plays the boss intro: it shows the puppet, powers it up and waits for the power-idle
	/// animation before handing control to the powered state.
	/// </summary>
	public class TotemSummonerBossEnterState : FSMState
	{
		private GameObject m_gameObject;
		private TotemSummonerBossData m_data;
		private float waitTime = 0f;
		private bool hasShakenCam;
		private bool hasResetCam;
		private Animator m_puppetAnim;

		public TotemSummonerBossEnterState(GameObject a_gameObject, ZombieData a_data)
		{
			this.stateID = TotemSummonerBossStateID.K_TOTEM_SUMMONER_ENTERING;
			this.m_gameObject = a_gameObject;
			this.m_data = (TotemSummonerBossData)a_data;
			
			// The position at construction time is written straight into m_spawnPoint. This
			// bypasses SetSpawnPoint, so Speed is not recomputed.
			this.m_data.m_spawnPoint = m_gameObject.transform.position;
		}
		
		public override void DoOnEnterState()
		{
			// The puppet is activated before the Animator lookup, because GetComponentInChildren
			// skips inactive objects by default.
			m_gameObject.transform.Find("puppet").gameObject.SetActive(true);
			m_puppetAnim = m_gameObject.GetComponentInChildren<Animator>();
			m_puppetAnim.SetBool("Power", true);
			
			//trigger boss intro
			m_data.HasEntered = true;
		}
		
		public override void DoUpdateState(GameObject a_gameObject)
		{
			waitTime += Time.deltaTime;
			// The flag limits the shake to one per state instance. waitTime and the flag are never
			// reset, so re-entering this state does not shake again.
			if (!hasShakenCam && waitTime >= 0.02f) {
				hasShakenCam = true;
				CameraManager.Instance.ShakeCamera(1f, 1.1f, 1f, 0.08f);
			}
			
			// Polls animator layer 0 each frame. On the first frame it is in "power_idle", the
			// intro ends, power-up is requested and the health bar is shown.
			if (m_puppetAnim.GetCurrentAnimatorStateInfo(0).IsName("power_idle")) {
				//end boss intro
				ZombieManager.Instance.BossIntroActive = false;
				
				//move to next state
				m_gameObject.GetComponent<TotemSummonerBossControl>().SetTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_POWER_UP);

				//set healthbar visible
				m_gameObject.GetComponent<TotemSummonerBossView>().healthUI.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Idle phase between actions, which decides whether the next action is an attack or a warp.
	/// </summary>
	public class TotemSummonerBossPoweredState : FSMState
	{
		private GameObject m_gameObject;
		private TotemSummonerBossData m_data;
		private Animator m_puppetAnim;
		
		/// <summary>
		/// Persists across entries because the state object is reused. It counts attacks since the
		/// last warp.
		/// </summary>
		int m_attackCount = 0;
		float m_actionTimer = -1f;

		public TotemSummonerBossPoweredState(GameObject a_gameObject, ZombieData a_data)
		{
			this.stateID = TotemSummonerBossStateID.K_TOTEM_SUMMONER_POWERED;
			this.m_gameObject = a_gameObject;
			this.m_data = (TotemSummonerBossData)a_data;
			this.m_puppetAnim = m_gameObject.GetComponentInChildren<Animator>();
		}
		
		public override void DoOnEnterState()
		{
			// After two attacks the wait is 1–2 s before warping, and otherwise it is 2–3 s before
			// the next attack.
			if (m_attackCount >= 2)
				m_actionTimer = UnityEngine.Random.Range(1f, 2f);
			else
				m_actionTimer = UnityEngine.Random.Range(2f, 3f);
			
			m_gameObject.GetComponent<TotemSummonerBossControl>().SetTargetScriptsEnabled(false);
		}
		
		public override void DoUpdateState(GameObject a_gameObject)
		{
			// The confusion countdown runs here. IsConfused clears once the remaining duration
			// drops to zero or below.
			if (m_data.IsConfused) {
				m_data.m_confusedSpeedModifierDuration -= Time.deltaTime;
				m_data.IsConfused = m_data.m_confusedSpeedModifierDuration > 0f;
			}
			
			// SpeedModifier scales the countdown. For example, a modifier of 0.5 makes a 2 s timer
			// take 4 s, and a modifier of 0 stops it.
			m_actionTimer -= Time.deltaTime * m_data.SpeedModifier;
			
			// The cycle is: count 0 → attack (count 1), count 1 → attack (count 2), count 2 → warp
			// (count reset to 0). The count changes before the transition is requested.
			if (m_attackCount >= 2 && m_actionTimer <= 0f)
			{
				//warp to a new spot after a couple of attacks
				m_attackCount = 0;
				m_gameObject.GetComponent<TotemSummonerBossControl>().SetTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_WARP);
			}
			else if (m_attackCount < 2 && m_actionTimer <= 0f)
			{
				m_attackCount++;
				m_gameObject.GetComponent<TotemSummonerBossControl>().SetTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_ATTACK);
			}
		}
	}

	/// <summary>
	/// Moves the boss to a random spot from m_warpList, avoiding the current spot and, when
	/// possible, the previous one.
	/// </summary>
	public class TotemSummonerBossWarpState : FSMState
	{
		/// <summary>
		/// Indices into m_warpList, where -1 means no index yet. Between entries, m_nextIndex holds
		/// the spot the boss last warped to.
		/// </summary>
		private int m_nextIndex = -1;
		private int m_currIndex = -1;
		private int m_lastIndex = -1;
		GameObject m_gameObject;
		TotemSummonerBossData m_data;
		Animator m_puppetAnim;
		float m_warpTime;
		Vector3 startPos;

		public TotemSummonerBossWarpState(GameObject a_gameObject, ZombieData a_data)
		{
			this.stateID = TotemSummonerBossStateID.K_TOTEM_SUMMONER_WARPING;
			this.m_gameObject = a_gameObject;
			this.m_data = (TotemSummonerBossData)a_data;
			this.m_puppetAnim = m_gameObject.GetComponentInChildren<Animator>();
		}
		
		public override void DoOnEnterState()
		{
			//reset warp timer
			this.m_warpTime = 0f;
			//cache where the boss is currently and where the last spot was
			m_lastIndex = m_currIndex;
			// On the first entry the boss counts as being at index 0. On later entries the current
			// spot is the previous target.
			m_currIndex = m_nextIndex == -1 ? 0 : m_nextIndex;
			m_nextIndex = -1;
			
			//pick a next spot that is neither the current nor the last one, when the list has enough spots
			while (m_nextIndex == -1)
			{
				// Rejection sampling. With 3 or more spots the pick must differ from both the
				// current and the last spot. With 2 spots it only has to differ from the current
				// one, so the boss alternates. With 1 spot it is always 0. For example, with 4
				// spots, current 2 and last 1, only 0 or 3 is accepted.
				int newIndex = UnityEngine.Random.Range(0, m_data.m_warpList.Count);
				if (m_currIndex == -1 || newIndex != m_currIndex || m_data.m_warpList.Count < 2)
				{
					if (newIndex != m_lastIndex || m_data.m_warpList.Count < 3)
					{
						m_nextIndex = newIndex;
					}
				}
			}
			startPos = m_gameObject.transform.position;
		}
		
		/// <summary>
		/// Each frame moves a fraction of the remaining gap, where t = m_warpTime × 0.1 grows from
		/// 0 to 0.1, so the motion eases in. Once m_warpTime has reached its clamp of 1, which
		/// takes about 1 s, the boss snaps to the spot and requests power-up.
		/// </summary>
		public override void DoUpdateState(GameObject a_gameObject)
		{
			//lerp to the new warp spot
			Vector3 newPos = Vector3.Lerp(m_gameObject.transform.position, m_data.m_warpList[m_nextIndex], m_warpTime*0.1f);
			m_gameObject.transform.position = newPos;
			if (m_warpTime >= 1f)
			{
				//transition back to powered state
				m_gameObject.transform.position = m_data.m_warpList[m_nextIndex];
				m_gameObject.GetComponent<TotemSummonerBossControl>().SetTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_POWER_UP);
			}
			m_warpTime += Time.deltaTime;
			m_warpTime = Mathf.Clamp(m_warpTime, 0f, 1f);
		}
	}

	/// <summary>
	/// Charges an attack animation, launches the child projectile at a fixed point in that
	/// animation, then returns to the powered state.
	/// </summary>
	public class TotemSummonerBossAttackState : FSMState
	{
		GameObject m_gameObject;
		TotemSummonerBossData m_data;
		Animator m_puppetAnim;
		GameObject m_glowPfx;
		TotemSummonerProjectile m_projectile;
		float m_attackTimer = -1f;
		float m_smashTime = 2f;
		bool m_firedProjectile = false;

		public TotemSummonerBossAttackState(GameObject a_gameObject, ZombieData a_data)
		{
			this.stateID = TotemSummonerBossStateID.K_TOTEM_SUMMONER_ATTACKING;
			this.m_gameObject = a_gameObject;
			this.m_data = (TotemSummonerBossData)a_data;
			this.m_puppetAnim = m_gameObject.GetComponentInChildren<Animator>();
			// Both objects are looked up by child path once, at construction.
			m_glowPfx = m_gameObject.transform.Find("puppet/boss_mind_missile").gameObject;
			m_projectile = m_gameObject.transform.Find("boss_projectile").gameObject.GetComponent<TotemSummonerProjectile>();
			// The damage value is copied once here, so later changes to AttackStrength do not
			// reach the projectile.
			m_projectile.damage = m_data.AttackStrength;
		}
		
		/// <summary>
		/// The attack lasts a random 3–5 s. The animator speed is set to the current state's clip
		/// length divided by that time, which stretches the clip across it. For example, a 1.5 s
		/// clip with a 3 s timer gives a speed of 0.5.
		/// </summary>
		public override void DoOnEnterState()
		{
			m_firedProjectile = false;
			m_attackTimer = UnityEngine.Random.Range(3f, 5f);
			m_puppetAnim.SetTrigger("Charge");
			
			float clipLength = m_puppetAnim.GetCurrentAnimatorStateInfo(0).length;
			m_puppetAnim.speed = clipLength / m_attackTimer;
		}
		
		public override void DoUpdateState(GameObject a_gameObject)
		{
			m_attackTimer -= Time.deltaTime;
			if (m_puppetAnim.GetCurrentAnimatorStateInfo(0).IsName("power_attack_anticipation"))
			{
				// Fires once per entry, when the anticipation clip passes 75% of its normalized
				// time.
				if (m_puppetAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.75f && !m_firedProjectile)
				{
					// startPos must be set before activating the projectile, because its OnEnable
					// copies startPos into its local position.
					m_projectile.startPos = m_glowPfx.transform.localPosition;
					m_projectile.gameObject.SetActive(true);
					m_firedProjectile = true;
				}
			}
			
			// The state leaves only after the anticipation clip has ended and at most 0.5 s of the
			// timer remains. The animator speed is restored to 1 so other states play at their
			// normal rate.
			if (!m_puppetAnim.GetCurrentAnimatorStateInfo(0).IsName("power_attack_anticipation") && m_attackTimer <= 0.5f)
			{
				m_puppetAnim.speed = 1f;
				m_gameObject.GetComponent<TotemSummonerBossControl>().SetTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_POWER_UP);
			}
		}
	}

	/// <summary>
	/// Powered-down phase in which the target scripts are enabled and the state waits for the death
	/// flag.
	/// </summary>
	public class TotemSummonerBossInactiveState : FSMState
	{
		private GameObject m_gameObject;
		private TotemSummonerBossData m_data;
		private Animator m_puppetAnim;
		float m_countdown = 0f;
		
		public TotemSummonerBossInactiveState(GameObject a_gameObject, ZombieData a_data)
		{
			this.stateID = TotemSummonerBossStateID.K_TOTEM_SUMMONER_INACTIVE;
			this.m_gameObject = a_gameObject;
			this.m_data = (TotemSummonerBossData)a_data;
			this.m_puppetAnim = m_gameObject.GetComponentInChildren<Animator>();
		}
		
		public override void DoOnEnterState()
		{
			m_countdown = 0f;
			m_puppetAnim.SetBool("Power", false);
			// Enables the target scripts that the init and powered states disable.
			m_gameObject.GetComponent<TotemSummonerBossControl>().SetTargetScriptsEnabled(true);
		}
		
		public override void DoUpdateState(GameObject a_gameObject)
		{
			// The death transition is requested on every frame in which IsDead is true.
			if (m_data.IsDead)
			{
				m_gameObject.GetComponent<TotemSummonerBossControl>().SetTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_DEATH);
			}
			
			m_countdown += Time.deltaTime;
		}
	}

	/// <summary>
	/// Plays the death animation, makes the boss untouchable, raises OnBossDeath and calls
	/// PlayerWin after a delay.
	/// </summary>
	public class TotemSummonerBossDeathState : FSMState
	{
		private GameObject m_gameObject;
		private TotemSummonerBossData m_data;
		private Animator m_puppetAnim;
		/// <summary>
		/// Counted down from 3 s and never reset on entry.
		/// </summary>
		float m_celebrateTime = 3.0f;
		
		public TotemSummonerBossDeathState(GameObject a_gameObject, ZombieData a_data)
		{
			this.stateID = TotemSummonerBossStateID.K_TOTEM_SUMMONER_DYING;
			this.m_gameObject = a_gameObject;
			this.m_data = (TotemSummonerBossData)a_data;
			this.m_puppetAnim = m_gameObject.GetComponentInChildren<Animator>();
		}
		
		public override void DoOnEnterState()
		{
			m_puppetAnim.SetBool("Dead", true);

			 //Disable colliders
			Collider2D[] components = m_gameObject.transform.GetComponentsInChildren<Collider2D>(true);
			foreach (Collider2D child in components) {
				child.enabled = false;
			}
			
			// Raises OnBossDeath through the write-only setter.
			m_data.IsBossDead = true;
		}
		
		public override void DoUpdateState(GameObject a_gameObject)
		{
			m_celebrateTime -= Time.deltaTime;
			// ZombieManager.Instance.PlayerWin is called on each update once 3 s have passed in
			// this state.
			if (m_celebrateTime <= 0.0f) {
				ZombieManager.Instance.PlayerWin();
			}
		}
	}
}

/*
 * Controller for the totem summoner boss. It builds the boss data from a BossToSpawn and wires the
 * view and the optional AI to its events. Each unpaused frame it checks the hand totems in the
 * data. Once all of them have zero health while the boss is powered or attacking, it forces a
 * power-down. Shots are scaled by the boss's damage modifier. The state machine links init,
 * entering, powered, attacking, warping, inactive and dying.
 */
using UnityEngine;
using System.Collections.Generic; 
using TotemSummonerBossFSM;


public class TotemSummonerBossControl : ZombieControl 
{
	bool m_initialized;

	protected override void InitData (ZombieToSpawn a_zombieData)
	{
		// The casts require a_zombieData to be a BossToSpawn, and the spawn point uses the first
		// warp entry, so the warp list must not be empty.
		m_data = new TotemSummonerBossData();
		((TotemSummonerBossData)m_data).AttackStrength = a_zombieData.m_attackStrength;
		((TotemSummonerBossData)m_data).m_shotDamageMod = ((BossToSpawn)a_zombieData).m_shotDamageMod;
		((TotemSummonerBossData)m_data).m_minionList = ((BossToSpawn)a_zombieData).m_minionList;
		((TotemSummonerBossData)m_data).m_warpList = ((BossToSpawn)a_zombieData).m_warpPoints;
        ((TotemSummonerBossData)m_data).SetSpawnPoint((Vector3)((TotemSummonerBossData)m_data).m_warpList[0]);
		((TotemSummonerBossData)m_data).SetTargetPoint(((BossToSpawn)a_zombieData).m_targetPosition);
		
		
		
        ((TotemSummonerBossData)m_data).m_health.MaxHealth  = a_zombieData.m_health;
		
	}
	
	/// <summary>
	/// Order matters: the flag comes before the view listeners, which check it. The data is created
	/// before anything subscribes to its events, and the minion list is handed to the AI before
	/// ai.Init reads it.
	/// </summary>
	public override void Init ( ZombieToSpawn a_zombieData)
	{
		m_initialized = true;
		m_shooterTargets = GetTargetableShooterTargetScripts();
        // Passing true includes inactive children, such as targets switched off by
        // SetTargetScriptsEnabled.
        m_targets = GetComponentsInChildren<ITarget>(true);

        InitData(a_zombieData);
        InitViewListeners();
        InitHealthSystems();
		InitFSM();
		GetComponent<TotemSummonerBossView>().Init();
		TotemSummonerBossAI ai = GetComponent<TotemSummonerBossAI>();

		// The AI is optional. When present, it follows the boss's entry, game-over and death
		// events from the data.
		if(ai != null)
        {
			
			((TotemSummonerBossData)m_data).OnEnter +=new TotemSummonerBossData.OnEnterAction(ai.OnEnter);
			((TotemSummonerBossData)m_data).OnBossDamage +=new TotemSummonerBossData.OnBossDamageAction(ai.OnShowDamage);
            ((TotemSummonerBossData)m_data).OnGameOver += new TotemSummonerBossData.OnGameOverAction(ai.OnGameOver);
			((TotemSummonerBossData)m_data).m_health.OnDead +=new ZombieData.Health.DeathAction(ai.OnBossDeath);
			
			ai.m_minionList = ((TotemSummonerBossData)m_data).m_minionList;
			ai.Init();
			
		}
		
		
		m_initialized = true;
	}
	
	protected override void DisableViewListeners()
    {
		// The guard avoids using m_data before Init has created it.
		if(m_initialized)
		{
	        TotemSummonerBossView view = GetComponent<TotemSummonerBossView>();

	        ((TotemSummonerBossData)m_data).OnEnter -=new TotemSummonerBossData.OnEnterAction(view.OnEnter);
	        ((TotemSummonerBossData)m_data).OnBossDamage -=new TotemSummonerBossData.OnBossDamageAction(view.OnShowDamage);
		    ((TotemSummonerBossData)m_data).OnGameOver -= new TotemSummonerBossData.OnGameOverAction(view.OnGameOver);
		    ((TotemSummonerBossData)m_data).OnConfused -=new ZombieData.OnIsConfuseAction(view.OnConfused);

	        ((TotemSummonerBossData)m_data).m_health.OnShot -=new ZombieData.Health.ShotAction(view.OnShot);
	        ((TotemSummonerBossData)m_data).m_health.OnDead -=new ZombieData.Health.DeathAction(view.OnDeath);
	        ((TotemSummonerBossData)m_data).m_health.OnHealthChange -= new ZombieData.Health.HealthChangeAction(view.UpdateHealthUI);
		}
		
    }

    protected override void InitViewListeners()
    {
		if(m_initialized)
		{
	        TotemSummonerBossView view = GetComponent<TotemSummonerBossView>();
	        ((TotemSummonerBossData)m_data).OnEnter +=new TotemSummonerBossData.OnEnterAction(view.OnEnter);
		    ((TotemSummonerBossData)m_data).OnBossDamage +=new TotemSummonerBossData.OnBossDamageAction(view.OnShowDamage);
		    ((TotemSummonerBossData)m_data).OnGameOver += new TotemSummonerBossData.OnGameOverAction(view.OnGameOver);
		    ((TotemSummonerBossData)m_data).OnConfused +=new ZombieData.OnIsConfuseAction(view.OnConfused);

            ((TotemSummonerBossData)m_data).m_health.OnShot +=new ZombieData.Health.ShotAction(view.OnShot);
            ((TotemSummonerBossData)m_data).m_health.OnDead +=new ZombieData.Health.DeathAction(view.OnDeath);
            ((TotemSummonerBossData)m_data).m_health.OnHealthChange +=new ZombieData.Health.HealthChangeAction(view.UpdateHealthUI);
		}
        
    }

    void Update()
    {
		if (!GameplayStateManager.Instance.Paused) 
		{
			// CHECK THE TOTEM STATUS
			List<HandControl> totemList = ((TotemSummonerBossData)m_data).m_totems;
			// An empty totem list counts as not defeated, so a boss without totems never powers
			// down here.
			bool totemsDefeated = totemList.Count == 0 ? false : true;
			for (int i = 0; i < totemList.Count; i++)
			{
				if (!totemList[i].m_data.m_health.IsZero())
				{
					totemsDefeated = false;
				}
			}
			if (totemsDefeated)
			{
				// Only the powered and attacking states are forced down; other states are left
				// alone.
				if (m_fsm.CurrentStateID == TotemSummonerBossStateID.K_TOTEM_SUMMONER_POWERED ||
					m_fsm.CurrentStateID == TotemSummonerBossStateID.K_TOTEM_SUMMONER_ATTACKING)
				{
					m_fsm.DoTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_POWER_DOWN);
				}
			}
			// The current state updates every unpaused frame, after the totem check.
			m_fsm.CurrentState.DoUpdateState(gameObject);
		}
    }

    public override void Shot(IBullet a_bullet)
    {			
		// Example: damage 10 with modifier 0.5 gives 5. The int cast truncates, so 3 with 0.25
		// gives 0.
		a_bullet.Damage =(int)(a_bullet.Damage*((TotemSummonerBossData)m_data).m_shotDamageMod);
        m_data.m_health.Shot(a_bullet);
		((TotemSummonerBossData)m_data).ShowDamage();

        // The bullet's own OnShot runs only when the boss survives the hit.
        if (m_data.m_health.IsZero())
        {
            m_fsm.DoTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_DEATH);
        }
        else
        {
            a_bullet.OnShot(this.gameObject);
        }
    }

    public override void HitByExplosion(IExplosion a_explosion)
    {
        // Explosions reduce health only and start no state transition.
        m_data.m_health.HitByExplosion(a_explosion);
    }

	/// <summary>
	/// Empty, so the boss does nothing through this barrier-attack override.
	/// </summary>
	public override void DoAttackBarrier(BarrierControl a_barrier)
    {
	}
	
	/// <summary>
	/// Powered can attack, warp or power down. Attacking and warping return to powered, and
	/// attacking can also power down. Inactive can power up again or die. The death state has no
	/// exits.
	/// </summary>
	protected override void InitFSM()
    {
		m_initState = new TotemSummonerBossInitState(gameObject, m_data);
		m_initState.AddTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_ENTER, TotemSummonerBossStateID.K_TOTEM_SUMMONER_ENTERING);
		
		TotemSummonerBossEnterState enterState = new TotemSummonerBossEnterState(gameObject, m_data);
		enterState.AddTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_POWER_UP, TotemSummonerBossStateID.K_TOTEM_SUMMONER_POWERED);
		
		TotemSummonerBossPoweredState poweredState = new TotemSummonerBossPoweredState(gameObject, m_data);
		poweredState.AddTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_ATTACK, TotemSummonerBossStateID.K_TOTEM_SUMMONER_ATTACKING);
		poweredState.AddTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_WARP, TotemSummonerBossStateID.K_TOTEM_SUMMONER_WARPING);
		poweredState.AddTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_POWER_DOWN, TotemSummonerBossStateID.K_TOTEM_SUMMONER_INACTIVE);
		
		TotemSummonerBossInactiveState inactiveState = new TotemSummonerBossInactiveState(gameObject, m_data);
		inactiveState.AddTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_DEATH, TotemSummonerBossStateID.K_TOTEM_SUMMONER_DYING);
		inactiveState.AddTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_POWER_UP, TotemSummonerBossStateID.K_TOTEM_SUMMONER_POWERED);
		
		TotemSummonerBossWarpState warpState = new TotemSummonerBossWarpState(gameObject, m_data);
		warpState.AddTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_POWER_UP, TotemSummonerBossStateID.K_TOTEM_SUMMONER_POWERED);
		
		TotemSummonerBossAttackState attackState = new TotemSummonerBossAttackState(gameObject, m_data);
		attackState.AddTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_POWER_UP, TotemSummonerBossStateID.K_TOTEM_SUMMONER_POWERED);
		attackState.AddTransition(TotemSummonerBossTransition.K_TOTEM_SUMMONER_POWER_DOWN, TotemSummonerBossStateID.K_TOTEM_SUMMONER_INACTIVE);
		
		TotemSummonerBossDeathState deathState = new TotemSummonerBossDeathState(gameObject, m_data);
		
		m_fsm = new FSMSystem();
		
		m_fsm.AddState(m_initState);
		m_fsm.AddState(enterState);
		m_fsm.AddState(poweredState);
		m_fsm.AddState(inactiveState);
		m_fsm.AddState(warpState);
		m_fsm.AddState(attackState);
		m_fsm.AddState(deathState);
    }
	
	/// <summary>
	/// Toggles the active flag of each shooter target gathered in Init.
	/// </summary>
	public void SetTargetScriptsEnabled(bool enabled)
	{
		foreach(ShooterTargetScript target in m_shooterTargets)
		{
			target.gameObject.SetActive(enabled);
		}
	}
}

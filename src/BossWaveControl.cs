/*
 * A ZombieControl with no body: it ignores shots, explosions, confusion and barriers, and it
 * registers no view listeners. It only runs a four-state machine of init, spawning, finish
 * spawning and ended, which is ticked on each unpaused frame.
 */
using UnityEngine;

using BossWaveFSM;
using MsgPack;

public class BossWaveControl : ZombieControl 
{
    protected override void InitData(ZombieToSpawn a_zombieData)
    {
        // The spawn data is ignored, and the wave starts from a fresh BossWaveData.
        m_data = new BossWaveData();
    }

    public override void Init(ZombieToSpawn a_zombieData)
    {
		InitData(a_zombieData);
		InitViewListeners();
		InitFSM();
    }
	
	protected override void InitViewListeners()
	{}

	protected override void DisableViewListeners()
	{}
	
	#region Behaviours
	void Update()
	{
		if(!GameplayStateManager.Instance.Paused)
			m_fsm.CurrentState.DoUpdateState(gameObject);
	}
	#endregion

	public override void Shot(IBullet a_bullet)
	{}

	public override void HitByExplosion(IExplosion a_explosion)
	{}

	public override void DoConfuse(float a_movementSpeed, float a_duration)
	{}

	public override void DoAttackBarrier(BarrierControl a_barrier) {}

	#region FSM

	/// <summary>
	/// Each state has at most one way out, forming a straight line from init to ended, and the
	/// ended state adds none. The starting state's enter hook is called here directly rather than
	/// through a transition.
	/// </summary>
	protected override void InitFSM()
	{
		m_initState = new BossWaveInitState(gameObject, m_data);
		m_initState.AddTransition(BossWaveTransition.K_BOSS_WAVE_SPAWN, BossWaveStateID.K_BOSS_WAVE_SPAWNING);
		
		BossWaveSpawningState spawningState = new BossWaveSpawningState(gameObject, m_data);
		spawningState.AddTransition(BossWaveTransition.K_BOSS_WAVE_FINISHSPAWN, BossWaveStateID.K_BOSS_WAVE_FINISHSPAWNING);
		
		BossWaveFinishSpawningState finishSpawningState = new BossWaveFinishSpawningState(gameObject, m_data);
		finishSpawningState.AddTransition(BossWaveTransition.K_BOSS_WAVE_END, BossWaveStateID.K_BOSS_WAVE_ENDED);
		
		BossWaveEndState endedState = new BossWaveEndState(gameObject, m_data);
		
		m_fsm = new FSMSystem();
		m_fsm.AddState(m_initState);
		m_fsm.AddState(spawningState);
		m_fsm.AddState(finishSpawningState);
		m_fsm.AddState(endedState);

		m_fsm.CurrentState = m_initState;
		m_fsm.CurrentState.DoOnEnterState();
	}

	#endregion
}

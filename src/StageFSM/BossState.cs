/*
 * Runs a boss fight. On entry it resets the spawn system, spawns the boss and, for a boss wave,
 * starts spawning from the cached zombie type data. Each update picks the outcome: the fight is
 * lost as soon as any barrier is inactive. Once no zombies remain, HasBossWon gives K_LOSE and
 * HasBossLoss gives K_WIN; if neither is set, the fight keeps waiting. Restarting is allowed only
 * while this state is active.
 */
using UnityEngine;

namespace StageFSM
{
	public class BossState : FSMState
	{
		StageData m_data;

		public bool bossStarted;

		public BossState( StageData a_data )
		{
			stateID = StageStateID.K_BOSS_IN_PROGRESS;
			m_data = a_data;
			bossStarted = true;
		}

		public override void DoOnEnterState ()
		{
			Debug.Log ("Enter boss state");

			// The spawn system is reset before the boss spawns so leftovers from the regular wave
			// do not carry over.
			m_data.m_spawnSystem.GetComponent<SpawnSystemControl>().Reset();
			SoundManager.Instance.TransitionToBossFight();

			ZombieManager.Instance.SpawnBoss();




			if( ZombieManager.Instance.isZombieBossWave )
			{
				m_data.m_spawnSystem.GetComponent<SpawnSystemControl>().InitBossWave( m_data.m_zombieTypeData );
				m_data.m_spawnSystem.GetComponent<SpawnSystemControl>().StartSpawnSystem();
			}

			m_data.m_canRestart = true;
		}

		public override void DoUpdateState( GameObject a_gameObject)
		{
			// we lost?
			foreach( GameObject barrier in m_data.m_barriers )
				if( !barrier.activeInHierarchy )
				{
					// boss lose
					m_data.m_beatBoss = false;

					a_gameObject.GetComponent<StageManager>().SetTransition( StageTransition.K_LOSE );
				}

			// The result is only decided once the field is empty. Until one of the boss flags is
			// set, no transition is made.
			if (!ZombieManager.Instance.IsAnyZombiesRemaining())
			{
				if (ZombieManager.Instance.HasBossWon)
				{
					// boss lose
					m_data.m_beatBoss = false;

					a_gameObject.GetComponent<StageManager>().SetTransition( StageTransition.K_LOSE );
				}
				else if (ZombieManager.Instance.HasBossLoss)
				{
					// boss win
					m_data.m_beatBoss = true;

					a_gameObject.GetComponent<StageManager>().SetTransition( StageTransition.K_WIN );
				}
			}
		}

		public override void DoOnExitState ()
		{
			m_data.m_canRestart = false;
			ZombieManager.Instance.BossIntroActive = false;
		}

	}
}

/*
 * Boss-wave state that polls the stage's spawn system each frame and requests
 * K_BOSS_WAVE_FINISHSPAWN from BossWaveControl once its spawner reports no zombies remaining.
 */
using UnityEngine;

namespace BossWaveFSM
{
	public class BossWaveSpawningState : FSMState
	{
		public BossWaveSpawningState(GameObject a_gameObject
			, ZombieData a_data)
		{
			stateID = BossWaveStateID.K_BOSS_WAVE_SPAWNING;	
		}
		
		public override void DoOnEnterState()
		{
			
		}
		
		public override void DoUpdateState(GameObject a_gameObject)
		{
			// The spawner is reached through StageManager's spawn system object, so that object
			// needs a SpawnSystemControl with a spawner.
			bool hasZombiesRemaining = StageManager.Instance.m_data.m_spawnSystem.GetComponent<SpawnSystemControl>().m_data.m_spawner.HasZombiesRemaining();
			
			if(!hasZombiesRemaining)
			{
				a_gameObject.GetComponent<BossWaveControl>().SetTransition(BossWaveTransition.K_BOSS_WAVE_FINISHSPAWN);	
			}
		}
	}
}

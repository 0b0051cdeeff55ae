using UnityEngine;

namespace BossWaveFSM
{
	/// <summary>
	/// Entered once spawning has run out of zombies to queue.
	/// </summary>
	public class BossWaveFinishSpawningState : FSMState
	{
		public BossWaveFinishSpawningState(GameObject a_gameObject
			, ZombieData a_data)
		{
			stateID = BossWaveStateID.K_BOSS_WAVE_FINISHSPAWNING;
		}
		
		public override void DoOnEnterState()
		{
			// Clears the boss intro flag on entry, before any check on live zombies.
			ZombieManager.Instance.BossIntroActive = false;
		}
		
		/// <summary>
		/// Moves to the end state once the zombie manager has no active zombies (or is not ready).
		/// </summary>
		public override void DoUpdateState(GameObject a_gameObject)
		{	
			if(!ZombieManager.Instance.HasActiveZombies())
			{
				a_gameObject.GetComponent<BossWaveControl>().SetTransition(BossWaveTransition.K_BOSS_WAVE_END);	
			}	
		}
	}
}

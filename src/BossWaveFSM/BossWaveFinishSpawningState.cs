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
		/// Moves to the end state based on the active list in the zombie manager.
		/// </summary>
		public override void DoUpdateState(GameObject a_gameObject)
		{	
			if(!ZombieManager.Instance.IsActiveListEmpty())
			{
				a_gameObject.GetComponent<BossWaveControl>().SetTransition(BossWaveTransition.K_BOSS_WAVE_END);	
			}	
		}
	}
}

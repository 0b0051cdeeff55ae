/*
 * Shows upgrades between stages. On entry it raises OnShowUpgrades, clears zombies, hides barriers
 * and switches to menu sound. It then waits until BackgroundSceneManager is no longer active.
 * After that it restores survivors and barriers, resets zombies and the spawn system, and takes
 * K_READY.
 */
using UnityEngine;

namespace StageFSM
{
	public class UpgradeState : FSMState
	{
		StageData m_data;
		public UpgradeState( StageData a_data )
		{
			stateID = StageStateID.K_UPGRADE;
			m_data = a_data;
		}

		public override void DoOnEnterState ()
		{
			m_data.IsUpgradesAvailable = true;
			// Zombies are reset both on entry and before leaving, so none spawned during the wait
			// carry over.
			ZombieManager.Instance.Reset();
			foreach( GameObject barrier in m_data.m_barriers )
			{
				barrier.SetActive( false );
			}

			SoundManager.Instance.TransitionToMenu();
		}

		public override void DoUpdateState (GameObject a_gameObject)
		{
			// Polled every frame; the transition waits for the background manager to report it is
			// no longer active.
			if( !BackgroundSceneManager.Instance.IsActive )
			{
				SurvivorGroupManager.Instance.ResetAllSurvivors();
				foreach( GameObject barrier in m_data.m_barriers )
				{
					barrier.SetActive( true );
				}
				ZombieManager.Instance.Reset();
				m_data.m_spawnSystem.GetComponent<SpawnSystemControl>().Reset();
				a_gameObject.GetComponent<StageManager>().SetTransition( StageTransition.K_READY );
			}
		}
	}
}

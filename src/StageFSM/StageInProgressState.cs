/*
 * Runs a regular wave. On entry it starts the spawn system, in tutorial mode with input disabled
 * when the initial tutorial is ready, and allows restarts. Each update checks for the end: an
 * empty field wins the wave, then takes K_BEGIN if a boss is pending or K_WIN if not. Any inactive
 * barrier while zombies remain gives K_LOSE.
 */
using UnityEngine;

namespace StageFSM
{
	public class StageInProgressState : FSMState
	{
		StageData m_data;

		public StageInProgressState( StageData a_data )
		{
			stateID = StageStateID.K_STAGE_IN_PROGRESS;
			m_data = a_data;
		}

		public override void DoOnEnterState ()
		{
			if( TutorialManager.Instance.ReadyForInitialTutorial )
			{
				// Input is switched off only for the tutorial spawn; nothing in this state
				// switches it back on.
				GameAppStateManager.Instance.m_input.SetInputEnabled( false );
				m_data.m_spawnSystem.GetComponent<SpawnSystemControl>().StartTutorialSpawnSystem();
			}
			else
			{
				m_data.m_spawnSystem.GetComponent<SpawnSystemControl>().StartSpawnSystem();
			}
			
			TutorialManager.Instance.StageStarted();
			DamageStatsManagerScript.Instance.StartDamageStatCollection();

			SoundManager.Instance.TransitionToLevel();

			m_data.m_lastStagePlayed = LocalPlayer.Instance.currentStage;

			// can restart from this state onwards
			m_data.m_canRestart = true;
		}

		public override void DoUpdateState( GameObject a_gameObject)
		{
			// The win check comes first, so an inactive barrier in the frame the last zombie dies
			// still counts as a win.
			if( !ZombieManager.Instance.IsAnyZombiesRemaining() )
			{
				// we won!
				m_data.m_beatWave = true;

				// check, boss wave?
				if( ZombieManager.Instance.HasPendingBoss() )
				{
					// A pending boss reuses K_BEGIN, the same transition LoadingStageState takes.
					a_gameObject.GetComponent<StageManager>().SetTransition( StageTransition.K_BEGIN );
				}
				else
				{
					a_gameObject.GetComponent<StageManager>().SetTransition( StageTransition.K_WIN );
				}

			}
			else
			{
				// we lost?
				foreach( GameObject barrier in m_data.m_barriers )
					if( !barrier.activeInHierarchy )
					{
						m_data.m_beatWave = false;
						a_gameObject.GetComponent<StageManager>().SetTransition( StageTransition.K_LOSE );
					}
			}
			
		}

		public override void DoOnExitState ()
		{
			// can no longer restart
			m_data.m_canRestart = false;
		}

	}
}

/*
 * First stage state. It sets up the background for night-time gameplay on entry and waits until
 * SurvivorGroupManager has no survivors left to load. It then starts the run and shows upgrades,
 * which raises both events, and takes K_READY.
 */
using UnityEngine;

namespace StageFSM
{
	public class InitState : FSMState
	{
		StageData m_data;

		public InitState( StageData a_data )
		{
			stateID = StageStateID.K_INIT;
			m_data = a_data;
		}

		public override void DoOnEnterState ()
		{
			// Guarded because the background manager may not exist; the other managers are used
			// without a check.
			if( BackgroundSceneManager.Instance )
			{
				BackgroundSceneManager.Instance.SetLayerForGameplay( true );
				BackgroundSceneManager.Instance.Initialize();
				BackgroundSceneManager.Instance.SetNightTime();
			}
		}

		/// <summary>
		/// Polls every frame, so the run starts on the first frame that the survivor count reaches
		/// 0 or below.
		/// </summary>
		public override void DoUpdateState (GameObject a_gameObject )
		{
			if( SurvivorGroupManager.Instance.SurvivorStillToLoad <= 0 )
			{
				m_data.IsOnRun 				= true;
				m_data.IsUpgradesAvailable 	= true;

				if (TutorialManager.Instance.ReadyForInitialTutorial)
				{
					TutorialManager.Instance.SkipNightTime();
				}

				a_gameObject.GetComponent<StageManager>().SetTransition( StageTransition.K_READY );
			}
		}
	}
}

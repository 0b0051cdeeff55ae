/*
 * Waits out the reset transition after a failed stage. On entry it raises OnStageReset with
 * m_resetTransition and counts that time down. Then it restores survivors and barriers, resets
 * zombies and the spawn system, raises OnStageResetFinish, and takes K_UPGRADE.
 */
using UnityEngine;

namespace StageFSM
{
	public class ResetState : FSMState
	{
		StageData m_data;

		float transitionTime = 0.0f;

		public ResetState( StageData a_data )
		{
			stateID = StageStateID.K_RESTART_STAGE;
			m_data = a_data;
		}


		public override void DoOnEnterState ()
		{
			m_data.IsStageResetting = true;

			transitionTime = m_data.m_resetTransition;
		}

		public override void DoUpdateState (GameObject a_gameObject)
		{
			// With the default 0.5 s and 60 frames per second, the cleanup runs on about the 30th
			// update.
			transitionTime -= Time.deltaTime;

			if (transitionTime <= 0)
			{

				SurvivorGroupManager.Instance.ResetAllSurvivors();
				foreach( GameObject barrier in m_data.m_barriers )
				{
					// Barriers are reactivated so the next stage does not start already lost,
					// since the play states treat an inactive barrier as a loss.
					barrier.SetActive( true );
				}
				ZombieManager.Instance.Reset();
				m_data.m_spawnSystem.GetComponent<SpawnSystemControl>().Reset();

				m_data.IsStageResetting = false;

				if (TutorialManager.Instance.ReadyForInitialTutorial)
				{
					TutorialManager.Instance.SkipNightTime();
				}

				a_gameObject.GetComponent<StageManager>().SetTransition( StageTransition.K_UPGRADE );
			}
		}
	}
}

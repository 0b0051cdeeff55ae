/*
 * Short step that switches the scene to daytime play, then leaves on the first update by taking
 * K_BEGIN.
 */
using UnityEngine;
using MsgPack;
using UnityEngine.EventSystems;

namespace StageFSM
{
	public class LoadingStageState : FSMState
	{
		StageData	m_data;
		public LoadingStageState( StageData a_data )
		{
			stateID = StageStateID.K_LOAD_STAGE;
			m_data = a_data;
		}

		public override void DoOnEnterState ()
		{
			// Raises OnEnterStage with m_transitionToDay, the same duration passed to the
			// background transition below.
			m_data.IsStagePlaying = true;

			// Turns 2D raycasts from the main camera back on; PreStageState's constructor and the
			// end-of-stage states switch them off.
			Camera.main.GetComponent<Physics2DRaycaster>().enabled = true;

			BackgroundSceneManager.Instance.TransitionToDay( m_data.m_transitionToDay );
			LocationSystem.Instance.ResetAvailibleSpawnPositions();
		}

		public override void DoUpdateState (GameObject a_gameObject)
		{
			a_gameObject.GetComponent<StageManager>().SetTransition( StageTransition.K_BEGIN );
		}


	}
}

/*
 * Ends a lost stage. On entry it makes survivors run away, fades the vignette and raises the
 * pre-reset event. Once no coins are active, it switches the scene to night and sends
 * completedStage with a lost result once, with a 6 s resend registered. When any server reply has
 * arrived, it clears the pre-reset flag, disables camera raycasts and takes K_RESET.
 */
using UnityEngine;
using MsgPack;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace StageFSM
{
	public class StageFailedState : FSMState
	{
		float 		m_waitTime = 0.0f;
		bool		m_requestSent = false;
		/// <summary>
		/// Set by both the success and failure handlers, so a server error still lets the stage
		/// reset.
		/// </summary>
		bool 		serverResponseRecieved = false;

		StageData m_data;

		ServerFailureHandler.FailSafeDelegate m_interruptEvent;

		public StageFailedState( StageData a_data )
		{
			stateID = StageStateID.K_FAILED;
			m_data = a_data;
		}

		public override void DoOnEnterState ()
		{
			MessengerManager.OnStageCompleted(m_data);

			// Zero wait, so only the coin check gates the first update.
			m_waitTime 		= 0.0f;
			m_requestSent 	= false;
			serverResponseRecieved = false;

			SurvivorGroupManager.Instance.Runaway();
			DamageStatsManagerScript.Instance.EndDamageStatCollection();

			UIManager.Instance.m_vignetteFade.FadeOut(0.5f);

			TutorialManager.Instance.StageFailed();

			m_data.IsStagePreResetting = true;			
		}
		
		public override void DoUpdateState (GameObject a_gameObject)
		{
			m_waitTime -= Time.deltaTime;
			if ( m_waitTime <= 0 && CoinManager.Instance.GetComponentsInChildren<CoinScript>(false).Length== 0) {
				if ( m_data.IsStagePlaying ) {
					m_data.IsStagePlaying = false;

					BackgroundSceneManager.Instance.TransitionToNight( m_data.m_transitionToNight );
				}

				if ( !m_requestSent ) {
					m_interruptEvent =  ServerFailureHandler.Instance.RegisterForBackup (ResendServerRequest, 6.0f);
					
					m_requestSent 	= true;
					
					ConnectionManager.Instance.Request( "completedStage", ServerRequestUtils.BuildLevelComplete( m_data, false ), LevelFailedServerSuccess, LevelFailedServerFailure );
				} else if ( !m_data.IsStagePlaying && serverResponseRecieved) {
					m_data.IsStagePreResetting = false;
					
					Camera.main.GetComponent<Physics2DRaycaster>().enabled = false;
					
					a_gameObject.GetComponent<StageManager>().SetTransition( StageTransition.K_RESET );
				} 
			}
		}
		
		private void ResendServerRequest( Playground.Error _error ) {
			ConnectionManager.Instance.Request( "completedStage", ServerRequestUtils.BuildLevelComplete( m_data, false ), LevelFailedServerSuccess, LevelFailedServerFailure );
		}
		
		void LevelFailedServerSuccess( MessagePackObjectDictionary response ) {
			if (m_interruptEvent != null)
			{
				m_interruptEvent (Playground.Error.GENERIC);
			}
			
			Debug.Log( "StageFailedState::LevelFailedServerSuccess() response from server: " + response.PrettyPrint() );
			serverResponseRecieved = true;
			
			foreach(KeyValuePair<int,SurvivorStageProperties> survivor in LocalPlayer.Instance.team)
			{
				if(survivor.Value.active.stageUses != null)
				{
					survivor.Value.active.stageUses.Clear();
				}
			}
		}
		
		void LevelFailedServerFailure( Playground.Error error ) {
			if (m_interruptEvent != null)
			{
				m_interruptEvent (Playground.Error.GENERIC);
			}
			
			Debug.Log( "StageFailedState::LevelFailedServerFailure() response from server ERROR: " + error );
			serverResponseRecieved = true;
		}
	}
}

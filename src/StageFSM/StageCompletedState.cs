/*
 * Ends a won stage in two phases. On entry it pays the win bonus, records the stage and sends
 * analytics, then waits 1.9 s and for every coin to be collected. Next it switches the scene out
 * of play and sends completedStage once, with a 6 s resend registered with ServerFailureHandler.
 * Either server reply starts a 1 s victory walk. After the walk the state takes K_AWARD_CRATES if
 * crates were returned, otherwise K_UPGRADE.
 */
using UnityEngine;
using System.Collections;
using MsgPack;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace StageFSM
{
	public class StageCompletedState : FSMState
	{
		private float m_waitTime = 0.0f;
		private float m_waitTimeAfterServer = 0.0f;
		private bool  m_waitForVictoryWalk = false;
		private float m_waitTimeForVictoryWalk = 0.0f;
		/// <summary>
		/// Length in seconds of the wait between the server reply and the next transition.
		/// </summary>
		private const float k_victoryWalkTime = 1.0f; 

		bool	m_requestSent = false;

		StageData m_data;

		ServerFailureHandler.FailSafeDelegate m_interruptEvent;

		public StageCompletedState( StageData a_data )
		{
			stateID = StageStateID.K_COMPLETED;
			m_data = a_data;
		}

		public override void DoOnEnterState ()
		{
			Debug.Log( "Entered stage complete state" );

			MessengerManager.OnStageCompleted(m_data);

			// Coins are sped up to arrive in half this time: 1.9 / 2 = 0.95 s.
			m_waitTime = 1.9f; // to account for server timings
			m_waitTimeAfterServer = 0;
			m_requestSent = false;

			DamageStatsManagerScript.Instance.EndDamageStatCollection();

			CoinScript[] coins = CoinManager.Instance.GetComponentsInChildren< CoinScript >();
			foreach( CoinScript coin in coins )
				coin.SpeedUpCollection( m_waitTime/2.0f );

			CoinManager.Instance.AddCoinsToWallet( CoinManager.Instance.WinBonus );

			m_data.m_lastStageWon = LocalPlayer.Instance.currentStage;

			SendStageCompleteAnalytics( m_data );

			// Runs after the analytics call, which reads m_retryCount; ClearCachedStageData resets
			// that count to 0.
			StageManager.Instance.m_data.ClearCachedStageData();
		}

		public override void DoUpdateState (GameObject a_gameObject)
		{

			// While the walk runs, the rest of the update is skipped, so no second request or
			// scene change happens.
			if ( m_waitForVictoryWalk ) {
				m_waitTimeForVictoryWalk -= Time.deltaTime;
				m_waitTimeAfterServer -= Time.deltaTime;

				if( m_waitTimeForVictoryWalk <= 0.0f ) {
					m_waitForVictoryWalk = false;
					Camera.main.GetComponent<Physics2DRaycaster>().enabled = false;

					if (m_data.m_cratesFound.Count > 0) {
						Debug.Log ("Transitioning to awardCrates");
						a_gameObject.GetComponent<StageManager> ().SetTransition (StageTransition.K_AWARD_CRATES);
					} else {
						Debug.Log ("Transitioning to upgrade");
						a_gameObject.GetComponent<StageManager>().SetTransition( StageTransition.K_UPGRADE );
					}
				}

				return;
			}

			m_waitTime -= Time.deltaTime;
			// Only coins that are active in the hierarchy count, so collected coins that have been
			// deactivated do not block the wait.
			if ( m_waitTime <= 0 && CoinManager.Instance.GetComponentsInChildren<CoinScript>(false).Length == 0 ) {
				// m_waitTimeAfterServer is 0 on entry, so the scene switches on the first update
				// that passes the coin check. Setting IsStagePlaying false keeps it from running
				// again.
				if ( m_data.IsStagePlaying && m_waitTimeAfterServer <= 0.0f) {
					SoundManager.Instance.PlaySfxUI( SfxUIEvent.Summary_Screen_Level_Passed );
					SoundManager.Instance.TransitionToMenu();

					m_data.IsStagePlaying 		= false;

					SurvivorGroupManager.Instance.IsTimeToAdvance = true;

					foreach ( GameObject barrier in m_data.m_barriers ) {
						barrier.SetActive( false );
					}

					Debug.Log( "Transitioning from transToNight" );
					BackgroundSceneManager.Instance.StartTransistionToNextStage( m_data.m_transitionToNight );
				}

				if ( !m_requestSent ) {

					// Registers a backup that resends the request after 6.0 s. Both reply handlers
					// call the returned delegate.
					m_interruptEvent =  ServerFailureHandler.Instance.RegisterForBackup (ResendServerRequest, 6.0f);

					m_requestSent = true;

					ConnectionManager.Instance.Request( "completedStage", ServerRequestUtils.BuildLevelComplete( m_data, true ), LevelCompleteServerSuccess, LevelCompleteServerFailure );
					// Zombies are reset in the same frame the request is sent.
					ZombieManager.Instance.Reset();
				}
			}
		}

		void SendStageCompleteAnalytics( StageData data ) {

			string bossTemplateName = "NONE";
			if( data.m_isBossStage ) {
				bossTemplateName = data.BossTemplateName;
			}

			Dictionary<string, object> eventData = new Dictionary<string, object>(); 
			eventData.Add("stage", data.m_lastStageWon);
			eventData.Add("wave_template", data.TemplateName);
			// The beat_boss field is filled from m_isBossStage.
			eventData.Add("beat_boss", data.m_isBossStage);
			eventData.Add("boss_template", bossTemplateName);
			eventData.Add("boss_retry_count", data.m_retryCount);

			AnalyticsManager.Instance.CustomEvent("completedstage", eventData);
		}

		private void ResendServerRequest( Playground.Error _error ) {
			ConnectionManager.Instance.Request( "completedStage", ServerRequestUtils.BuildLevelComplete( m_data, true ), LevelCompleteServerSuccess, LevelCompleteServerFailure );
		}

		void LevelCompleteServerSuccess( MessagePackObjectDictionary response ) {
			if (m_interruptEvent != null)
			{
				m_interruptEvent (Playground.Error.GENERIC);
			}

			// Crates are replaced, not added to. A successful reply with nil data leaves the list
			// empty.
			m_data.m_cratesFound.Clear ();

			if ( response.GetSuccess() ) {
				if (!response.GetData().IsNil){
					IList<MessagePackObject> crates = response.GetData().AsList ();
					foreach (MessagePackObject crate in crates) {
						m_data.m_cratesFound.Add (crate);
					}
				}
			}

			foreach(KeyValuePair<int,SurvivorStageProperties> survivor in LocalPlayer.Instance.team)
			{
				if(survivor.Value.active.stageUses != null)
				{
					survivor.Value.active.stageUses.Clear();
				}
			}
			m_waitForVictoryWalk = true;
			m_waitTimeForVictoryWalk = k_victoryWalkTime;

			if (m_data.m_cratesFound.Count > 0) {
				// Only the first crate is preloaded, as a "metal" crate.
				GameAppStateManager.Instance.m_crate.LoadData (m_data.m_cratesFound[0], "metal");
			}
		}

		/// <summary>
		/// On failure m_cratesFound is left as it was, and the walk still starts so the flow
		/// carries on without the server.
		/// </summary>
		void LevelCompleteServerFailure( Playground.Error error ) {
			if (m_interruptEvent != null)
			{
				m_interruptEvent (Playground.Error.GENERIC);
			}
			m_waitForVictoryWalk = true;
			m_waitTimeForVictoryWalk = k_victoryWalkTime;
		}

	}
}

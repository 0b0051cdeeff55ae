/*
 * Runs the pause between stages and fetches the next stage from the server. An outside caller sets
 * startGame or fleeToBase. For startGame, the update waits for a connection and sends a single
 * continueRun request. The success handler loads coin values and either reads fresh stage data or
 * reuses the cache for a retry. It then configures the spawn system and pending boss, and clears
 * IsPreStage. The update then takes K_LOAD once ZombieManager is ready.
 */
using UnityEngine;
using MsgPack;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace StageFSM {
    public class PreStageState : FSMState {
        StageData m_data;

        /// <summary>
        /// Set from outside to ask for the next stage. Both server handlers clear it.
        /// </summary>
        public bool startGame;
        public bool fleeToBase;

        /// <summary>
        /// Blocks duplicate continueRun requests while one is pending. It is cleared on entry and
        /// by both handlers.
        /// </summary>
        bool m_requestSent;


        public PreStageState( GameObject a_gameObject, StageData a_data ) {
            stateID = StageStateID.K_PRE_STAGE;

            m_data = a_data;

            // Runs when the state object is created, not on each entry.
            Camera.main.GetComponent<Physics2DRaycaster>().enabled = false;

            startGame  = false;
        }

        public override void DoOnEnterState () {
            m_data.IsPreStage = true;
            CoinManager.Instance.StageCoinCount = 0;
            ActiveAbilitiesManager.Instance.StopActiveAbilities();
            SurvivorGroupManager.Instance.ResetAllSurvivors();
            SurvivorGroupManager.Instance.ResetPlayerAmmo();

            TutorialManager.Instance.PreStageStarted();

            foreach( GameObject barrier in m_data.m_barriers ) {
                barrier.GetComponent<BarrierControl>().UpdateCurrentHealth();
            }
            SoundManager.Instance.TransitionToMenu();

            m_requestSent = false;

            m_data.m_cratesFound.Clear();
        }


        public override void DoUpdateState (GameObject a_gameObject ) {
            // The startGame branch takes precedence: while a request is wanted, neither K_LOAD nor
            // fleeToBase is checked.
            if( startGame && !m_requestSent ) {
                if( ConnectionManager.Instance.m_state == ConnectionManager.State.CONNECTED ) {
                    MessagePackObjectDictionary request = new MessagePackObjectDictionary();
                    
                    // If it's a retry, alert the server
                    // We don't need to send any other data as the servers know all that already
                    if( m_data.HasCachedStageData() ) {
                        // A retry sends only this flag. The stage contents are not sent again, and
                        // the success handler keeps the cached copy.
                        request.Add( "retry", true );
                    }

                    // Marked before the call so that a response arriving at once still finds the
                    // flag set and can reset it.
                    m_requestSent = true;

                    ConnectionManager.Instance.Request( "continueRun", request, ContinueRunServerSuccess, ContinueRunServerFailure );
                }
                else {
                    // Logs every frame until connected; the request is retried on each update.
                    Debug.LogWarning( "PreStageState: DoUpdateState: continueRun waiting on ConnectionManager to connect" );
                }
            }
            else if( !m_data.IsPreStage && ZombieManager.Instance.IsReady ) {
                a_gameObject.GetComponent<StageManager>().SetTransition( StageTransition.K_LOAD );
            } 
            else if( fleeToBase ) {
                // Cleared first so the prestige transition is requested once per press.
                fleeToBase = false;
                a_gameObject.GetComponent<StageManager>().SetTransition( StageTransition.K_PRESTIGE );
            }

        }


        /// <summary>
        /// Both startGame and m_requestSent are cleared before the response is checked, so a new
        /// request needs another startGame.
        /// </summary>
        void ContinueRunServerSuccess( MessagePackObjectDictionary response ) {
            // send analytics
            AnalyticsManager.Instance.CustomEvent( "continueRun", null );

            TrackContinueRunAnalytics();
            
            // update state control variables: 
            startGame = false;
            m_requestSent = false;

            if( response.GetSuccess() ) {
                MessagePackObjectDictionary data = response.GetData().AsDictionary();

                m_data.m_beatWave 	= false;
                m_data.m_beatBoss 	= false;

                // grab coinVal, initial coins for the level
                if( data.ContainsKey( "coinVal" ) ) {
                    CoinManager.Instance.CoinValue = data["coinVal"].AsSingle();
                }

                // grab bonus, coins dropped at end of level
                if( data.ContainsKey( "bonus" ) ) {
                    CoinManager.Instance.WinBonus = data["bonus"].AsSingle();
                }

                // grab c, coin reload count
                if( data.ContainsKey( "c" ) ) {
                    ReloadManager.Instance.SetCoinCount( data["c"].AsInt32() );
                }

                // On a retry the stored zombie, boss and template data are kept and only the
                // counter rises: 0, then 1 after the first retry, 2 after the second.
                if ( !m_data.HasCachedStageData() ) {
                    // Only read stage data if we aren't retrying, get all zombie templates:
                    m_data.m_zombieTypeData = data.ContainsKey( "zT" ) ? data["zT"].AsDictionary() : null;

                    // grab z
                    m_data.m_zombieData		= data.ContainsKey( "z" ) ? data["z"].AsList() : null;
                    
                    m_data.m_bossData		= data.ContainsKey( "boss" ) ? data["boss"].AsDictionary() : null;
                    
                    // grab template name for logging
                    m_data.TemplateName	    = data.ContainsKey( "tn" ) ? data["tn"].AsString() : string.Empty;

                    m_data.BossTemplateName = data.ContainsKey( "bt" ) ? data["bt"].AsString() : string.Empty;
                }
                else {
                    m_data.m_retryCount++;
                }

                // The spawn system is only initialised when both zombie types and the zombie list
                // are present.
                if( m_data.m_zombieTypeData != null && m_data.m_zombieData != null ) {
                    m_data.m_spawnSystem.GetComponent<SpawnSystemControl>().InitSpawnSystem( m_data.m_zombieData, m_data.m_zombieTypeData );
                }

                // A boss is only set up when both the type data and the boss data exist. Otherwise
                // any pending boss is cleared so an earlier one does not carry over.
                if( m_data.m_zombieTypeData != null && m_data.m_bossData != null ) {
                    BossToSpawn boss = new BossToSpawn();
                    
                    m_data.m_spawnSystem.GetComponent<SpawnSystemControl>().ParseBossData( m_data.m_bossData, m_data.m_zombieTypeData, boss, m_data );
                    
                    ZombieManager.Instance.SetPendingBoss( boss );
                    
                    m_data.m_isBossStage = true;
                }
                else {
                    ZombieManager.Instance.SetPendingBoss(null);
                    m_data.m_isBossStage = false;
                }

                // grab tZ - treasure zombie
                if( data.ContainsKey( "tZ" ) ) {
                    MessagePackObjectDictionary treasureZombieData = data["tZ"].AsDictionary();

                    ZombieManager.Instance.InitTreasureZombie( true, treasureZombieData );
                }

                if( m_data.m_isBossStage ) {
                    SoundManager.Instance.PlaySFX( SFXEvent.Gameplay_Begin );
                }
                else {
                    SoundManager.Instance.PlaySfxUI( SfxUIEvent.Main_Menu_Buttonpress );
                }

            }

            // !!!: This will trigger the next fsm state
            m_data.IsPreStage = false;
        }


        /// <summary>
        /// Only resets the request flags. IsPreStage stays true, so the state waits for another
        /// startGame.
        /// </summary>
        void ContinueRunServerFailure( Playground.Error error) {
            // reset state control variables
            startGame	= false;
            m_requestSent	= false;
        }

        /// <summary>
        /// Sent after the "continueRun" event, which carries no data; this one adds the current
        /// stage.
        /// </summary>
        void TrackContinueRunAnalytics() {
            Dictionary<string, object> data = new Dictionary<string, object>(); 
            data.Add( "stage", LocalPlayer.Instance.currentStage );
            AnalyticsManager.Instance.CustomEvent("startrun", data);
        }
    }
}

/*
 * Opening boss-wave state: it counts m_enterDuration down by each frame's delta time, then asks
 * the object's BossWaveControl for the K_BOSS_WAVE_SPAWN transition.
 */
using UnityEngine;

namespace BossWaveFSM
{
	public class BossWaveInitState : ZombieFSM.InitState
	{
		private float m_enterDuration = 1.0f;
		
		public BossWaveInitState(GameObject a_gameObject
			, ZombieData a_data) : base(a_gameObject
			, a_data)
		{
			stateID = BossWaveStateID.K_BOSS_WAVE_INITIALIZING;
			m_enterDuration = 1.0f;
		}
		
		/// <summary>
		/// This override is empty, so whatever enter step ZombieFSM.InitState has does not run for
		/// the boss wave.
		/// </summary>
		public override void DoOnEnterState()
		{
			
		}
		
		public override void DoUpdateState(GameObject a_gameObject)
		{
			m_enterDuration -= Time.deltaTime;
			if(m_enterDuration <= 0.0f)
			{
				a_gameObject.GetComponent<BossWaveControl>().SetTransition(BossWaveTransition.K_BOSS_WAVE_SPAWN);
			}
		}
	}
}

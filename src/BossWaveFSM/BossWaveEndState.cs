/*
 * Final boss-wave state: counts m_celebrateTime down by each frame's delta time and, once it
 * reaches zero, calls ZombieManager.Instance.PlayerWin().
 */
using UnityEngine;

namespace BossWaveFSM
{
	public class BossWaveEndState : FSMState
	{
		private float m_celebrateTime = 1.6f;
		
		public BossWaveEndState(GameObject a_gameObject, ZombieData a_data)
		{
			stateID = BossWaveStateID.K_BOSS_WAVE_ENDED;	
		}
		
		public override void DoOnEnterState()
		{
		
		}
		
		public override void DoUpdateState(GameObject a_gameObject)
		{
			m_celebrateTime -= Time.deltaTime;
			
			if(m_celebrateTime <= 0.0f)
			{
				ZombieManager.Instance.PlayerWin();	
			}
		}
	}
}

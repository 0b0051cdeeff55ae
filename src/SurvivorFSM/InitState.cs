/*
 * Puts the survivor back at its shooting position and clears its advancing, falling back and
 * reloading flags, then requests idle on the first update.
 */
using UnityEngine;

namespace SurvivorFSM
{
	public class InitState : FSMState
	{
		private SurvivorData m_data = null;
		private GameObject m_gameObject = null;

		public InitState(GameObject a_gameObject, SurvivorData a_data)
		{
			stateID = SurvivorStateID.K_INIT;
			m_data = a_data;
			m_gameObject = a_gameObject;
		}

		public override void DoOnEnterState()
		{
			m_gameObject.transform.position = m_data.m_shootingPosition;
			m_data.IsAdvancing = false;
			m_data.IsFallingBack = false;
			m_data.IsReloading = false;
		}

		public override void DoUpdateState(GameObject a_gameObject)
		{
			// The entry reset has already run, so idle starts from cleared data.
			m_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_IDLE);
		}
	}
}

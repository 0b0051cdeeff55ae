/*
 * Moves the survivor toward the group's fallback point at the fallback speed and sets its
 * falling-back flag.
 */
using UnityEngine;


namespace SurvivorFSM
{
	public class RunningAwayState : FSMState
	{
		private SurvivorData m_data = null;
		private GameObject m_gameObject;
		private Vector3 m_fallBackPoint;

		public RunningAwayState(GameObject a_gameObject, SurvivorData a_data)
		{
			stateID = SurvivorStateID.K_RUNNING_AWAY;
			m_gameObject = a_gameObject;
			m_data = a_data;
		}

		public override void DoOnEnterState()
		{
			m_data.IsFallingBack = true;
			m_fallBackPoint = SurvivorGroupManager.Instance.m_fallbackPosition;
			// Only x is taken from the fallback point; keeping y and z confines the run to a
			// horizontal line.
			m_fallBackPoint.y = m_gameObject.transform.position.y;
			m_fallBackPoint.z = m_gameObject.transform.position.z;
		}

		public override void DoUpdateState(GameObject a_gameObject)
		{
			Vector3 zPos = m_gameObject.transform.position;
			float distanceDif = Vector3.Distance(zPos, m_fallBackPoint);
			// Stops within 0.01 units so the survivor does not keep stepping once there.
			if (distanceDif > 0.01f)
			{
				m_gameObject.transform.position = Vector3.MoveTowards(zPos, m_fallBackPoint, m_data.m_fallbackSpeed * Time.deltaTime);
			}
		}
	}
}

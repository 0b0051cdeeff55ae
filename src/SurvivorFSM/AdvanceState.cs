/*
 * Flags the survivor as advancing for as long as the group manager's advance phase lasts, then
 * clears the flag and requests idle.
 */
using UnityEngine;

namespace SurvivorFSM
{
	public class AdvanceState : FSMState
	{
		private SurvivorData m_data = null;

		public AdvanceState(GameObject a_gameObject, SurvivorData a_data)
		{
			stateID = SurvivorStateID.K_ADVANCING;
			m_data = a_data;
		}

		public override void DoOnEnterState()
		{
			// Cleared again below, or by InitState on entry.
			m_data.IsAdvancing = true;
		}

		public override void DoUpdateState(GameObject a_gameObject)
		{
			// Once the advance timer has finished, set the desired transition
			if (!SurvivorGroupManager.Instance.IsTimeToAdvance)
			{
				m_data.IsAdvancing = false;
				a_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_IDLE);
			}
		}
	}
}

/*
 * Runs a reload, restarting the timer on entry. Each update advances the timer unless a group
 * retreat or advance order diverts the survivor, and when it finishes the magazine is refilled,
 * the target dropped and idle requested.
 */
using UnityEngine;


namespace SurvivorFSM
{
	public class ReloadingState : FSMState
	{
		private GameObject m_gameObject = null;
		private SurvivorData m_data = null;
		private float m_timeSpentReloading = 0.0f;

		public ReloadingState(GameObject a_gameObject, SurvivorData a_data)
		{
			stateID = SurvivorStateID.K_RELOADING;
			m_gameObject = a_gameObject;
			m_data = a_data;
		}

		public override void DoOnEnterState()
		{
			m_timeSpentReloading = 0;
			m_data.ReloadTimer.Init(m_data.ReloadTime);
			m_data.IsReloading = true;
			if (!m_data.IsReloading)
			{
				m_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_IDLE);
				return;
			}
		}

		public override void DoUpdateState(GameObject a_gameObject)
		{
			if (SurvivorGroupManager.Instance.IsTimeToRetreat)
			{
				a_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_RUN_AWAY);
			}
			else if (SurvivorGroupManager.Instance.IsTimeToAdvance)
			{
				a_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_ADVANCE);
			}
			else
			{
				if (m_data.HasTarget)
				{
					// Cleared first so the gun's reloading call runs once per held target, not
					// every frame.
					m_data.HasTarget = false;
					m_data.m_gun.ReloadingGun(m_data.CurrentAimLocation);
				}

				// The reload timer, not this running total, decides when reloading ends.
				m_timeSpentReloading += Time.deltaTime;
				m_data.ReloadTimer.UpdateTimer(Time.deltaTime);
				// With ReloadTime 2 at 60 fps, about 120 updates pass before the refill.
				if (m_data.ReloadTimer.IsTimerFinished())
				{
					m_data.IsReloading = false;
					m_data.CurrentTarget = null;
					m_data.m_gun.m_ammo.Reload();
					m_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_IDLE);
				}
			}
		}
	}
}

/*
 * Waits while a zombie with targets is in reach, then hands that zombie to shooting. Group retreat
 * or advance orders override this, and an empty gun goes straight to reloading.
 */
using UnityEngine;

namespace SurvivorFSM
{
	public class AimingState : FSMState
	{
		private SurvivorData m_data = null;
		private GameObject m_gameObject = null;
		private float m_timer = 0.0f;

		public AimingState(GameObject a_gameObject, SurvivorData a_data)
		{
			stateID = SurvivorStateID.K_AIMING;
			m_data = a_data;
			m_gameObject = a_gameObject;
		}

		public override void DoOnEnterState()
		{
			// Reset on each entry, so every return here waits a full ShotFrequency before
			// shooting.
			m_timer = 0.0f;

			if (m_data.m_gun.m_ammo.IsEmpty())
			{
				m_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_RELOAD);
			}
		}

		public override void DoUpdateState(GameObject a_gameObject)
		{
			// Retreat is checked before advance, so it wins when both are set.
			if (SurvivorGroupManager.Instance.IsTimeToRetreat)
			{
				a_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_RUN_AWAY);
				return;
			}

			if (SurvivorGroupManager.Instance.IsTimeToAdvance)
			{
				a_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_ADVANCE);
				return;
			}

			GameObject zombie = ZombieManager.Instance.GetClosestZombie(a_gameObject.transform.position, m_data.m_targetableArea);
			if (zombie != null)
			{
				ZombieControl zControl = zombie.GetComponent<ZombieControl>();
				if (zControl != null && zControl.m_targets.Length > 0)
				{
					// Accrues only on frames that find a zombie with targets; ShotFrequency 0.5 at
					// 60 fps needs about 30 such frames.
					m_timer += Time.deltaTime;
					if (m_timer >= m_data.ShotFrequency)
					{
						m_data.CurrentTarget = zombie;
						a_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_SHOOT);
					}
					return;
				}
			}
			a_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_IDLE);
		}
	}
}

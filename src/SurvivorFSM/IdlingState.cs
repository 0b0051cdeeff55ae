/*
 * Routes an idle survivor onward, with group retreat orders first and advance orders second. While
 * the stage plays, a zombie with targets inside the targetable area starts aiming, and if no
 * zombie is found a magazine that is not full is reloaded.
 */
using UnityEngine;

namespace SurvivorFSM
{
	public class IdlingState : FSMState
	{
		private SurvivorData m_data = null;
		private GameObject m_gameObject = null;

		public IdlingState(GameObject a_gameObject, SurvivorData a_data)
		{
			stateID = SurvivorStateID.K_IDLING;
			m_gameObject = a_gameObject;
			m_data = a_data;
		}

		public override void DoOnEnterState()
		{
			// Entry applies the same priority, plus an immediate reload when the magazine is
			// empty.
			if (SurvivorGroupManager.Instance.IsTimeToRetreat)
			{
				m_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_RUN_AWAY);
				return;
			}

			if (SurvivorGroupManager.Instance.IsTimeToAdvance)
			{
				m_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_ADVANCE);
				return;
			}

			if (m_data.m_gun.m_ammo.IsEmpty())
			{
				m_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_RELOAD);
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
			else if (StageManager.Instance.m_data.IsStagePlaying)
			{
				GameObject zombie = ZombieManager.Instance.GetClosestZombie(a_gameObject.transform.position, m_data.m_targetableArea);
				if (zombie != null)
				{
					// The Vector2 conversion drops z, so the bounds test is made at z zero.
					Vector2 zombiePosition = zombie.transform.position;
					if (m_data.m_targetableArea.bounds.Contains(zombiePosition))
					{
						ZombieControl zombieControl = zombie.GetComponent<ZombieControl>();
						// A zombie found but outside the area or without targets leaves the
						// survivor idle this frame.
						if (zombieControl && zombieControl.m_targets.Length > 0)
						{
							a_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_TAKE_AIM);
						}
					}
				}
				else
				{
					// Reached only when no zombie is found, so a partly spent magazine is topped
					// up while nothing is in reach.
					if (!m_data.m_gun.m_ammo.IsFull())
					{
						m_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_RELOAD);
					}
				}
			}
		}
	}
}

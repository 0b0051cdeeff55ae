/*
 * Fires once on entry at a random point inside an active shooter target's box collider. It then
 * updates the gun each frame until the gun is out of use and returns to aiming, and exit releases
 * the trigger.
 */
using UnityEngine;

namespace SurvivorFSM
{
	public class ShootingState : FSMState
	{
		private SurvivorData m_data = null;
		private GameObject m_gameObject;
		private Animator m_animator = null;

		public ShootingState(GameObject a_gameObject, SurvivorData a_data)
		{
			stateID = SurvivorStateID.K_SHOOTING;
			m_gameObject = a_gameObject;
			m_data = a_data;
			m_animator = m_gameObject.GetComponentInChildren<Animator>();
		}

		public override void DoOnEnterState()
		{
			if (m_data.m_gun.DoCheckFireAvailable())
			{
				// Get all their targets
				ZombieControl zControl = m_data.CurrentTarget.GetComponent<ZombieControl>();
				GameObject bestTarget = null;
				if (zControl)
				{
					// Each active entry overwrites the last, so the last active target in the
					// array is chosen.
					for (int i = 0; i < zControl.m_shooterTargets.Length; ++i)
					{
						ShooterTargetScript shoot = zControl.m_shooterTargets[i];
						if (shoot.IsActiveSelf)
						{
							bestTarget = shoot.gameObject;
						}
					}
				}
				if (bestTarget != null)
				{
					BoxCollider2D targetCollider = bestTarget.GetComponent<BoxCollider2D>();
					if (targetCollider != null)
					{
						Bounds bounds = targetCollider.bounds;
						Vector3 bulletTargetPosition = bounds.center;

						// Uniform over the box: a collider centred at (1, 2) with extents (0.5,
						// 0.25) gives x in 0.5..1.5 and y in 1.75..2.25.
						float x = Random.Range(bulletTargetPosition.x - bounds.extents.x, bulletTargetPosition.x + bounds.extents.x);
						float y = Random.Range(bulletTargetPosition.y - bounds.extents.y, bulletTargetPosition.y + bounds.extents.y);

						m_data.CurrentAimLocation = new Vector3(x, y, bulletTargetPosition.z);
						m_data.m_gun.DoFireGun(m_data.CurrentAimLocation, true);
					}
				}
			}
			// Checked on entry too, so a gun that finished or never fired sends the survivor back
			// to aiming at once.
			if (!m_data.m_gun.GunInUse)
			{
				m_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_TAKE_AIM);
			}

			m_animator.GetComponent<Animator>().SetFloat("shoot_multiplier", m_data.AnimatorShotSpeed);
		}

		public override void DoUpdateState(GameObject a_gameObject)
		{
			if (!m_data.m_gun.GunInUse)
			{
				m_gameObject.GetComponent<SurvivorControl>().SetTransition(SurvivorTransition.K_TAKE_AIM);
			}
			else
			{
				m_data.m_gun.Update();
			}
		}

		public override void DoOnExitState()
		{
			m_data.m_gun.DoRelaseTrigger();
		}
	}
}

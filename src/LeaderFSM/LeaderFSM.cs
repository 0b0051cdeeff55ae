/*
 * Leader versions of the idling and shooting states, each run every frame by
 * SurvivorControl.Update through DoUpdateState. Both check retreat first, then advance, before any
 * combat decision, and they move the machine by calling SetTransition on the object's
 * SurvivorControl. Shooting keeps firing while a target and ammo last, then clears HasTarget and
 * returns to idle. Idling needs HasTarget set again before it re-enters shooting.
 */
using UnityEngine;
using SurvivorFSM;

namespace LeaderFSM
{
	public class LeaderIdlingState : FSMState
	{
		private SurvivorData m_data;
		public LeaderIdlingState(GameObject a_gameObject, SurvivorData a_data)
		{
			stateID = SurvivorStateID.K_IDLING;
			m_data = a_data;
		}
		
		public override void DoOnEnterState ()
		{
		}
		
		/// <summary>
		/// The order sets the priority: retreat beats advance, and advance beats shooting. Shooting
		/// also needs a playing stage, a target, no reload in progress and no active boss intro.
		/// </summary>
		public override void DoUpdateState (GameObject a_gameObject)
		{
			if( SurvivorGroupManager.Instance.IsTimeToRetreat )
			{
				a_gameObject.GetComponent<SurvivorControl>().SetTransition( SurvivorTransition.K_RUN_AWAY );
			}
			else if( SurvivorGroupManager.Instance.IsTimeToAdvance )
			{
				a_gameObject.GetComponent<SurvivorControl>().SetTransition( SurvivorTransition.K_ADVANCE );
			}
			else if ( StageManager.Instance.m_data.IsStagePlaying && m_data.HasTarget && m_data.IsReloading == false )
			{
				if ( ZombieManager.Instance.BossIntroActive == false ) 
				{	// Do transition to start firing solution.
					a_gameObject.GetComponent<SurvivorControl>().SetTransition( SurvivorTransition.K_SHOOT );
				}
			}
		}
	}

	public class LeaderShootingState : FSMState
	{
		private LeaderData m_data;
		private GameObject m_gameObject;
		private GunType m_gunType;
		private Animator m_animator;

		public LeaderShootingState(GameObject a_gameObject, LeaderData a_data)
		{
			stateID = SurvivorStateID.K_SHOOTING;
			m_gameObject = a_gameObject;
			m_data = a_data;

			// The gun type is read once, from the LocalPlayer survivor at index m_Id.
			m_gunType = LocalPlayer.Instance.survivors[m_data.m_Id].gunType;

			m_animator = a_gameObject.GetComponentInChildren<Animator>();
			m_animator.SetFloat("shoot_multiplier", 1);
		}

		/// <summary>
		/// Fires at once on entry, so the first shot comes without waiting for a frame of
		/// DoUpdateState.
		/// </summary>
		public override void DoOnEnterState ()
		{
			m_data.m_gun.DoFireGun( m_data.CurrentAimLocation, true );
			m_data.IsShooting = true;
			m_animator.SetFloat ("shoot_multiplier", m_data.AnimatorShotSpeed);
		}

		/// <summary>
		/// Fires whenever the gun allows it, otherwise lets a busy gun update. Only an automatic
		/// gun that is empty while a target remains goes to AttemptingToFireOnEmpty; every other
		/// case ends shooting.
		/// </summary>
		public override void DoUpdateState (GameObject a_gameObject)
		{
			if( SurvivorGroupManager.Instance.IsTimeToRetreat )
			{
				a_gameObject.GetComponent<SurvivorControl>().SetTransition( SurvivorTransition.K_RUN_AWAY );
			}
			else if( SurvivorGroupManager.Instance.IsTimeToAdvance )
			{
				a_gameObject.GetComponent<SurvivorControl>().SetTransition( SurvivorTransition.K_ADVANCE );
			}
			else if( m_data.HasTarget && m_data.m_gun.DoCheckFireAvailable() )
			{
				m_data.m_gun.DoFireGun( m_data.CurrentAimLocation, true );
			}
			else if ( m_data.m_gun.GunInUse == true ) 
			{ // Gun is in use, still, updating.
				m_data.m_gun.Update ();
			}
			else if( m_data.HasTarget && m_data.m_gun.m_ammo.CurrentAmmo == 0 
					&& m_gunType == GunType.Auto
					&& !SurvivorGroupManager.Instance.IsTimeToAdvance
					&& !SurvivorGroupManager.Instance.IsTimeToRetreat )
			{ // Still have a target with an empty automatic gun? Let the gun handle firing on empty.
				m_data.m_gun.AttemptingToFireOnEmpty( m_data.CurrentAimLocation );
			}
			else
			{
				// Clearing the target keeps LeaderIdlingState from switching straight back to
				// shooting.
				m_data.HasTarget = false;
				
				m_gameObject.GetComponent<SurvivorControl>().SetTransition( SurvivorTransition.K_IDLE );
			}
		}

		/// <summary>
		/// Clearing IsShooting here is what lets LeaderControl.Reload act again.
		/// </summary>
		public override void DoOnExitState ()
		{
			m_data.IsShooting = false;
			
			m_data.m_gun.DoRelaseTrigger();
		}
	}
}

/*
 * Paratrooper states. The enter state moves the zombie up to a drop height and drops it at a fixed
 * speed onto a landing point. The shot state sends it back to falling, or to kill-in-air, while
 * IsFalling is set. The fall-death state drops the body under the stage's gravity vector to the
 * same landing point. IsFalling and TargetPosiiton live on the shared ParaZombieData, which lets
 * the drop resume after a shot without moving the zombie again.
 */
using UnityEngine;
using ZombieFSM;

namespace ParaZombieFSM
{
    public class ParaEnterState: FSMState
    {
		private GameObject m_gameObject;
		private ParaZombieData m_data;
		
		/// <summary>
		/// Starts at 1 and is replaced by the data's FallVelocity on the first drop. The state
		/// object persists, so the value carries over when the state is re-entered mid-fall.
		/// </summary>
		private float m_speed ;
		
		public ParaEnterState( GameObject a_gameObject, Vector3 a_target, ZombieData a_data)
		{
			this.stateID = ParaZombieStateID.K_ENTERING_PARA;
			m_gameObject = a_gameObject;
			m_data = (ParaZombieData)a_data;
			m_speed = 1.0f;
		}
		
		public override void DoOnEnterState()
		{
			// When re-entered mid-fall (ParaShotState sends K_ENTER_PARA), position, target and
			// speed are left as they are.
			if (m_data.IsFalling == false)
			{
				Vector3 pos = m_gameObject.transform.position;
				// The landing x comes from LocationSystem and the current y is kept as the landing
				// height. The zombie is then lifted to the camera's paratrooper height at that x.
				float newX = LocationSystem.Instance.GetPosForParatrooperToLand().x;
				pos.x = newX;
				m_data.TargetPosiiton = pos;
				float newY = CameraManager.Instance.m_paratrooper.position.y;
				Vector3 newPos = pos;
				newPos.y = newY;
				m_gameObject.transform.position = newPos;
				m_speed = m_data.FallVelocity;
				m_data.IsFalling = true;
			}
			
		}
		
		public override void DoUpdateState(GameObject a_gameObject)
		{
			// This check does not return early, so the fall step below still runs in the same
			// frame.
			if (m_data.m_health.IsZero())
			{
				m_gameObject.GetComponent<ZombieControl>().SetTransition(ZombieTransition.K_KILL);
			}
			
			Vector3 pos = m_gameObject.transform.position;
			// Example: FallVelocity 2 and deltaTime 0.02 move the zombie 0.04 units down this
			// frame.
			pos += Vector3.down*m_speed*Time.deltaTime;
			// An overshoot below the landing height is clamped to it before IsFalling is cleared
			// and landing is requested.
			if (pos.y < m_data.TargetPosiiton.y)
			{
				pos.y = m_data.TargetPosiiton.y;
				m_gameObject.transform.position = pos;
				m_data.IsFalling = false;
				m_gameObject.GetComponent<ZombieControl>().SetTransition(ParaZombieTransition.K_LAND);
			}
			else
			{
				m_gameObject.transform.position = pos;
			}
			
		}
    }
	
	public class ParaShotState: ZombieFSM.ShotState
	{
		public ParaShotState( GameObject a_gameObject, ZombieData a_data): base(a_gameObject, a_data)
		{
			
		}
		
		/// <summary>
		/// Only a grounded zombie uses the base post-shot step; a falling one resumes the drop.
		/// </summary>
		protected override void DoPostShot()
		{
			if (((ParaZombieData)m_data).IsFalling)
			{
				m_gameObject.GetComponent<ZombieControl>().SetTransition(ParaZombieTransition.K_ENTER_PARA);
			}
			else
			{
				base.DoPostShot();
			}
		}
		
		protected override void DoOnHealthZero()
		{
			if (((ParaZombieData)m_data).IsFalling)
			{
				m_gameObject.GetComponent<ZombieControl>().SetTransition(ParaZombieTransition.K_KILL_IN_AIR);
			}
			else
			{
				base.DoOnHealthZero();
			}
		}
	}
	
    
	public class ParaZombieFallDeathState : FSMState
	{
		private GameObject m_gameObject;
		private ParaZombieData m_data;
		
		public ParaZombieFallDeathState(GameObject a_gameObject, ZombieData a_data)
		{
			this.stateID = ParaZombieStateID.K_FALLING_DEAD;
			m_gameObject = a_gameObject;
			m_data = (ParaZombieData)a_data;
		}
		
		public override void DoUpdateState(GameObject a_gameObject)
		{
			Vector3 pos = m_gameObject.transform.position;
			// Gravity is added as a per-second displacement, so the body moves at a constant rate
			// rather than speeding up.
			pos += StageManager.Instance.m_data.Gravity*Time.deltaTime;
			if (pos.y < m_data.TargetPosiiton.y)
			{
				pos.y = m_data.TargetPosiiton.y;
				m_gameObject.transform.position = pos;
				m_data.IsFalling = false;
				// The dead body also lands through K_LAND once it reaches the landing height.
				m_gameObject.GetComponent<ZombieControl>().SetTransition(ParaZombieTransition.K_LAND);
			}
			else
			{
				m_gameObject.transform.position = pos;
			}
			
		}

    }

}

/*
 * State IDs, transitions and states for the leaper zombie. The entering state computes a ballistic
 * arc toward a landing x from LocationSystem, steps it by hand each frame until the start height
 * is reached, then waits for the walking animation before advancing. The shot state reroutes a
 * leaper that has not landed, and the fall-death state finishes the arc for one killed in the air.
 * All of them share one LeaperZombieData through its IsFalling and HasLanded flags.
 */
using UnityEngine;
using ZombieFSM;

namespace LeaperZombieFSM
{
	public class LeaperZombieStateID : ZombieFSM.ZombieStateID
	{
		public static readonly LeaperZombieStateID K_ENTERING_LEAPER = new LeaperZombieStateID();
		public static readonly LeaperZombieStateID K_FALLING_DEAD = new LeaperZombieStateID();
		
		protected LeaperZombieStateID() {}
	}

	public class LeaperZombieTransition : ZombieFSM.ZombieTransition
	{
		public static readonly LeaperZombieTransition K_ENTER_LEAPER = new LeaperZombieTransition();
		public static readonly LeaperZombieTransition K_LAND = new LeaperZombieTransition();
		public static readonly LeaperZombieTransition K_KILL_IN_AIR = new LeaperZombieTransition();
		
		protected LeaperZombieTransition() {}
	}


	#region Leaper Init State

	public class LeaperInitState : InitState
	{
		public LeaperInitState(GameObject a_gameObject, ZombieData a_data) : base(a_gameObject, a_data)
		{
			 
		}
		
		protected override void EndInit()
		{
			// Init ends with K_ENTER_LEAPER, which the controller maps to the entering state.
			m_gameObject.GetComponent<ZombieControl>().SetTransition(LeaperZombieTransition.K_ENTER_LEAPER);
		}
	}
	#endregion
	
	#region Leaper Enter State
	public class LeaperEnterState : FSMState
	{
		private GameObject m_gameObject;
		private LeaperZombieData m_data;
		
		private Animator m_puppetAnim;
		private Rigidbody2D m_rigidbody;
		
		public LeaperEnterState(GameObject a_gameObject, ZombieData a_data)
		{
			stateID = LeaperZombieStateID.K_ENTERING_LEAPER;
			m_gameObject = a_gameObject;
			m_data = (LeaperZombieData)a_data;
		}
		
		public override void DoOnEnterState ()
		{
			m_rigidbody = m_gameObject.GetComponent<Rigidbody2D>();
			m_puppetAnim = m_gameObject.GetComponent<ZombieView>().GetPuppet().GetComponent<Animator>();
			
			// The arc is computed only when the leaper is not already falling, so re-entering
			// mid-flight, for example from the shot state, continues the current arc.
			if(!m_data.IsFalling)
			{
				///NAN REMOVAL START
				Vector3 startPos = m_gameObject.transform.position;
				float finalX = LocationSystem.Instance.GetPosForLeaperToLand().x;
				
				Vector3 targetPos = startPos;
				targetPos.x = finalX;
				
				float xDisplacement = Mathf.Abs(targetPos.x - startPos.x);
				
				if(m_data.InitVelocity == 0)
				{
					Debug.Log("DIVIDE BY ZERO WARNING? : " + m_data.InitVelocity);
				}
				// The clamp keeps the divisor between 8 and 12, so an InitVelocity of 0 is only
				// logged and the leaper then flies at 8.
				float initVelocity = Mathf.Clamp(m_data.InitVelocity, 8, 12);
	
				float totalTimeOfFlight = xDisplacement / initVelocity;
				float timeOfFlightToApogee = totalTimeOfFlight / 2.0f;
			
				Vector3 gravity = StageManager.Instance.m_data.Gravity;
				float gravityY = Mathf.Abs(gravity.y);
			
				float heigtAtApogee = gravityY * timeOfFlightToApogee * timeOfFlightToApogee / 2.0f;
			
				// This reduces to gravityY times timeOfFlightToApogee. For example, start x 2,
				// landing x -6, InitVelocity 10 and gravity -9.8 give 0.8 s of flight, 0.4 s to
				// apogee, a height of 0.784 and a vertical speed of 3.92.
				float verticalVelocity = heigtAtApogee / timeOfFlightToApogee + gravityY * timeOfFlightToApogee / 2.0f;
                
				///NAN REMOVAL END
				
			
				m_data.CurrentVelocity = new Vector3(-initVelocity, verticalVelocity, 0.0f);
				// The target keeps the start y, and reaching that height ends the flight; the
				// horizontal speed set above is always negative, whichever side finalX lies on.
				m_data.TargetPosiiton = targetPos;
				
				// Raises OnFall, which LeaperZombieView uses to fire its Enter trigger.
				m_data.IsFalling = true;
				m_data.HasLanded = false;
			}
		}
		
		public override void DoUpdateState (GameObject a_gameObject)
		{
			if(m_data.IsFalling)
			{
				
                
                // A kill is requested while still airborne, but this frame's movement below still
                // runs.
                if(m_data.m_health.IsZero())
				{
					m_gameObject.GetComponent<ZombieControl>().SetTransition(ZombieTransition.K_KILL);
				}

				///NAN REMOVAL START
				m_data.CurrentVelocity += StageManager.Instance.m_data.Gravity * Time.deltaTime;
				
				Vector3 pos = m_gameObject.transform.position;

				pos.x += m_data.CurrentVelocity.x * Time.deltaTime;
				pos.y += m_data.CurrentVelocity.y * Time.deltaTime;
				///NAN REMOVAL END
				if(pos.y <= m_data.TargetPosiiton.y)
				{
					// Snaps the position to the target height; setting IsFalling to false then
					// raises OnLand with whether health is zero.
					pos.y = m_data.TargetPosiiton.y;
					m_rigidbody.MovePosition(pos);
					m_data.IsFalling = false;
				}
				else
				{
					m_rigidbody.MovePosition(pos);
				}
			}
			else
			{
				// After touchdown, HasLanded stays false until layer 0 of the puppet animator is
				// in a state tagged walking; only then does the leaper advance.
				if(m_puppetAnim.GetCurrentAnimatorStateInfo(0).IsTag("walking"))
				{
					m_data.HasLanded = true;
					m_gameObject.GetComponent<ZombieControl>().SetTransition(ZombieFSM.ZombieTransition.K_ADVANCE);
				}
			}
		}
	}
	#endregion

	#region LeaperZombie Shot State
	
	public class LeaperShotState : ZombieFSM.ShotState
	{
		public LeaperShotState(GameObject a_gameObject, ZombieData a_data) : base(a_gameObject, a_data)
		{
			 
		}
		
		protected override void DoPostShot ()
		{
			// Before landing, a shot sends the leaper back to entering, which resumes its arc
			// while IsFalling is still true.
			if(!((LeaperZombieData)m_data).HasLanded)
			{
				m_gameObject.GetComponent<ZombieControl>().SetTransition(LeaperZombieTransition.K_ENTER_LEAPER);
			}
			else
			{
				base.DoPostShot();	
			}
		}
		
		protected override void DoOnHealthZero ()
		{
			if(!((LeaperZombieData)m_data).HasLanded)
			{
				// If health reaches zero before landing, the leaper goes to the falling-death
				// state instead of the normal death path.
				m_gameObject.GetComponent<ZombieControl>().SetTransition(LeaperZombieTransition.K_KILL_IN_AIR);
			}
			else
			{
				base.DoOnHealthZero();	
			}
		}
	}
	#endregion

	#region Leaper Falling State
	
	public class LeaperZombieFallDeathState : FSMState
	{
		private GameObject m_gameObject;
		private LeaperZombieData m_data;
		
		public LeaperZombieFallDeathState(GameObject a_gameObject, ZombieData a_data)
		{
			stateID = LeaperZombieStateID.K_FALLING_DEAD;	
			m_gameObject = a_gameObject;
			m_data = (LeaperZombieData)a_data;			
		}
		
		
		/// <summary>
		/// There is no enter step. Each frame continues the arc with the same integration as the
		/// entering state, but it moves the transform directly rather than the rigidbody.
		/// </summary>
		public override void DoUpdateState(GameObject a_gameObject)
		{
			if(m_data.IsFalling)
			{
				///NAN REMOVAL START
				m_data.CurrentVelocity += StageManager.Instance.m_data.Gravity * Time.deltaTime;
				
				Vector3 pos = m_gameObject.transform.position;

				pos.x += m_data.CurrentVelocity.x * Time.deltaTime;
				pos.y += m_data.CurrentVelocity.y * Time.deltaTime;
				///NAN REMOVAL END
				if(pos.y <= m_data.TargetPosiiton.y)
				{
					pos.y = m_data.TargetPosiiton.y;
					
					m_gameObject.transform.position = pos;
					// Touching down raises OnLand, and the next line requests K_LAND, which leads
					// to coin drop.
					m_data.IsFalling = false;
					
					m_gameObject.GetComponent<ZombieControl>().SetTransition(LeaperZombieTransition.K_LAND);
				}
				else
				{
					m_gameObject.transform.position = pos;
				}
			}
			else
			{
				// If the state is entered after the leaper has already stopped falling, it
				// requests K_LAND right away.
				m_gameObject.GetComponent<ZombieControl>().SetTransition(LeaperZombieTransition.K_LAND);
			}
		}
	}
	#endregion

}

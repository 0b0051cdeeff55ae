/*
 * Defines the hand's state IDs, transition keys and state classes. IDs and transitions are static
 * instances of classes with protected constructors, so only the listed fields (or subclasses) can
 * create more. Each state keeps the hand's game object and the shared ZombieData. It asks for
 * changes by calling SetTransition on the controller component instead of driving the machine
 * itself. A hand goes from init to entering, waits there until its animator shows the idle clip,
 * then idles. Health reaching zero requests the kill transition.
 */
using UnityEngine;
using ZombieFSM;

namespace HandFSM
{
	/// <summary>
	/// Each field is a separate instance created once at type load, and these objects serve as the
	/// machine's state keys.
	/// </summary>
	public class HandStateID : ZombieStateID
	{
		protected HandStateID() : base()
		{}
		
		public static readonly HandStateID  K_HAND_ENTERING = new HandStateID();
		public static readonly HandStateID  K_HAND_IDLING = new HandStateID();
		public static readonly HandStateID  K_HAND_SHOT = new HandStateID();
		public static readonly HandStateID  K_HAND_HITBYEXPLOSION = new HandStateID();
		public static readonly HandStateID  K_HAND_DEAD = new HandStateID();
	}
	
	/// <summary>
	/// Each field is a distinct object used as a transition key in AddTransition and SetTransition
	/// calls.
	/// </summary>
	public class HandTransition : ZombieTransition
	{
		protected HandTransition() : base()
		{}
		
		public static readonly HandTransition  K_HAND_ENTER = new HandTransition(); 
		public static readonly HandTransition  K_HAND_IDLE = new HandTransition(); 
		public static readonly HandTransition  K_HAND_SHOT = new HandTransition(); 
		public static readonly HandTransition  K_HAND_HITBYEXPLOSION = new HandTransition(); 
		public static readonly HandTransition  K_HAND_KILL = new HandTransition(); 
	}

	
	public class HandInitState: InitState
    {
		public HandInitState(GameObject a_gameObject, ZombieData a_data):base(a_gameObject, a_data)
		{
			
		}
		
		public override void DoOnEnterState()
		{
            Debug.Log("HAND STATE: Init");
			base.DoOnEnterState();
		}
		
		/// <summary>
		/// Hook run when the base init completes; it hands control to the entering state.
		/// </summary>
		protected override void EndInit()
		{
			m_gameObject.GetComponent<ZombieControl>().SetTransition(HandTransition.K_HAND_ENTER);
		}
	}
	
	public class HandEnterState: FSMState
	{
		private GameObject m_gameObject;
		private ZombieData m_data;
        /// <summary>
        /// First Animator found on the object or its children, used to tell when the entry
        /// animation has finished.
        /// </summary>
        private Animator m_puppetAnim;
		
		public HandEnterState( GameObject a_gameObject, Vector3 a_target, ZombieData a_data)
		{
			this.stateID = HandStateID.K_HAND_ENTERING;
			m_gameObject = a_gameObject;
			m_data = a_data;
            m_puppetAnim = m_gameObject.GetComponentInChildren <Animator>();
		}

        public override void DoOnEnterState()
        {
            Debug.Log("HAND STATE: Enter");
            base.DoOnEnterState();
        }

		/// <summary>
		/// Health is checked first, so a kill request takes precedence over the idle check in the
		/// same frame.
		/// </summary>
		public override void DoUpdateState(GameObject a_gameObject)
		{
			if (m_data.m_health.IsZero())
			{
				m_gameObject.GetComponent<ZombieControl>().SetTransition(HandTransition.K_HAND_KILL);
			}
            
            else if(m_puppetAnim.GetCurrentAnimatorStateInfo(0).IsName("hand_idle"))
            {
            
                // Reaching the "hand_idle" clip on animator layer 0 marks the end of the entry
                // animation.
                m_gameObject.GetComponent<ZombieControl>().SetTransition(HandTransition.K_HAND_IDLE);
            
            }
 
        }
    }

    public class HandIdleState : FSMState
    {
        private GameObject m_gameObject;
        private ZombieData m_data;
        private Animator m_puppetAnim;

        public HandIdleState(GameObject a_gameObject, ZombieData a_data)
        {
            this.stateID = HandStateID.K_HAND_IDLING;

            m_gameObject = a_gameObject;
            m_data = a_data;
            m_puppetAnim = m_gameObject.GetComponentInChildren<Animator>();
        }

        public override void DoOnEnterState()
        {
            Debug.Log("HAND STATE: Idle");
            // Entering idle always clears the attack flag in the shared data.
            m_data.IsAttacking = false;
        }

        public override void DoUpdateState(GameObject a_gameObject)
        {
            if (m_data.m_health.IsZero())
            {
                DoOnHealthZero();
               
            }
        }

        /// <summary>
        /// Virtual so a derived idle state can react to zero health differently.
        /// </summary>
        protected virtual void DoOnHealthZero()
        {
            m_gameObject.GetComponent<HandControl>().SetTransition(HandTransition.K_HAND_KILL);
        }
    }
	
    public class HandShotState : ZombieFSM.ShotState
    {
        public HandShotState(GameObject a_gameObject, ZombieData a_data) : base(a_gameObject, a_data)
        {
            this.stateID = HandStateID.K_HAND_SHOT;
        }

        public override void DoOnEnterState()
        {
            Debug.Log("HAND STATE: Shot");
            base.DoOnEnterState();
        }

        /// <summary>
        /// Once a shot has been handled, the hand returns to idle.
        /// </summary>
        protected override void DoPostShot()
        {
            m_gameObject.GetComponent<HandControl>().SetTransition(HandTransition.K_HAND_IDLE);
        }

        /// <summary>
        /// Called by the base shot state in place of the post-shot step when health is zero.
        /// </summary>
        protected override void DoOnHealthZero()
        {
            m_gameObject.GetComponent<HandControl>().SetTransition(HandTransition.K_HAND_KILL);
        }

    }

    public class HandHitByExplosionState : ZombieFSM.HitByExplosionState
    {
        public HandHitByExplosionState(GameObject a_gameObject, ZombieData a_data) : base(a_gameObject, a_data)
        {
            this.stateID = HandStateID.K_HAND_HITBYEXPLOSION;
        }

        public override void DoOnEnterState()
        {
            Debug.Log("HAND STATE: Hit by explosion");
            // Damage is applied on entry, so each entry into this state applies one explosion
            // once.
            m_data.m_health.HitByExplosion(Explosion);

            if (m_data.m_health.IsZero())
            {
                m_gameObject.GetComponent<HandControl>().SetTransition(HandTransition.K_HAND_KILL);
            }
        }

        public override void DoUpdateState(GameObject a_gameObject)
        {
            // The next update always requests idle, so the state lasts about one frame after the
            // damage.
            m_gameObject.GetComponent<HandControl>().SetTransition(HandTransition.K_HAND_IDLE);
        }
    }

    public class HandDeadState : ZombieFSM.DeadState
    {
        public HandDeadState(GameObject a_gameObject) : base (a_gameObject)
        {
            this.stateID = HandStateID.K_HAND_DEAD;
            m_gameObject = a_gameObject; 
        }

        public override void DoOnEnterState()
        {
            Debug.Log("HAND STATE: Dead");
            base.DoOnEnterState();
        }

  
        /// <summary>
        /// A dead hand does nothing each frame until K_HAND_ENTER brings it back.
        /// </summary>
        public override void DoUpdateState(GameObject a_gameObject)
        {
          
        }
    }
}

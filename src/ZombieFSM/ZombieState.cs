/*
 * Defines the zombie's state IDs and the FSMState subclasses that drive its behaviour, all sharing
 * one ZombieData. A state changes the machine by calling ZombieControl.SetTransition with a
 * ZombieTransition. Init resets a reused zombie and hands over to advancing, which walks
 * horizontally at a speed damped by SpeedModifier. The barrier state damages its barrier each
 * frame. Shot and explosion states apply damage on entry and then kill, advance or resume the
 * barrier attack. Coin drop and dead end the zombie's life, and dead returns it to the pool.
 */
using UnityEngine;

namespace ZombieFSM
{
    /// <summary>
    /// Each ID is a distinct instance with no data, so states are told apart by reference. The
    /// protected constructor limits creation to this class and its subclasses.
    /// </summary>
    public class ZombieStateID : StateID
    {
        public static readonly ZombieStateID K_INIT = new ZombieStateID();
        public static readonly ZombieStateID K_ADVANCING = new ZombieStateID();
        public static readonly ZombieStateID K_ATTACKING_BARRIER = new ZombieStateID();
        public static readonly ZombieStateID K_SHOT = new ZombieStateID();
        public static readonly ZombieStateID K_HITBYEXPLOSION = new ZombieStateID();
        public static readonly ZombieStateID K_COIN_DROP = new ZombieStateID();
        public static readonly ZombieStateID K_DEAD = new ZombieStateID();

        protected ZombieStateID() { }
    }

    // This is the default state, if our health is full and we are not receiving any attacks then we are in init state
    public class InitState : FSMState
    {
        protected ZombieData m_data;
        protected GameObject m_gameObject;

        public InitState(GameObject a_gameObject, ZombieData a_data)
        {
            stateID = ZombieStateID.K_INIT;
            m_data = a_data;
            m_gameObject = a_gameObject;
        }

        /// <summary>
        /// Resets what a pooled zombie may carry from a previous life: full health, no attack
        /// target, a depth z that LocationSystem derives from the current y, every child
        /// HealthSystem reactivated and healed, and every child Collider2D re-enabled after
        /// DeadState disabled them. The true argument includes inactive children. EndInit then
        /// requests the next transition, so the state lasts one update.
        /// </summary>
        public override void DoUpdateState(GameObject a_gameObject)
        {
            // Restore full health and clear barrier attacking reference
            m_data.m_health.RestoreFullHealth();

            m_data.IsAttacking = false;
            m_data.BarrierAttacking = null;

            var transform = m_gameObject.transform;
            var depthPos = LocationSystem.Instance.GetDepthPosition(transform.position.y);

            transform.position = new Vector3(transform.position.x, transform.position.y, depthPos);

            // Reset all hand health and restore its full health
            HealthSystem[] handHealth = transform.GetComponentsInChildren<HealthSystem>(true);
            foreach (HealthSystem hh in handHealth)
            {
                hh.gameObject.SetActive(true);
                hh.m_health.RestoreFullHealth();
            }

            Collider2D[] cols = m_gameObject.transform.GetComponentsInChildren<Collider2D>(true);
            foreach (Collider2D col in cols)
            {
                col.enabled = true;
            }

            EndInit();
        }

        /// <summary>
        /// Virtual so a subclass can pick a different first transition.
        /// </summary>
        protected virtual void EndInit()
        {
            // Change from Init state to advance state
            m_gameObject.GetComponent<ZombieControl>().SetTransition(ZombieTransition.K_ADVANCE);
        }
    }

    public class AdvancingState : FSMState
    {
        private GameObject m_gameObject;
        private Vector3 m_target;
        private ZombieData m_data;

        private Rigidbody2D m_rigidbody;

        public AdvancingState(GameObject a_gameObject, Vector3 a_target, ZombieData a_data)
        {
            stateID = ZombieStateID.K_ADVANCING;
            m_gameObject = a_gameObject;
            m_target = a_target;
            m_data = a_data;
        }

        // Set parameters upon entering advance state
        public override void DoOnEnterState()
        {
            // Pinning the target's y to the current y limits movement to the x axis, toward the
            // target's x.
            m_target.y = m_gameObject.transform.position.y;
            m_data.IsAttacking = false;


            // The Rigidbody2D is looked up on first entry and reused afterwards.
            if (m_rigidbody == null)
            {
                m_rigidbody = m_gameObject.GetComponent<Rigidbody2D>();
            }
        }

        public override void DoUpdateState(GameObject a_gameObject)
        {
            if (m_data.m_health.IsZero())
            {
                DoOnHealthZero();
                return;
            }

            // A SpeedModifier of 0 or below counts as 1, and the result is clamped to [0,1].
            // Example: speed 2 and a 0.02 s frame give 0.04 units, and a modifier of 0.28 reduces
            // that to 0.0112.
            float distPerFrame = m_data.Speed * Time.deltaTime;            // Normal speed

            // Modify this distance per frame the zombie will travel with the modifier given by the speed modifier
            distPerFrame *= Mathf.Clamp01((m_data.SpeedModifier > 0) ? m_data.SpeedModifier : 1f);

            // Confusion time counts down only while advancing. IsConfused is reassigned each
            // frame, so OnConfused fires every frame until the flag turns false.
            if (m_data.IsConfused)
            {
                m_data.m_confusedSpeedModifierDuration -= Time.deltaTime;
                m_data.IsConfused = (m_data.m_confusedSpeedModifierDuration > 0) ? true : false;
            }

            // Move towards the target on y axis from current position by dist amount
            Vector3 currPos = a_gameObject.transform.position;
            // MoveTowards stops at the target without overshooting, and the Vector2 carries only x
            // and y.
            Vector2 newPos = Vector2.MoveTowards(currPos, m_target, distPerFrame);
            // Move zombie position to the new co-ordinates
            m_rigidbody.MovePosition(newPos);
        }

        protected virtual void DoOnHealthZero()
        {
            m_gameObject.GetComponent<ZombieControl>().SetTransition(ZombieTransition.K_KILL);
        }
    }

    public class AttackingBarrierState : FSMState
    {
        private ZombieData m_data;

        public AttackingBarrierState(ZombieData a_data)
        {
            stateID = ZombieStateID.K_ATTACKING_BARRIER;
            m_data = a_data;
        }

        /// <summary>
        /// Per-frame damage is AttackStrength times the frame time, making it a per-second rate: 10
        /// with a 0.02 s frame deals 0.2. BarrierAttacking must be set before entry. An inactive
        /// barrier sends the zombie back to advancing.
        /// </summary>
        public override void DoUpdateState(GameObject a_gameObject)
        {
            if (m_data.m_health.IsZero())
            {
                a_gameObject.GetComponent<ZombieControl>().SetTransition(ZombieTransition.K_KILL);
            }

            m_data.IsAttacking = true;

            if (m_data.BarrierAttacking.gameObject.activeInHierarchy)
            {
                m_data.BarrierAttacking.DoDamage(m_data.AttackStrength * Time.deltaTime, false);
            }
            else
            {
                // Return to advance state
                a_gameObject.GetComponent<ZombieControl>().SetTransition(ZombieTransition.K_ADVANCE);
            }
        }
    }

    public class ShotState : FSMState
    {
        public IBullet Bullet { get; set; }

        protected GameObject m_gameObject;
        protected ZombieData m_data;
        protected Animator m_puppetAnim;
        protected float m_timeSpentWaiting;
        /// <summary>
        /// The puppet's Animator is fetched once here, so ZombieView and its puppet must exist when
        /// the state is built.
        /// </summary>
        public ShotState(GameObject a_gameObject, ZombieData a_data)
        {
            stateID = ZombieStateID.K_SHOT;
            m_gameObject = a_gameObject;
            m_data = a_data;
            m_puppetAnim = m_gameObject.GetComponent<ZombieView>().GetPuppet().GetComponent<Animator>();
        }

        /// <summary>
        /// Bullet must be assigned before entry. Damage is applied first. Bullet.OnShot is called
        /// only if the zombie survives; otherwise a kill transition is requested.
        /// </summary>
        public override void DoOnEnterState()
        {
            m_data.m_health.Shot(Bullet);
            m_timeSpentWaiting = 0f;

            if (m_data.m_health.IsZero())
            {
                DoOnHealthZero();
            }
            else
            {
                Bullet.OnShot(m_gameObject);
            }
        }

        public override void DoUpdateState(GameObject a_gameObject)
        {
            m_timeSpentWaiting += Time.deltaTime;

            // Leaves as soon as layer 0 is not in a state tagged "shot", or once the waiting time
            // reaches that state's length, whichever comes first.
            if (!m_puppetAnim.GetCurrentAnimatorStateInfo(0).IsTag("shot") || m_timeSpentWaiting >= m_puppetAnim.GetCurrentAnimatorStateInfo(0).length)
            {
                DoPostShot();
            }
        }

        protected virtual void DoOnHealthZero()
        {
            m_gameObject.GetComponent<ZombieControl>().SetTransition(ZombieTransition.K_KILL);
        }

        protected virtual void DoPostShot()
        {
			// Unity's bool conversion treats a null or destroyed barrier as false, so the zombie
			// returns to advancing; otherwise it resumes the barrier attack.
			if (!m_data.BarrierAttacking)
				m_gameObject.GetComponent<ZombieControl>().SetTransition(ZombieTransition.K_ADVANCE);
			else
				m_gameObject.GetComponent<ZombieControl>().SetTransition(ZombieTransition.K_ATTACK_BARRIER);

        }

    }

    public class  HitByExplosionState : FSMState
    {

        public IExplosion Explosion { get; set; }

        protected GameObject m_gameObject;
        protected ZombieData m_data;

        public HitByExplosionState(GameObject a_gameObject, ZombieData a_data)
        {
            stateID = ZombieStateID.K_HITBYEXPLOSION;
            m_gameObject = a_gameObject;
            m_data = a_data;
        }

        /// <summary>
        /// Explosion must be assigned before entry; damage and its events are applied once, here.
        /// </summary>
        public override void DoOnEnterState()
        {
            m_data.m_health.HitByExplosion(Explosion);

            if (m_data.m_health.IsZero())
            {
                m_gameObject.GetComponent<ZombieControl>().SetTransition(ZombieTransition.K_KILL);
            }
        }

        /// <summary>
        /// Leaves on the first update with no animation wait, choosing the next state the same way
        /// as DoPostShot.
        /// </summary>
        public override void DoUpdateState(GameObject a_gameObject)
        {   
			if (!m_data.BarrierAttacking)
				m_gameObject.GetComponent<ZombieControl>().SetTransition(ZombieTransition.K_ADVANCE);
			else
				m_gameObject.GetComponent<ZombieControl>().SetTransition(ZombieTransition.K_ATTACK_BARRIER);

        }
    }

    public class CoinDropState : FSMState
    {
        private GameObject m_gameObject;
        private ZombieData m_data;

        public CoinDropState(GameObject a_gameObject, ZombieData a_data)
        {
            stateID = ZombieStateID.K_COIN_DROP;
            m_gameObject = a_gameObject;
            m_data = a_data;
        }

        /// <summary>
        /// Coins drop once at the current position, and the kill transition follows at once, so
        /// DoUpdateState has nothing to do.
        /// </summary>
        public override void DoOnEnterState()
        {
            CoinManager.Instance.DropCoins(m_gameObject.transform.position, m_data.m_coinsToDrop);
            m_gameObject.GetComponent<ZombieControl>().SetTransition(ZombieTransition.K_KILL);
        }

        public override void DoUpdateState(GameObject a_gameObject)
        {
            // do nothing
        }
    }

    public class DeadState : FSMState
    {
        protected GameObject m_gameObject;
        protected float m_timer;

        public DeadState(GameObject a_gameObject)
        {
            stateID = ZombieStateID.K_DEAD;
            m_gameObject = a_gameObject;
        }

        /// <summary>
        /// Disabling all child colliders stops further hits until InitState re-enables them on
        /// reuse. The manager is told at once, while the pool return waits on a 2-second timer.
        /// </summary>
        public override void DoOnEnterState()
        {
            Collider2D[] cols = m_gameObject.transform.GetComponentsInChildren<Collider2D>(true);
            foreach (Collider2D col in cols)
            {
                col.enabled = false;
            }

            ZombieManager.Instance.ZombieKilled(m_gameObject);
            
            m_timer = 2f;
        }

        public override void DoUpdateState(GameObject a_gameObject)
        {
            // The timer only runs while positive, so the zombie returns to the pool once per
            // entry.
            if (m_timer > 0f)
            {
                m_timer -= Time.deltaTime;
                if (m_timer <= 0f)
                {
                    ZombieManager.Instance.ZombieReturnToPool(m_gameObject);
                    
                }
            }
        }
    }

}

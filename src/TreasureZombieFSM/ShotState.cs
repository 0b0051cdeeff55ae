/*
 * Reaction to one bullet hit. Bullet must be set before entry, because entry applies its damage
 * through Health.Shot, which raises OnShot or OnDead. Entry also drops the band-crossing count
 * times m_coinsPerDrop coins (2 crossings at 5 per drop give 10, and a hit that crosses no band
 * gives 0) and requests K_KILL when health reaches zero. Otherwise, update keeps the shared
 * visibility timer running and requests K_RETURN once the puppet's current layer-0 animation
 * length has passed.
 */
using UnityEngine;

namespace TreasureZombieFSM
{
    public class ShotState : FSMState
    {
        public ShotState(GameObject a_gameObject, TreasureZombieData a_data)
        {
            stateID = TreasureZombieStateID.K_SHOT;
            m_gameObject = a_gameObject;
            m_data = a_data;
        }

        public IBullet Bullet { get; set; }

        public override void DoOnEnterState()
        {
            m_data.m_health.Shot(Bullet);
            // The animator is cached here because update reads its current state length every
            // frame.
            m_puppetAnim = m_gameObject.GetComponent<TreasureZombieView>().GetPuppet().GetComponent<Animator>();
            m_timeSpentWaiting = 0.0f;

            int numCoinsToDrop = m_data.CoinsToDrop();
            CoinManager.Instance.DropCoins(m_gameObject.transform.position, numCoinsToDrop * m_data.m_coinsPerDrop, m_data.m_valueOfCoin);
            if (m_data.m_health.IsZero())
            {
                m_gameObject.GetComponent<TreasureZombieControl>().SetTransition(TreasureZombieTransition.K_KILL);
            }
        }

        public override void DoUpdateState(GameObject a_gameObject)
        {
            // Advancing the shared timer here means time spent in the hit reaction still counts
            // against the visible time.
            m_data.m_timer.UpdateTimer(Time.deltaTime);
            m_timeSpentWaiting += Time.deltaTime;
            if (m_timeSpentWaiting >= m_puppetAnim.GetCurrentAnimatorStateInfo(0).length)
            {
                m_gameObject.GetComponent<TreasureZombieControl>().SetTransition(TreasureZombieTransition.K_RETURN);
            }
        }

        private GameObject m_gameObject;
        private TreasureZombieData m_data;
        private Animator m_puppetAnim;
        private float m_timeSpentWaiting;
    }
}

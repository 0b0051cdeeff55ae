/*
 * Handles a treasure zombie's death. On entry it records whether AIManager's auto-play-plus is
 * active (false when there is no AIManager). It then drops the death coins, disables every
 * BoxCollider2D under the object (inactive ones included), starts a 2 second wait and sends the
 * kill message. After the wait it deactivates the object and, unless auto-play was recorded, opens
 * the upsell prompt with the truncated total coin value; for example, 10 coins at 1.5 each give
 * 15.
 */
using UnityEngine;

namespace TreasureZombieFSM
{
    public class DeadState : FSMState
    {
        private const float k_timeToWait = 2f;

        public float chanceToPromptAd = 0.5f;

        public DeadState(GameObject a_gameObject, TreasureZombieData a_data)
        {
            stateID = TreasureZombieStateID.K_DEAD;
            m_gameObject = a_gameObject;
            m_data = a_data;
        }

        public override void DoOnEnterState()
        {
            // Recording this on entry means the prompt decision uses the auto-play state at the
            // moment of death, not 2 seconds later.
            m_cachedAutoPlayState = AIManager.Instance ? AIManager.Instance.AutoPlayPlusActive : false;
            CoinManager.Instance.DropCoins(m_gameObject.transform.position, m_data.m_coinsFromDeath, m_data.m_valueOfCoin);
            var colliders = m_gameObject.transform.GetComponentsInChildren<BoxCollider2D>(true);
            foreach (var collider in colliders)
            {
                collider.enabled = false;
            }
            m_timeToWait = k_timeToWait;
            MessengerManager.OnTreasureZombieKilled();
        }

        public override void DoUpdateState(GameObject a_gameObject)
        {
            // The wait crosses zero only once per entry, so the deactivation and prompt run once.
            if (m_timeToWait > 0.0f)
            {
                m_timeToWait -= Time.deltaTime;
                if (m_timeToWait <= 0.0f)
                {
                    m_gameObject.SetActive(false);
                    int totalVal = (int)(m_data.m_coinsFromDeath * m_data.m_valueOfCoin);

                    if (!m_cachedAutoPlayState)
                    {
                        OpenFrontEndScreen.Instance.OpenTreasureZombieUpsellPrompt(totalVal);
                    }
                }
            }
        }

        private GameObject m_gameObject;
        private TreasureZombieData m_data;
        private float m_timeToWait;
        private bool m_cachedAutoPlayState;
    }
}

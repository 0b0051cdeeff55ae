/*
 * First wait after InitState. Entry draws the hidden and visible times, starts the timer with the
 * hidden time, and hides the zombie, just as HiddenState does. When the timer finishes it requests
 * K_DISAPPEAR, without the appearance limit that HiddenState checks.
 */
using UnityEngine;

namespace TreasureZombieFSM
{
    public class InitWaitState : FSMState
    {
        public InitWaitState(GameObject a_gameObject, TreasureZombieData a_data)
        {
            stateID = TreasureZombieStateID.K_INIT_WAIT;
            m_data = a_data;
            m_gameObject = a_gameObject;
        }

        public override void DoOnEnterState()
        {
            m_data.HiddenTime = UnityEngine.Random.Range(m_data.m_minHiddenTime, m_data.m_maxHiddenTime);
            m_data.VisibleTime = UnityEngine.Random.Range(m_data.m_minVisibleTime, m_data.m_maxVisibleTime);
            m_data.m_timer.Init(m_data.HiddenTime);
            m_data.IsVisible = false;
        }

        public override void DoUpdateState(GameObject a_gameObject)
        {
            m_data.m_timer.UpdateTimer(Time.deltaTime);
            if (m_data.m_timer.IsTimerFinished())
            {
                m_gameObject.GetComponent<TreasureZombieControl>().SetTransition(TreasureZombieTransition.K_DISAPPEAR);
            }
        }

        private TreasureZombieData m_data;
        private GameObject m_gameObject;
    }
}

/*
 * Hidden phase between appearances. Entry draws a new hidden time and the visible time that
 * VisibleState will use next, starts the shared timer with the hidden time, and sets IsVisible
 * false, which raises OnHide. Update requests K_APPEAR once the timer finishes, but only while
 * CurrentNumAppearances is below m_maxNumAppearances. After that the zombie stays hidden until the
 * state changes another way.
 */
using UnityEngine;

namespace TreasureZombieFSM
{
    public class HiddenState : FSMState
    {
        public HiddenState(GameObject a_gameObject, TreasureZombieData a_data)
        {
            stateID = TreasureZombieStateID.K_HIDDEN;
            m_gameObject = a_gameObject;
            m_data = a_data;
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
            if (m_data.m_timer.IsTimerFinished() && m_data.CurrentNumAppearances < m_data.m_maxNumAppearances)
            {
                m_gameObject.GetComponent<TreasureZombieControl>().SetTransition(TreasureZombieTransition.K_APPEAR);
            }
        }

        private GameObject m_gameObject;
        private TreasureZombieData m_data;
    }
}

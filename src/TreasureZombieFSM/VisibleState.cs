/*
 * Visible phase of a treasure zombie. Entry acts only if the zombie is not already visible: it
 * starts the timer with the VisibleTime drawn earlier, sets IsVisible, which raises OnAppear, and
 * moves the object to a treasure spawn position with a depth z taken from its y. It also counts
 * one appearance. Re-entering while visible keeps the running timer, position and count. Update
 * requests K_DISAPPEAR when the timer finishes.
 */
using UnityEngine;

namespace TreasureZombieFSM
{
    public class VisibleState : FSMState
    {
        public VisibleState(GameObject a_gameObject, TreasureZombieData a_data)
        {
            stateID = TreasureZombieStateID.K_VISIBLE;
            m_gameObject = a_gameObject;
            m_data = a_data;
        }

        public override void DoOnEnterState()
        {
            if (!m_data.IsVisible)
            {
                m_data.m_timer.Init(m_data.VisibleTime);
                m_data.IsVisible = true;
                Vector3 positionToSpawn = LocationSystem.Instance.GetTreasurePositionToSpawn();
                m_gameObject.transform.position = new Vector3(positionToSpawn.x, positionToSpawn.y, LocationSystem.Instance.GetDepthPosition(positionToSpawn.y));
                m_data.CurrentNumAppearances++;
            }
        }

        public override void DoUpdateState(GameObject a_gameObject)
        {
            m_data.m_timer.UpdateTimer(Time.deltaTime);
            if (m_data.m_timer.IsTimerFinished())
            {
                m_gameObject.GetComponent<TreasureZombieControl>().SetTransition(TreasureZombieTransition.K_DISAPPEAR);
            }
        }

        private GameObject m_gameObject;
        private TreasureZombieData m_data;
    }
}

/*
 * Resets a treasure zombie for a new run. Its work happens on the first update, not on entry: it
 * builds the coin-drop bands, zeroes the appearance count, re-enables every BoxCollider2D that
 * DeadState turned off, marks the zombie hidden, and requests K_WAIT. TreasureZombieData.Init must
 * already have loaded health and m_dropsFromShots.
 */
using UnityEngine;

namespace TreasureZombieFSM
{
    public class InitState : FSMState
    {
        public InitState(GameObject a_gameObject, TreasureZombieData a_data)
        {
            stateID = TreasureZombieStateID.K_INIT;
            m_data = a_data;
            m_gameObject = a_gameObject;
        }

        public override void DoOnEnterState()
        {
        }

        public override void DoUpdateState(GameObject a_gameObject)
        {
            m_data.InitializeTreasureLoot();
            //Initialise data
            m_data.CurrentNumAppearances = 0.0f;
            var colliders = m_gameObject.transform.GetComponentsInChildren<BoxCollider2D>(true);
            foreach (var collider in colliders)
            {
                collider.enabled = true;
            }
            m_data.IsVisible = false;

            //Move onto next State
            m_gameObject.GetComponent<TreasureZombieControl>().SetTransition(TreasureZombieTransition.K_WAIT);
        }

        private TreasureZombieData m_data;
        private GameObject m_gameObject;
    }
}

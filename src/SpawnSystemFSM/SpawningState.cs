/*
 * Spawn-system state that, while current, advances the shared spawner held in SpawnSystemData by
 * each frame's delta time.
 */
using UnityEngine;

namespace SpawnSystemFSM
{
    public class SpawningState : FSMState
    {
        public SpawningState(SpawnSystemData a_data)
        {
            stateID = SpawnSystemStateID.K_SPAWNING;
            m_data = a_data;
        }

        public override void DoUpdateState(GameObject a_gameObject)
        {
            m_data.m_spawner.Update(Time.deltaTime);
        }

        private SpawnSystemData m_data;
    }
}

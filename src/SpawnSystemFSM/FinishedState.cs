/*
 * Final spawn-system state: it sets its ID to K_FINISHED, ignores the passed data, and does
 * nothing on update.
 */
using UnityEngine;

namespace SpawnSystemFSM
{
    public class FinishedState : FSMState
    {
        public FinishedState(SpawnSystemData a_data)
        {
            stateID = SpawnSystemStateID.K_FINISHED;
        }

        public override void DoUpdateState(GameObject a_gameObject)
        {
        }
    }
}

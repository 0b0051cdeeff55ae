/*
 * Animator state hook that, when its state exits, makes the AirStrikeBomb on the same object apply
 * its explosion.
 */
using UnityEngine;

public class TriggerAirStrikeDamage : StateMachineBehaviour {

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        AirStrikeBomb bomb = animator.gameObject.GetComponent<AirStrikeBomb>();
        if (bomb != null) {
            bomb.TriggerExplosion();
        }
    }
}

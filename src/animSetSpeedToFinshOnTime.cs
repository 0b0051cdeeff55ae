/*
 * Scales the animator speed so the entered state plays in the number of seconds given by the
 * "anim_time" parameter; for example, a 2 s state with anim_time 4 runs at 0.5. A value of zero or
 * below leaves the speed alone, and leaving the state resets the speed to 1.
 */
using UnityEngine;

public class animSetSpeedToFinshOnTime : StateMachineBehaviour {
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        float animTime = animator.GetFloat("anim_time");
        if (animTime > 0) {
            animator.speed = stateInfo.length / animTime;
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.speed = 1f;
    }
}

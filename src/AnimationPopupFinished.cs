/*
 * On entering its state, tells the nearest ActiveAbilityPopupController in the parents that it has
 * finished, then hides the animated object.
 */
using UnityEngine;

public class AnimationPopupFinished : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        ActiveAbilityPopupController popup = animator.GetComponentInParent<ActiveAbilityPopupController>();
        if(popup != null) {
            popup.Finished();
        }
        animator.gameObject.SetActive(false);
    }
}

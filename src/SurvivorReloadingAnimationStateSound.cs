/*
 * Animator state hooks that play a survivor's start-reload sound on entering the state and its
 * end-reload sound on leaving it. The survivor is identified by the instance ID of the animator's
 * parent object.
 */
using UnityEngine;

public class SurvivorReloadingAnimationStateSound : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        int id = animator.transform.parent.gameObject.GetInstanceID();

        SurvivorSFX.Instance.PlaySurvivorStartReloadSFX(id);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        int id = animator.transform.parent.gameObject.GetInstanceID();

        SurvivorSFX.Instance.PlaySurvivorEndReloadSFX(id);
    }
}

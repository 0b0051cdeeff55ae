/*
 * Plays the primary-attack gun sound for the survivor owning this animator each time the shooting
 * state is entered, but only during a run.
 */
using UnityEngine;

public class SurvivorShootingAnimationStateSound : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.transform.parent)
        {
            int id = animator.transform.parent.gameObject.GetInstanceID();

            if (LocalPlayer.Instance.isOnRun && SurvivorSFX.Instance)
                SurvivorSFX.Instance.PlaySurvivorSFX(id, SFXEvent.Gun_Shoot_Primary_Attack);
        }
    }
}

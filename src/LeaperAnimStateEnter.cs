/*
 * Animator state behaviour that plays a random leaper-enter sound whenever its state is entered.
 */
using UnityEngine;

public class LeaperAnimStateEnter : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		SoundManager.Instance.PlayRandomSFX(SFXEvent.Gameplay_Zombie_Leaper_Enter, 1.0f);
	}
}

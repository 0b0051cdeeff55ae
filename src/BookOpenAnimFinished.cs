/*
 * When the animator leaves the state this behaviour sits on, it tells the scene's
 * SurvivorStatManager, if one exists.
 */
using UnityEngine;

public class BookOpenAnimFinished : StateMachineBehaviour {
	override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        SurvivorStatManager survivorStatManager = FindObjectOfType<SurvivorStatManager> ();
        if (survivorStatManager != null)
		    survivorStatManager.OnBookOpened (animator);
	}
}

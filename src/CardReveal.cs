/*
 * Marks the parent card as revealed once the animator state finishes. GetComponentInParent also
 * checks the animator's own object first, and the lookup repeats on every state entry.
 */
using UnityEngine;

public class CardReveal : StateMachineBehaviour
{
    private CrateCard m_card;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_card = animator.GetComponentInParent<CrateCard>();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // This fires on every update past the end of the state, and CrateCard.Show ignores the
        // repeat calls.
        if (stateInfo.normalizedTime >= 1.0f)
        {
            m_card.Show();
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
       
    }
}

/*
 * Tells the card on the animator's parent object that it is ready whenever this animator state is
 * entered.
 */
using UnityEngine;

public class CardStart : StateMachineBehaviour
{
    private CrateCard m_card;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (m_card == null)
        {
            m_card = animator.transform.parent.GetComponent<CrateCard>();
        }

        if (m_card)
        {
            // Ready only changes anything while the card is still in its Init state.
            m_card.Ready();
        }
    }
}

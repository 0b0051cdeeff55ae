/*
 * Hands a card's final animated position to the parent CrateCard once this animator state has
 * played through. It calls InPosition every update after the end, but CrateCard only acts on the
 * first call, while it is still in its Move state.
 */
using UnityEngine;

public class CardPosition : StateMachineBehaviour
{
    private CrateCard m_card;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(m_card == null)
        {
            m_card = animator.transform.parent.GetComponent<CrateCard>();
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(stateInfo.normalizedTime >= 1.0f)
        {
            m_card.InPosition(animator.transform.localPosition);
        }
    }
}

/*
 * Animator state callback: on entering its state, finds and caches the animated object's CrateCard
 * once, then calls its Reveal.
 */
using UnityEngine;

public class CardFinish : StateMachineBehaviour {
    private CrateCard m_card;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (m_card == null) {
            m_card = animator.transform.GetComponent<CrateCard>();
        }
        m_card.Reveal();
    }
}

/*
 * When its animator state is entered, finds and caches the object's SurvivorStarUpgradeController
 * and tells it to wait for a tap.
 */
using UnityEngine;

public class GunUpgradeAnimFiinished : StateMachineBehaviour 
{
    SurvivorStarUpgradeController m_star;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(m_star == null)
            m_star = animator.GetComponent<SurvivorStarUpgradeController>();

        if(m_star != null)
            m_star.WaitForTap();      
    } 
}

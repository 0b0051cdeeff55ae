/*
 * Adds paratrooper animation to the zombie view: a "Fall" trigger and a "Land" trigger. Landing
 * also stops the entry particle effect when one is assigned.
 */
using UnityEngine;

public class ParaZombieView : ZombieView
{
	public GameObject m_enterPFX;
	
    public override void OnDeath()
    {
        base.OnDeath();
    }
	
	public void OnFall()
	{
		m_puppet.GetComponent<Animator>().SetTrigger("Fall");
	}
	
	public void OnLand(bool a_died)
	{
		m_puppet.GetComponent<Animator>().SetTrigger("Land");
		if(m_enterPFX != null)
		{
			ParticleSystem ps = m_enterPFX.GetComponent<ParticleSystem>();
		    if(ps != null)
		    {
		        ps.Stop();
		    }
		}
	}
}

/*
 * Leaper view: OnFall fires the puppet animator's Enter trigger, and OnLand fires Land and stops
 * the m_enterPFX particle system when both the object and that component exist.
 */
using UnityEngine;

public class LeaperZombieView : ZombieView
{
	public GameObject m_enterPFX;
	
	override public void OnDeath ()
    {
		base.OnDeath ();
    }
	
	public void OnFall()
	{
		m_puppet.GetComponent<Animator>().SetTrigger("Enter");
	}
	
	public void OnLand(bool a_died)
	{	
		m_puppet.GetComponent<Animator>().SetTrigger("Land");
		
		if(m_enterPFX != null)
		{
			ParticleSystem pfx = m_enterPFX.GetComponent<ParticleSystem>();

			if(pfx != null)
			{
				pfx.Stop();
			}
		}
	}
}

/*
 * Handles the boss's presentation. It fires the puppet animator's triggers for entry, hit, attack
 * and death, and it shows or hides the health bar. It also shows damage numbers and plays sounds
 * when the boss is shot or caught in a blast.
 */
using UnityEngine;
using MsgPack;
using UnityEngine.UI;

public class BossView : ZombieView {
	
	Slider progressionSlider;
	bool m_isDead = false;

	public override void Init()
	{
		m_dizzyPFX.SetActive(false);
		// The health bar ends up hidden; the entering state turns it on when the boss starts
		// walking.
		healthUI.gameObject.SetActive(true);
		healthUI.gameObject.SetActive(false); 
		
		GameObject progressObj = GameObject.Find("Stage Progress");
		if(progressObj != null)
		{
			progressionSlider = progressObj.GetComponent<Slider>();
			progressionSlider.value = 0.0f;
		}
		else Debug.Log("Couldn't find progress slider");		
	}
	
	public void OnEnter()
	{
		Debug.Log("Boss Wave: Defeat the boss!");
		m_puppet.GetComponent<Animator>().SetTrigger("Enter");
	}
	
	public void OnShowDamage()
	{
		Debug.Log("Boss Damage: Boss hit!");
		m_puppet.GetComponent<Animator>().SetTrigger("Hit");
		// m_isDead stops a late hit from bringing the bar back after OnDeath has hidden it.
		if (!m_isDead)
			healthUI.gameObject.SetActive(true);	


	}
	
	public void OnGameOver()
	{
		Debug.Log("Game Over: Failed to defeat the boss!");	    
		m_puppet.GetComponent<Animator>().SetTrigger("Attack");
	    
	}
	
	public override void OnDeath()
	{
		Debug.Log("Boss Defeated: Defeated the boss!");
		m_puppet.GetComponent<Animator>().SetTrigger("Death");
		healthUI.gameObject.SetActive(false);
		m_isDead = true;
	}
	
	public override void OnShot(IBullet a_bullet)
	{
		// Wraps the value into [0, 1): with a step of 0.2, a value of 0.9 becomes 0.1. The result
		// is passed to the damage display.
		m_tDamage = Mathf.Repeat(m_tDamage + m_tStep, 1);
		UIManager.Instance.ShowBulletDamage(a_bullet, m_tDamage);

		// Critical hits always play the critical sound; other hits play their sound only with the
		// configured chance.
		if(a_bullet.CriticalHit)
			SoundManager.Instance.PlaySFX(SFXEvent.Gameplay_Shot_Critical_Zombie);
		else if( Random.value < SoundManager.Instance.m_zombieSoundData.m_chanceOfHitSFX )
			SoundManager.Instance.PlaySFX(SFXEvent.Gameplay_Shot_Hit_Zombie);
	}

	public override void OnHitByExplosion(IExplosion a_exlosion)
	{
		UIManager.Instance.ShowExplosiveDamage(a_exlosion, gameObject.transform.position);

		SoundManager.Instance.PlayRandomSFX(SFXEvent.Gameplay_Zombie_Groan_N, 1.0f);
		if(a_exlosion.CriticalHit)
			SoundManager.Instance.PlaySFX(SFXEvent.Gameplay_Shot_Critical_Zombie);
			
		else
			SoundManager.Instance.PlaySFX(SFXEvent.Gameplay_Shot_Hit_Zombie);
	}
}

/*
 * Hit-zone health: each hit goes to the parent HealthSystem and also drains a child pool sized as
 * a fraction of the parent's maximum, raising OnDeath once that pool is empty.
 */
using UnityEngine;
using UnityEngine.Events;

public class ChildHealthSystem : HealthSystem
{
	public HealthSystem m_parent;
	public float percentageOfHealth = 0;
	public class ChildHealth : IHealth
	{
		public float MaxHealth
		{
			get; set;
		}
		
		public float CurrentHealth
		{
			get; set;
		}
		public void RestoreFullHealth()
		{
			CurrentHealth = MaxHealth;
		}
		
		public void DecreaseHealth(float a_value)
		{
			CurrentHealth = Mathf.Max(CurrentHealth - a_value, 0f);
		}
		
		public bool IsZero()
		{
			return CurrentHealth == 0f;
		}
	}
	public UnityEvent OnDeath = new UnityEvent();

	override public void Init()
	{
		m_health = new ChildHealth();
		
		// Reads the parent's health, so the parent must be initialised first; e.g. a parent max of
		// 200 with percentageOfHealth 0.25 gives 50, while the default 0 gives a pool that is
		// already empty, so the first shot raises OnDeath.
		m_health.MaxHealth = m_parent.m_health.MaxHealth * percentageOfHealth;
		
		m_health.RestoreFullHealth();
	}
	
	override public void Shot(IBullet a_bullet)
	{
		m_parent.Shot(a_bullet);
		
		m_health.DecreaseHealth(a_bullet.Damage);
		if(m_health.IsZero())
		{
			OnDeath.Invoke();
		}
	}
}

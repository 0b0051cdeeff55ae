/*
 * Holds the boss fight's shared state: the walk's end points and the speed derived from them, a
 * hit budget, and setter-only properties that raise events. Health changes reach OnTakeDamage,
 * which lowers HitRemaining as health falls through quarter steps. The state machine then calls
 * ShowDamage until CurrentHits catches up. The events these raise are what the view and AI respond
 * to.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BoomerKingBossData : ZombieData
{
	[Header("Boomer King Boss Data")]
	public float m_duration = 20.0f;
	public float m_shotDamageMod = 1.0f;
	public List<BossToSpawn.MinionData> m_minionList;

	public float m_minionSpawnRate = 1.0f;
	
	///////////
	// Positions

	public Vector3 m_spawnPoint = new Vector3(8.0f,0,0);
	public Vector3 m_targetPoint = new Vector3(-2.0f,0,0);
	
	////////////////
	// Shot variables

	public int CurrentHits = 4;
	public int HitRemaining = 4;
	public int MaxHits = 4;
	
	private float m_thresholdStep = 0.25f;
	private float m_nextThreahold = 0.75f;
	public bool IsDead = false;
	
	// Constructor
	public BoomerKingBossData()
	{
		m_health = new Health();	
	}
		
	/// <summary>
	/// Speed is the x distance covered per second so that the walk lasts m_duration. With the
	/// defaults, (8 - (-2)) / 20 gives 0.5 units per second. m_duration must be set before either
	/// setter runs.
	/// </summary>
	public void SetSpawnPoint(Vector3 a_position)
	{
		m_spawnPoint = a_position;
		float distance = m_spawnPoint.x - m_targetPoint.x;
		Speed = distance/m_duration;
	}
	
	public void SetTargetPoint(Vector3 a_position)
	{
		m_targetPoint = a_position;
		
		float distance = m_spawnPoint.x - m_targetPoint.x;
		Speed = distance/m_duration;
	}
	
	// Events
	public delegate void OnEnterAction();
	public event OnEnterAction OnEnter;
	/// <summary>
	/// Setter-only: assigning true raises OnEnter, and assigning false does nothing.
	/// </summary>
	public bool HasEntered { set{if(value && OnEnter!=null)OnEnter();} }
	
	public delegate void OnGameOverAction();
	public event OnGameOverAction OnGameOver;
	
	public delegate void OnBossDamageAction();
	public event OnBossDamageAction OnBossDamage;

	public delegate void OnBossDeathAction();
	public event OnBossDeathAction OnBossDeath;

	public void OnTakeDamage(float a_remainingHealth)
	{
		// a_remainingHealth is a health fraction; this walks down steps of 0.25. For example, 0.4
		// crosses 0.75 and 0.5, so HitRemaining goes from 4 to 2 and the next step is 0.25. A
		// value of 0 uses up all four.
		while(m_nextThreahold >= a_remainingHealth)
		{
			m_nextThreahold -= m_thresholdStep;
			HitRemaining--;
		}
	}
	
	public void ShowDamage()
	{
		CurrentHits--;
		if(OnBossDamage!=null)OnBossDamage();
	}
	
	public bool IsAtBarricade { set{if(value && OnGameOver!=null)OnGameOver();} }

	public bool IsBossDead { set{if(value && OnBossDeath!=null)OnBossDeath();} }
}

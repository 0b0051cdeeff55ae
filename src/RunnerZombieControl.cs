/*
 * Builds a plain ZombieData from spawn settings: health, coins, speed, speed modifier, attack
 * strength and crawl speed.
 */
using UnityEngine;

public class RunnerZombieControl : ZombieControl 
{
	
	
	protected override void InitData (ZombieToSpawn a_zombieData)
	{
		m_data = new ZombieData();
		m_data.m_health.MaxHealth = a_zombieData.m_health;
		m_data.m_coinsToDrop = a_zombieData.m_coins;
		m_data.Speed = a_zombieData.m_speed;
		m_data.m_baseSpeedModifier = a_zombieData.m_speedModifier;
		m_data.AttackStrength = a_zombieData.m_attackStrength;
		m_data.CrawlSpeed = a_zombieData.m_crawlSpeed;
	}
}

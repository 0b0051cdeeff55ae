/*
 * Minion spawner for the totem summoner boss. Init must run first: it fills one MinionSpawner per
 * minion entry. OnEnter starts a countdown of m_enterDelay seconds, then the spawn system starts.
 * Each frame, every spawner runs its own cycle: a wave of m_spawnNum minions spaced by
 * m_spawnTimer, then a wait of m_delayTimer, then a refill. Pausing freezes all timers, and game
 * over or the boss's death stops spawning.
 */
using UnityEngine;
using System.Collections.Generic; 

public class TotemSummonerBossAI : MonoBehaviour 
{
	private SpawnSystemControl m_spawnSystemControl;
	public float m_enterDelay = 3;
	
	public bool m_isActive;
	public float m_enterCounter;
	public List<BossToSpawn.MinionData>m_minionList;
	
	/// <summary>
	/// A struct, so Update copies each entry out, changes it and writes it back into the list.
	/// </summary>
	public struct MinionSpawner
	{
		public float m_delayTimer;
		public float m_spawnTimer;
		public float m_numLeftToSpawn;
	}
	
	public List<MinionSpawner>m_minionSpawners;
	public bool m_isSpawning;
	public int m_spawnCount;
	
	public void Init()
	{
		m_spawnSystemControl = FindObjectOfType<SpawnSystemControl>();
		m_spawnSystemControl.InitSpawnSystem(null, null);
		ZombieManager.Instance.m_totalZombieHealthBar.value = 1;
		m_minionSpawners = new List<MinionSpawner>();
		for (int i = 0; i < m_minionList.Count; i++)
		{
			MinionSpawner ms;
			ms.m_delayTimer = m_minionList[i].m_delayTimer;
			ms.m_spawnTimer = m_minionList[i].m_spawnTimer;
			ms.m_numLeftToSpawn = m_minionList[i].m_spawnNum;
			m_minionSpawners.Add(ms);
		}
		
	}
	
	void Update()
	{
		if(GameplayStateManager.Instance.Paused)
		{
		   return;
		}
		
		if (m_isActive)
		{
			m_enterCounter -= Time.deltaTime;
			if (m_enterCounter <= 0)
			{
				m_isActive = false;
				StartSpawnMinions();
			}
		}
		
		if (m_isSpawning)
		{
			for ( int i=0; i < m_minionSpawners.Count; i++)
			{
				MinionSpawner ms = m_minionSpawners[i];
				// Example with spawnNum 3, spawnTimer 1, delay 5: wait 5 s, refill to 3 with
				// spawnTimer 0, spawn at once, then one per second until none are left, then wait
				// 5 s again.
				if (ms.m_delayTimer <= 0 && ms.m_numLeftToSpawn > 0)
				{
					if (ms.m_spawnTimer <= 0)
					{
						SpawnMinion(m_minionList[i].m_minion);
						ms.m_numLeftToSpawn -=1f;
						if (ms.m_numLeftToSpawn == 0)
						{
							ms.m_delayTimer = m_minionList[i].m_delayTimer;
						}
						else
						{
							ms.m_spawnTimer = m_minionList[i].m_spawnTimer;
						}
					}
					else
					{
						ms.m_spawnTimer -= Time.deltaTime;
					}
				}
				else
				{
					ms.m_delayTimer -= Time.deltaTime;
					if (ms.m_delayTimer <= 0)
					{
						ms.m_numLeftToSpawn = m_minionList[i].m_spawnNum;
						ms.m_spawnTimer = 0;
					}
				}
				// Writes back the changed copy; without this the timers would never advance.
				m_minionSpawners[i] = ms;
			}
		}
	}
	
	public void OnEnter()
	{
		m_isActive = true;
		m_enterCounter = m_enterDelay;
	}
	
	private void StartSpawnMinions()
	{
		m_spawnSystemControl.StartSpawnSystem();
		m_isSpawning = true;
	}
	
	public void OnShowDamage()
	{
		
	}
	
	public void OnGameOver()
	{
		m_isSpawning = false;
	}
	
	public void OnBossDeath()
	{
		m_isSpawning = false;
	}

	private void SpawnMinion(ZombieToSpawn a_minion)
	{	
		m_spawnSystemControl.m_data.m_spawner.AddZombieToSpawn(a_minion);
		m_spawnCount++;
		// Spawn positions are reset every 26 spawns, when the counter passes 25.
		if (m_spawnCount > 25)
		{
			LocationSystem.Instance.ResetAvailibleSpawnPositions();
			m_spawnCount = 0;
		}
	}
}

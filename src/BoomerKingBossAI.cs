/*
 * Runs the minion waves for a boss fight on top of the shared spawn system. Init must be called
 * first: it finds the SpawnSystemControl, resets the total zombie health bar to full, and builds
 * one MinionSpawner per m_minionList entry. OnEnter then starts a countdown, and when it runs out
 * Update starts the spawn system and sets m_isSpawning. From then on each spawner repeats its own
 * cycle: wait its delay, spawn its batch one minion per interval, then wait again. OnGameOver and
 * OnBossDeath end the cycle by clearing m_isSpawning.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoomerKingBossAI : MonoBehaviour
{
    /// <summary>
    /// Mutable countdown copy of one m_minionList entry; m_delayTimer is the wait before a batch,
    /// m_spawnTimer the gap between minions, m_numLeftToSpawn the minions still owed in the current
    /// batch.
    /// </summary>
    public struct MinionSpawner
    {
        public float m_delayTimer;
        public float m_spawnTimer;
        public float m_numLeftToSpawn;
    }

    public void Init()
    {
        m_spawnSystemControl = GameObject.FindObjectOfType<SpawnSystemControl>();
        m_spawnSystemControl.InitSpawnSystem(null, null);

        ZombieManager.Instance.m_totalZombieHealthBar.value = 1.0f;
        m_minionSpawners = new List<MinionSpawner>();
        // Index i in m_minionSpawners pairs with index i in m_minionList, and Update reads the
        // reset values from the list entry with the same index.
        for (int i = 0; i < m_minionList.Count; i++)
        {   
            MinionSpawner spawner = new MinionSpawner();
            spawner.m_delayTimer = m_minionList[i].m_delayTimer;
            spawner.m_spawnTimer = m_minionList[i].m_spawnTimer;
            spawner.m_numLeftToSpawn = m_minionList[i].m_spawnNum;
            m_minionSpawners.Add(spawner);
        }
    }

    private void Update()
    {

        // Paused frames advance neither the entry countdown nor any spawner timer.
        if (GameplayStateManager.Instance.Paused)
        {
            return;
        }


        if (m_isActive)
        {
            // With the default m_enterDelay of 3.0, spawning starts on the first unpaused frame
            // after 3 seconds have accumulated since OnEnter.
            m_enterCounter -= Time.deltaTime;
            if (m_enterCounter <= 0)
            {
                m_isActive = false;
                StartSpawnMinions();
            }
        }

        if (m_isSpawning)
        {
            for (int i = 0; i < m_minionSpawners.Count; i++)
            {
                // MinionSpawner is a struct, so this is a copy; the write-back at the end of the
                // loop body is what keeps the changes.
                MinionSpawner spawner = m_minionSpawners[i];
                // Spawn Delay
                if (spawner.m_delayTimer <= 0 && spawner.m_numLeftToSpawn > 0)
                {
                    // The first minion of a batch spawns at once, because the delay branch below
                    // sets m_spawnTimer to 0 when it refills the batch.
                    if (spawner.m_spawnTimer <= 0)
                    {
                        SpawnMinion(m_minionList[i].m_minion);

                        spawner.m_numLeftToSpawn -= 1;
                        // After the last minion of the batch, the delay is re-armed, so the next
                        // frames take the delay branch. Example with spawnNum 3, spawnTimer 1,
                        // delay 5: spawns at about 5, 6 and 7 seconds, then the spawner waits 5
                        // more seconds and repeats.
                        if (spawner.m_numLeftToSpawn == 0)
                        {
                            spawner.m_delayTimer = m_minionList[i].m_delayTimer;
                        }
                        else
                        {
                            spawner.m_spawnTimer = m_minionList[i].m_spawnTimer;
                        }
                    }
                    else
                    {
                        spawner.m_spawnTimer -= Time.deltaTime;
                    }
                }
                else
                {
                    // When the delay expires, the batch count is refilled from the list entry and
                    // the interval timer is zeroed.
                    spawner.m_delayTimer -= Time.deltaTime;
                    if (spawner.m_delayTimer <= 0)
                    {
                        spawner.m_numLeftToSpawn = m_minionList[i].m_spawnNum;
                        spawner.m_spawnTimer = 0;
                    }
                }
                m_minionSpawners[i] = spawner;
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

    /// <summary>
    /// This only clears m_isSpawning; the spawn system started in StartSpawnMinions is not touched
    /// here.
    /// </summary>
    public void OnGameOver()
    {
        m_isSpawning = false;
    }

    public void OnBossDeath()
    {
        m_isSpawning = false;
    }

    /// <summary>
    /// Queues the minion on the spawn system's spawner. The 26th call pushes m_spawnCount past 25,
    /// which makes LocationSystem reset its available spawn positions and restarts the count at 0.
    /// </summary>
    private void SpawnMinion(ZombieToSpawn a_minion)
    {
        m_spawnSystemControl.m_data.m_spawner.AddZombieToSpawn(a_minion);
        m_spawnCount++;

        if (m_spawnCount > 25)
        {
            LocationSystem.Instance.ResetAvailibleSpawnPositions();
            m_spawnCount = 0;
        }
    }

    private SpawnSystemControl m_spawnSystemControl;
    public bool m_isActive;
    public float m_enterCounter;
    /// <summary>
    /// Seconds between OnEnter and the start of minion spawning.
    /// </summary>
    public float m_enterDelay = 3.0f;
    public bool m_isSpawning;
    public int m_spawnCount;
    public List<BossToSpawn.MinionData> m_minionList;
    public List<MinionSpawner> m_minionSpawners;
}

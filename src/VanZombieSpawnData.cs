/*
 * Holds spawn tuning for the van sequence. Initialize scales the zombie count range and initial
 * count by the van's 0–1 level and turns each type's spawn weight into a cumulative threshold.
 * GetZombieToSpawn then picks a type with one random roll, and ZombieSpawnRate maps the vignette's
 * spawn factor into the current range.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class VanZombieSpawnData
{
    [Header("Zombie Spawn Initial")]
    public float m_minInitialZombies = 1;
    public float m_maxInitialZombies = 1;

	public float m_initialZombies;
	
	[Header("Current Range at current van upgrade")]
	public float m_min;
	public float m_max;

    public float m_zombieSpawnRate;

    [Header("Min Range at MIN van upgrade")]
	public float m_minZombiesMinLevel = 1;
	public float m_maxZombiesMinLevel = 1;

    [Header("Max Range at MAX van upgrade")]
	public float m_minZombiesMaxLevel = 1;
	public float m_maxZombiesMaxLevel = 1;


    [Header("Zombie Types")]
    public List<VanZombieData> m_zombieData;

    public float ZombieSpawnRate()
    {
        // For example, m_min 1, m_max 5 and a spawn factor of 0.5 give 3.
        return Mathf.Lerp(m_min, m_max, m_zombieSpawnRate);
    }

    public void Initialize(VanData a_vanData)
    {
        m_min = Mathf.Lerp(m_minZombiesMinLevel, m_minZombiesMaxLevel, a_vanData.CurrentLevel01);
        m_max = Mathf.Lerp(m_maxZombiesMinLevel, m_maxZombiesMaxLevel, a_vanData.CurrentLevel01);

        // Truncated, so a lerp result of 2.7 gives 2 initial zombies.
        m_initialZombies = (int)Mathf.Lerp(m_minInitialZombies, m_maxInitialZombies, a_vanData.CurrentLevel01);
        
        float total = 0;

        foreach (var _item in m_zombieData)
        {
            total += _item.m_chanceToSpawn;
        }

        float lastChanceToSpawn = 0;
        foreach (var _item in m_zombieData)
        {
            // Weights 2, 1 and 1 total 4 and become thresholds 0.5, 0.75 and 1.0. The weights are
            // overwritten, so Initialize runs once per data set.
            _item.m_chanceToSpawn = lastChanceToSpawn + _item.m_chanceToSpawn / total;
            lastChanceToSpawn = _item.m_chanceToSpawn;
        }

        // The last threshold is forced to exactly 1.0 so rounding cannot leave a gap at the top.
        m_zombieData[m_zombieData.Count - 1].m_chanceToSpawn = 1.0f;
    }

    public string GetZombieToSpawn()
    {
        float val = Random.value;
        foreach (var _item in m_zombieData)
        {
            // The first threshold above the roll wins: with 0.5, 0.75 and 1.0, a roll of 0.6 picks
            // the second type.
            if(val < _item.m_chanceToSpawn)
            {
                return _item.m_zombieType;
            }
        }

        // Random.value can return 1.0, which passes no threshold and lands here on the last type.
        return m_zombieData[m_zombieData.Count - 1].m_zombieType;
    }
}

/*
 * Builds a plain ZombieData from the spawn settings and arms the optional boomer ability. The
 * explosion fields are set before ab.Init because Init copies them at that moment.
 */
using UnityEngine;

public class BoomerZombieControl : ZombieControl 
{
    protected override void InitData(ZombieToSpawn a_zombieData)
    {
        m_data = new ZombieData();

        m_data.m_health.MaxHealth = a_zombieData.m_health;
        m_data.m_coinsToDrop = a_zombieData.m_coins;

        m_data.Speed = a_zombieData.m_speed;
        m_data.m_baseSpeedModifier = a_zombieData.m_speedModifier;
        m_data.AttackStrength = a_zombieData.m_attackStrength;
        m_data.ExplosionRadius = a_zombieData.m_explosionRadius;
        m_data.ExplosionDamage = a_zombieData.m_explosionDamage;

        BoomerZombieAbility ab = GetComponent<BoomerZombieAbility>();
        if (ab != null)
        {
            ab.Init(m_data);
        }
    }
}

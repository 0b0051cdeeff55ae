/*
 * Points health at the zombie's ZombieData health and forwards bullet hits to ZombieControl; Init
 * must run first.
 */
using UnityEngine;

public class ZombieHealthSystem : HealthSystem
{
    private ZombieControl m_zombie;

    public override void Init()
    {
        m_zombie = gameObject.GetComponent<ZombieControl>();
        m_health = m_zombie.m_data.m_health;
    }

    public override void Shot(IBullet a_bullet)
    { 
        m_zombie.Shot(a_bullet);
    }
}

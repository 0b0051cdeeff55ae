/*
 * Connects a treasure zombie to HealthSystem: Awake points m_health at the control's shared data
 * health and forwards Shot to TreasureZombieControl.
 */
using UnityEngine;

public class TreasureZombieHealthSystem : HealthSystem
{
    private void Awake()
    {
        Init();
    }

    public override void Init()
    {
        m_zombie = gameObject.GetComponent<TreasureZombieControl>();
        m_health = m_zombie.m_data.m_health;
    }

    public override void Shot(IBullet a_bullet)
    {
        m_zombie.Shot(a_bullet);
    }

    private TreasureZombieControl m_zombie;
}

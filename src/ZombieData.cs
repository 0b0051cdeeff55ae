/*
 * Holds a zombie's stats and status flags and raises events when its speed, confusion, attacking
 * state or health changes. Speed is reduced by three sources combined in SpeedModifier. Stun time
 * runs down in DoUpdate, which needs one call per frame, while the advancing state counts down
 * confusion time. The nested Health class applies bullet, explosion and plain damage, clamps
 * health at zero, and raises a hit event followed by a death event when health reaches zero.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ZombieData
{
    public delegate void OnAttackingStateChangeAction(bool a_isAttacking);
    public delegate void OnIsConfuseAction(bool a_confused);
    public delegate void SpeedChangeAction(float a_speed);

    /// <summary>
    /// Listeners are invoked synchronously from the setters on every assignment, even when the
    /// value is unchanged.
    /// </summary>
    public event SpeedChangeAction OnSpeedChange;
    public event OnIsConfuseAction OnConfused;
    public event OnAttackingStateChangeAction OnAttackingStateChange;

    public float Speed
    {
        get { return m_speed; }
        set
        {
            // Listeners get the raw speed here, without SpeedModifier; only SetStun reports the
            // modified value.
            m_speed = value;
            if (OnSpeedChange != null)
            {
                OnSpeedChange(m_speed);
            }
        }
    }

    public float CrawlSpeed { get; set; }
    public Health m_health; // Health component containing all values related to health

    public float AttackStrength { get; set; }          // Damage per second attacking
    public float ExplosionRadius { get; set; }
    public int ExplosionDamage { get; set; }

    public bool IsConfused
    {
        get { return m_confused; }
        set
        {
            m_confused = value;
            if (OnConfused != null)
            {
                OnConfused(m_confused);
            }
        }
    }

    /// <summary>
    /// A positive duration turns on the stun factor in SpeedModifier until DoUpdate counts it down.
    /// a_speedModifier is the fraction of speed removed, so 0.3 leaves 70%. Listeners receive the
    /// already modified speed.
    /// </summary>
    public void SetStun(float a_duration, float a_speedModifier)
    {  
        m_stunDuration = a_duration;
        m_stunSpeedModifier = a_speedModifier;

        if(OnSpeedChange != null)
        {
            OnSpeedChange(m_speed * SpeedModifier);
        }
    }
    //读取三不同条件下的速度修饰符
    public float SpeedModifier
    {
        // Multiplies three factors. Base and stun are fractions removed (1 minus the value), while
        // the confusion value is used directly as a multiplier, and only while both its duration
        // and its value are positive. Example: base 0.2, confusion 0.5 active and stun 0.3 active
        // give 0.8 * 0.5 * 0.7 = 0.28. With base 0 and nothing active the result is 1.
        get
        {
            float baseValue = (1f - m_baseSpeedModifier);
            float confusion = (m_confusedSpeedModifierDuration > 0 && m_confusedSpeedModifier > 0f) ? m_confusedSpeedModifier : 1f;
            float stun = (m_stunDuration > 0) ? (1f - m_stunSpeedModifier) : 1f;

            return baseValue * confusion * stun;
        }
    }

    // Common stuff
    public float m_confusedSpeedModifierDuration;
    /// <summary>
    /// Direct speed multiplier while confused; 0 or less disables it even if duration remains.
    /// </summary>
    public float m_confusedSpeedModifier;

    public float m_stunDuration;
    public float m_stunSpeedModifier; //Stun Effect

    /// <summary>
    /// Permanent fraction of speed removed; 1 makes SpeedModifier 0, which the advancing state
    /// replaces with full speed.
    /// </summary>
    public float m_baseSpeedModifier;

    //存储正在攻击的障碍物数据
    public BarrierControl BarrierAttacking { get; set; }

    public bool IsAttacking
    {
        get { return m_attacking; }
        set
        {
            m_attacking = value;
            if (OnAttackingStateChange != null)
            {
                OnAttackingStateChange(m_attacking);
            }
        }
    }
    private float m_speed;

    private bool m_confused;

    private bool m_attacking;

    public float m_recoveryTime;

    //掉落金币数量
    public int m_coinsToDrop;

    /// <summary>
    /// When the remaining stun time crosses zero, SetStun(0, 0) clears the stun and notifies
    /// listeners of the restored speed. For example, 0.01 left and a 0.02 s frame give -0.01, so
    /// the reset runs once.
    /// </summary>
    public void DoUpdate()
    {
        if (m_stunDuration > 0f)
        {
            m_stunDuration -= Time.deltaTime;
            if (m_stunDuration <= 0f)
            {
                SetStun(0, 0);
            }
        }
    }

    /// <summary>
    /// Creates Health so a newly constructed instance has a non-null m_health.
    /// </summary>
    public ZombieData()
    {
        m_health = new Health();
    }

    [System.Serializable]
    public class Health : IHealth
    {
        public delegate void DamagedAction(int a_damage);

        public delegate void DeathAction();

        public delegate void HealthChangeAction(float a_percentageOfRemainingHealth);

        public delegate void HitByExplosionAction(IExplosion a_exlosion);

        public delegate void ShotAction(IBullet a_bullet);

        public event ShotAction OnShot;
        public event HitByExplosionAction OnHitByExplosion;
        public event DamagedAction OnTakeDamage;
        public event DeathAction OnDead;

        public event HealthChangeAction OnHealthChange;

        [SerializeField]
        private float m_maxHealth;

        /// <summary>
        /// Not serialized, so it stays 0 until RestoreFullHealth or the setter assigns it.
        /// </summary>
        private float m_currentHealth;

        /// <summary>
        /// Scales bullet and explosion damage, and 1 leaves them unchanged; Damage ignores it.
        /// </summary>
        private float m_damageModifier = 1;
        //MaxHealth 访问
        public float MaxHealth{
            get { return m_maxHealth; }
            set { m_maxHealth = value; }
        }

        public float CurrentHealth
        {
            get { return m_currentHealth; }
            set
            {
                // Listeners get the remaining fraction, e.g. 30 of 120 gives 0.25. If m_maxHealth
                // is 0, float division yields NaN or infinity instead of throwing.
                m_currentHealth = value;
                if (OnHealthChange != null)
                {
                    OnHealthChange(m_currentHealth / m_maxHealth);
                }
            }
        }

        public float DamageModifier
        {
            get { return m_damageModifier; }
            set { m_damageModifier = value; }
        }
        
       // Restore full health i.e: upon entering advance state from init state
        public void RestoreFullHealth()
        {
            CurrentHealth = m_maxHealth;
        }

        public void Shot(IBullet a_bullet)
        {
            // The scaled damage is written back to the bullet, so OnShot listeners see the damage
            // actually applied. On a lethal hit OnShot fires before OnDead.
            int adjustedDamage = (a_bullet.Damage * DamageModifier).RoundAwayFromZeroToInt();
            a_bullet.Damage = adjustedDamage;

            DecreaseHealth(adjustedDamage);

            if (IsZero())
            {
                if (OnShot != null)
                {
                    OnShot(a_bullet);
                }

                if (OnDead != null)
                {
                    OnDead();
                }
            }
            else if (OnShot != null)
            {
                OnShot(a_bullet);
            }
        }

        //爆炸伤害
        public void HitByExplosion(IExplosion a_explosion)
        {
            // Same flow as Shot: the damage is scaled, stored back in the explosion, then
            // OnHitByExplosion is raised, followed by OnDead if health is now zero.
            int adjustedDamage = (a_explosion.Damage * DamageModifier).RoundAwayFromZeroToInt();
            a_explosion.Damage = adjustedDamage;

            DecreaseHealth(adjustedDamage);

            if (IsZero())
            {
                if (OnHitByExplosion != null)
                {
                    OnHitByExplosion(a_explosion);
                }

                if (OnDead != null)
                {
                    OnDead();
                }
            }
            else if (OnHitByExplosion != null)
            {
                OnHitByExplosion(a_explosion);
            }
        }

        /// <summary>
        /// The amount is applied without DamageModifier; OnTakeDamage precedes OnDead on a lethal
        /// hit.
        /// </summary>
        public void Damage(int a_damage)
        {
            int adjustedDamage = a_damage;

            DecreaseHealth(adjustedDamage);

            if (IsZero())
            {
                if (OnTakeDamage != null)
                {
                    OnTakeDamage(adjustedDamage);
                }

                if (OnDead != null)
                {
                    OnDead();
                }
            }
            else if (OnTakeDamage != null)
            {
                OnTakeDamage(adjustedDamage);
            }
        }

        // Decrease health by specified amount
        public void DecreaseHealth(float a_value)
        {
            // Clamping at zero keeps IsZero's exact comparison reliable; e.g. 5 health minus 8
            // gives 0, not -3.
            CurrentHealth = Mathf.Max(CurrentHealth - a_value, 0);
        }

        public bool IsHealthFull()
        {
            // Exact float equality, true when current health equals the maximum, as right after
            // RestoreFullHealth.
            return (m_currentHealth == m_maxHealth) ? true : false;
        }

        public bool IsZero()
        {
            return (m_currentHealth == 0) ? true : false;
        }
    }
}

/*
 * Holds one treasure zombie's configuration and runtime state, shared by every TreasureZombieFSM
 * state: its Health, a count-up Timer, visibility events, hide and show time ranges, appearance
 * counts and coin settings. Init loads these from a MessagePack dictionary. InitializeTreasureLoot
 * then splits the health bar into equal bands. CoinsToDrop reports how many band edges have been
 * crossed since the last call, capped at m_dropsFromShots in total. Setting IsVisible raises
 * OnHide or OnAppear on every assignment, even when the value does not change.
 */
using System;
using MsgPack;
using UnityEngine;

[System.Serializable]
public class TreasureZombieData
{
    public Health m_health = new Health();
    public Timer m_timer = new Timer();
    public event HideAction OnHide;
    public event AppearAction OnAppear;

    public bool IsVisible
    {
        get { return m_visible; }
        set
        {
            m_visible = value;
            if (!m_visible)
            {
                if (OnHide != null)
                {
                    OnHide();
                }
            }
            else if (OnAppear != null)
            {
                OnAppear();
            }
        }
    }

    public int m_coinsPerDrop { get; set; }
    public int m_dropsFromShots { get; set; }
    public int m_coinsFromDeath { get; set; }
    public float m_valueOfCoin { get; set; }

    /// <summary>
    /// The number of shot drops already handed out, as opposed to m_dropsFromShots, which is the
    /// configured cap.
    /// </summary>
    public int DropsFromShots { get; set; }

    /// <summary>
    /// Must run after Init, because it reads m_dropsFromShots and the current health.
    /// </summary>
    public void InitializeTreasureLoot()
    {
        DropsFromShots = 0;
        // The band width is 1/(drops+1). With drops 3 the width is 0.25, and from full health the
        // first edge is 0.75, so edges fall at 0.75, 0.5 and 0.25.
        m_threshold = Mathf.Clamp01(1.0f / (m_dropsFromShots + 1));
        m_nextThreshold = m_health.CurrentHealth01() - m_threshold;
        Debug.Log("\nm_threshold: " + m_threshold + "\nm_nextThreshold: " + m_nextThreshold);
    }

    public int CoinsToDrop()
    {
        int numCoins = 0;
        float health01 = m_health.CurrentHealth01();
        // Several edges can be crossed by one hit. With width 0.25, next edge 0.75 and health
        // falling to 0.4, the loop counts 2 and leaves the next edge at 0.25.
        while (health01 < m_nextThreshold)
        {
            m_nextThreshold -= m_threshold;
            numCoins++;
        }

        // Caps the running total. With cap 3, 2 already dropped and 1 new crossing, 2+1<3 fails,
        // so 1 is returned and the total becomes 3. Every later call returns 0.
        if (DropsFromShots + numCoins < m_dropsFromShots)
        {
            DropsFromShots += numCoins;
        }
        else
        {
            numCoins = m_dropsFromShots - DropsFromShots;
            DropsFromShots = m_dropsFromShots;
        }
        return numCoins;
    }

    public float m_minHiddenTime { get; set; }
    public float m_maxHiddenTime { get; set; }

    public float HiddenTime
    {
        get
        {
            return m_hiddenTime;
        }

        set
        {
            m_hiddenTime = value;
        }
    }

    public float m_minVisibleTime { get; set; }
    public float m_maxVisibleTime { get; set; }

    public float VisibleTime
    {
        get
        {
            return m_visibleTime;
        }

        set
        {
            m_visibleTime = value;
        }
    }

    /// <summary>
    /// Both appearance counters are floats; HiddenState compares them and VisibleState increments
    /// CurrentNumAppearances.
    /// </summary>
    public float m_maxNumAppearances { get; set; }
    public float CurrentNumAppearances { get; set; }

    public void Init(MessagePackObjectDictionary a_properties)
    {
        // Key "h" supplies the maximum health, and RestoreFullHealth then raises OnHealthChange
        // with a ratio of 1.
        m_health.MaxHealth = a_properties["h"].AsInt32();
        m_health.RestoreFullHealth();
        m_coinsPerDrop = a_properties["coins_pre_drop"].AsInt32();
        m_dropsFromShots = a_properties["drops_from_shots"].AsInt32();
        m_coinsFromDeath = a_properties["coins_death"].AsInt32();
        m_valueOfCoin = a_properties["coin_value"].AsSingle();
        m_minHiddenTime = a_properties["min_hidden_time"].AsSingle();
        m_maxHiddenTime = a_properties["max_hidden_time"].AsSingle();
        m_minVisibleTime = a_properties["min_visible_time"].AsSingle();
        m_maxVisibleTime = a_properties["max_visible_time"].AsSingle();
        m_maxNumAppearances = a_properties["max_num_appearances"].AsInt32();
    }

    [System.Serializable]
    public class Health : IHealth
    {
        /// <summary>
        /// The finalizer clears the shot and death subscriptions.
        /// </summary>
        ~Health()
        {
            OnShot = null;
            OnDead = null;
        }

        public float MaxHealth
        {
            get
            {
                return m_maxHealth;
            }

            set
            {
                m_maxHealth = value;
            }
        }

        public float CurrentHealth
        {
            get
            {
                return m_currentHealth;
            }

            set
            {
                m_currentHealth = value;
                if (OnHealthChange != null)
                {
                    // The ratio passed to handlers is not clamped, and a MaxHealth of 0 gives a
                    // float division by zero.
                    OnHealthChange(m_currentHealth / m_maxHealth);
                }
            }
        }

        public float CurrentHealth01()
        {
            return Mathf.Clamp01(m_currentHealth / m_maxHealth);
        }

        public void RestoreFullHealth()
        {
            CurrentHealth = m_maxHealth;
        }

        /// <summary>
        /// Applies damage, then raises exactly one event: OnDead if health reached zero, otherwise
        /// OnShot.
        /// </summary>
        public void Shot(IBullet a_bullet)
        {
            DecreaseHealth(a_bullet.Damage);
            if (IsZero())
            {
                if (OnDead != null)
                {
                    OnDead(a_bullet);
                }
            }
            else if (OnShot != null)
            {
                OnShot(a_bullet);
            }
        }

        public void DecreaseHealth(float a_value)
        {
            // Clamping at 0 lets IsZero use an exact equality test.
            CurrentHealth = Mathf.Max(CurrentHealth - a_value, 0.0f);
        }

        public bool IsHealthFull()
        {
            return (m_currentHealth == m_maxHealth) ? true : false;
        }

        public bool IsZero()
        {
            return (m_currentHealth == 0) ? true : false;
        }

        public delegate void ShotAction(IBullet a_bullet);
        public delegate void DeathAction(IBullet a_bullet);
        public delegate void HealthChangeAction(float a_percentageOfRemainingHealth);

        public event ShotAction OnShot;
        public event DeathAction OnDead;
        public event HealthChangeAction OnHealthChange;

        [SerializeField]
        private float m_maxHealth;
        private float m_currentHealth;
    }

    /// <summary>
    /// Counts elapsed time up from 0 and is finished once it reaches the length given to Init;
    /// Init(0) is finished at once.
    /// </summary>
    public class Timer
    {
        public void UpdateTimer(float a_deltaTime)
        {
            m_currentTime += a_deltaTime;
        }

        public void Init(float a_length)
        {
            m_currentTime = 0.0f;
            m_endTime = a_length;
        }

        public bool IsTimerFinished()
        {
            return (m_currentTime >= m_endTime) ? true : false;
        }

        private float m_currentTime;
        private float m_endTime;
    }

    public delegate void AppearAction();
    public delegate void HideAction();

    private bool m_visible;
    private float m_threshold;
    private float m_nextThreshold;
    private float m_hiddenTime;
    private float m_visibleTime;
}

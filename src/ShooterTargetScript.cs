/*
 * A shootable hit zone. It forwards bullets to an attached HealthSystem and exposes per-zone
 * damage and critical-chance multipliers set in the inspector. Without a HealthSystem, shots are
 * dropped.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShooterTargetScript : MonoBehaviour, ITarget
{
    public HealthSystem m_healthSystem;

    [SerializeField]
    private float m_damageMultiplier;

    [SerializeField]
    private float m_criticalChanceMulti;

    public bool IsTargetableByNPC;

    private EventTrigger m_trigger;

    public Vector3 GetPosition()
    {
        if (m_healthSystem)
        {
            return m_healthSystem.transform.position;
        }

        // Returned when no HealthSystem is set.
        return new Vector3(0, -5, 0);
    }

    public float DamageMultiplier
    {
        get { return m_damageMultiplier; }
        set
        {
            m_damageMultiplier = value;
        }
    }

    public float CriticalChanceMulti
    {
        get { return m_criticalChanceMulti; }
        set
        {
            m_criticalChanceMulti = value;
        }
    }

    public bool IsActiveSelf
    {
        // Reflects the object's own active flag, which the boss toggles through
        // SetTargetScriptsEnabled.
        get { return gameObject.activeSelf; }
    }

    public void OnShot(IBullet a_bullet)
    {
        if (m_healthSystem != null)
        {
            m_healthSystem.Shot(a_bullet);
        }
    }
}

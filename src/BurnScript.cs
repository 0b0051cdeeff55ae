/*
 * Burn effect on a zombie. Init attaches a pooled burn effect and schedules DealDamage. DealDamage
 * hits the zombie every interval with a share of the total damage until the duration runs out or
 * health reaches zero, then ends the effect and removes the component.
 */
using UnityEngine;

public class BurnScript : MonoBehaviour {
    private ZombieControl m_control;
    public GunPfx m_pfx;

    private float m_duration;
    private float m_interval;
    private int m_damage;

    private void Awake() {
        m_control = gameObject.GetComponent<ZombieControl>();
    }

    
    public void Init(float a_duration, float a_interval, float a_damage, Vector3 a_hitLocation) {
        // A reused burn restarts its ticking instead of adding a second chain.
        CancelInvoke("DealDamage");
        GameObject tempPfx = GunPfxManager.Instance.GetBurnPfx();
        m_pfx = tempPfx.GetComponent<GunPfx>();
        m_pfx.transform.parent = transform;
        m_pfx.Init(a_duration, a_hitLocation);
        m_duration = a_duration;
        m_interval = a_interval;
        // Per-tick share; for example, 30 damage over 2 s at 0.5 s ticks gives 7.5, rounded to 8.
        m_damage = MathExtensions.RoundAwayFromZeroToInt(a_damage * a_interval / a_duration);

        Invoke("DealDamage", m_interval);
    }

    private void DealDamage() {
        if(m_control.m_data.m_health.IsZero()) {
            DestoryBurnScript();
        } else {
            m_control.m_data.m_health.Damage(m_damage);
            m_duration -= m_interval;
            // Ticks continue while a full interval remains, so 2 s at 0.5 s ticks four times and
            // deals 32 in the example above.
            if(m_duration >= m_interval) {
                Invoke("DealDamage", m_interval);
            } else {
                DestoryBurnScript();
            }
        }
    }

    private void DestoryBurnScript() {
        m_pfx.End();
        Destroy(this);
    }
}

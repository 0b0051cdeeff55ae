/*
 * Temporarily changes how much damage a zombie takes. Init attaches a pooled weaken effect, sets
 * the health damage modifier and schedules End. End, run after the duration, sets the modifier
 * back to 1, ends the effect and removes the component.
 */
using UnityEngine;

public class WeakenScript : MonoBehaviour {
    private ZombieControl m_control;
    public GunPfx m_pfx;

    private float m_duration;

    private void Awake() {
        m_control = gameObject.GetComponent<ZombieControl>();
    }

    public void Init(float a_duration, float a_damageModifier, Vector3 a_hitLocation) {
        m_pfx = GunPfxManager.Instance.GetWeakenPfx().GetComponent<GunPfx>();
        m_pfx.transform.parent = transform;
        m_pfx.Init(a_duration, a_hitLocation);
        m_pfx.transform.localPosition = Vector3.zero;
        m_duration = a_duration;
        m_control.m_data.m_health.DamageModifier = a_damageModifier;

        Invoke("End", m_duration);
    }

    public void End() {
        // Restores 1 rather than any value set before Init.
        m_control.m_data.m_health.DamageModifier = 1f;
        m_pfx.End();
        Destroy(this);
    }
}

/*
 * Slows a zombie for a set time. Init attaches a pooled slow effect, stuns the zombie with the
 * speed modifier, confuses it for the same span, and schedules End. End, run after the duration,
 * ends the effect and removes the component.
 */
using UnityEngine;

public class SlowDownScript : MonoBehaviour {
    private ZombieControl m_control;
    public GunPfx m_pfx;

    private float m_duration;

    private void Awake() {
        m_control = gameObject.GetComponent<ZombieControl>();
    }

    public void Init(float a_duration, float a_speedModifier, Vector3 a_hitLocation) {
        m_pfx = GunPfxManager.Instance.GetSlowPfx().GetComponent<GunPfx>();
        m_pfx.transform.parent = transform;
        m_pfx.Init(a_duration, a_hitLocation);
        m_pfx.transform.localPosition = Vector3.zero;
        m_duration = a_duration;

        m_control.m_data.SetStun(m_duration, a_speedModifier);
        m_control.DoConfuse(0f, m_duration);
        Invoke("End", m_duration);
    }



    public void End() {
        m_pfx.End();
        Destroy(this);
    }
}

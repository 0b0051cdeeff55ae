/*
 * Base for ability visual effects. Init stores the data and subscribes the three virtual hooks to
 * its activate, deactivate and touch events; subclasses override only the hooks they need.
 */
using UnityEngine;

public class ActivePFX : MonoBehaviour {

    protected ActiveAbilityData m_data;

    public virtual void Init(ActiveAbilityData a_data) {
        m_data = a_data;

        m_data.OnAbilityActive += OnActivate;
        m_data.OnAbilityDeactivate += OnDeactivate;
        m_data.OnActiveTouch += OnTargetTouch;
    }

    public virtual void OnActivate(float a_duration) {}
    public virtual void OnDeactivate() {}

    public virtual void OnTargetTouch(Vector3 a_point) {}
}

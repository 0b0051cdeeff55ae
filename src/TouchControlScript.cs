/*
 * Turns pointer input from the event system into aiming for the survivor group's leader. The
 * leader's SurvivorControl is fetched in Start and retried every frame until a leader exists. A
 * press hands its hit point to a pending targetable ability, or in manual mode starts aiming
 * there. Dragging moves the aim point, and releasing clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TouchControlScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    SurvivorControl m_leader;

    void Start()
    {
        if (SurvivorGroupManager.Instance.Leader != null)
        {
            m_leader = SurvivorGroupManager.Instance.Leader.GetComponent<SurvivorControl>();
        }
    }

    void Update()
    {
        if (m_leader == null && SurvivorGroupManager.Instance.Leader != null)
        {
            m_leader = SurvivorGroupManager.Instance.Leader.GetComponent<SurvivorControl>();
        }
    }

    public virtual void OnPointerDown(PointerEventData a_eventData)
    {
        // A targetable ability takes priority over manual aiming. This branch relies on m_leader
        // already being set, and clears the leader's aim before the ability takes the touch point.
        if (ActiveAbilitiesManager.Instance != null && ActiveAbilitiesManager.Instance.HasTargetableActive())
        {
            m_leader.m_data.HasTarget = false;
            m_leader.m_data.CurrentAimLocation = Vector3.zero;
            ActiveAbilitiesManager.Instance.TargetAquired(a_eventData.pointerPressRaycast.worldPosition);
        }
        else if (m_leader != null && AIManager.Instance.Manual)
        {
            m_leader.m_data.HasTarget = true;
            m_leader.m_data.CurrentAimLocation = a_eventData.pointerPressRaycast.worldPosition;
        }
    }

    public virtual void OnDrag(PointerEventData a_eventData)
    {
        if (m_leader != null && AIManager.Instance.Manual)
        {
            // Only the aim point moves; HasTarget keeps the value set on pointer down.
            Vector3 dragPoint = a_eventData.pointerCurrentRaycast.worldPosition;
            m_leader.m_data.CurrentAimLocation = dragPoint;
        }
    }

    public virtual void OnPointerUp(PointerEventData a_eventData)
    {
        if (m_leader != null && AIManager.Instance.Manual)
        {
            m_leader.m_data.HasTarget = false;
            m_leader.m_data.CurrentAimLocation = Vector3.zero;
        }
    }
}

/*
 * Moves a UI element between two points by adding a Vector3Transition to it. Each interpolated
 * point is converted into the parent canvas's local space before it is written to
 * anchoredPosition. The optional callback is forwarded from the transition's finished event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITransitionBetweenPoints
{
	public GameObject m_object;
	Vector3Transition m_transition;
	Vector3 m_start;
	Vector3 m_end;
	Transition<Vector3>.FinishedAction m_action;

	Canvas m_canvas;

	public UITransitionBetweenPoints(GameObject a_object, Vector3 a_start, Vector3 a_end, Transition<Vector3>.FinishedAction a_action = null)
	{
		Init(a_object, a_start, a_end, a_action);
	}

	public void Init(GameObject a_object, Vector3 a_start, Vector3 a_end, Transition<Vector3>.FinishedAction a_action = null)
	{
		m_object = a_object;
		m_transition = m_object.AddComponent<Vector3Transition>();

		m_canvas = m_object.GetComponentInParent<Canvas>();

		// The two slots are left empty here and filled only in Start, which also plays the
		// transition.
		m_transition.keyframes = new Transition<Vector3>.Keyframe<Vector3>[2];
		m_start = a_start;
		m_end = a_end;

		if (a_action != null)
		{
			m_action = a_action;
			m_transition.OnTransitionFinished += onFinish;
		}
	}

	public void Start(float a_duration)
	{
		m_transition.keyframes[0] = new Transition<Vector3>.Keyframe<Vector3>(m_start, 0);
		m_transition.keyframes[1] = new Transition<Vector3>.Keyframe<Vector3>(m_end, a_duration);
		m_transition.DoStartTransition((Vector3 value)=>
        {
            m_object.GetComponent<RectTransform>().anchoredPosition = ConvertToAnchorPosition(value);
        });
	}

	void onFinish()
	{
		if (m_action != null)
		{
			m_action();
		}
	}

	Vector2 ConvertToAnchorPosition(Vector2 a_pos)
	{
		// The Vector3 argument is narrowed to a Vector2 on the way in, so its z value is dropped
		// before the canvas converts the point.
		return (Vector2)m_canvas.transform.InverseTransformPoint(a_pos);
	}
}

/*
 * Plays a one-shot scale pulse. Animate records the current scale and starts a timer, and Update
 * multiplies that scale by the shared curve each frame. It uses unscaled time, so it runs while
 * the game is paused, then it restores the scale and removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonScaleAnim : MonoBehaviour
{
	AnimationCurve m_curve;
	RectTransform m_transform;
	Vector3 m_originalScale;
	float m_duration = 0;
	float m_counter = 0;
	bool m_active = false;

	void Awake()
	{
		m_curve = TransistionEditor.Instance.m_buttonScaleAnimCurve;
		m_transform = GetComponent<RectTransform>();
	}

	void Update()
	{
		if(m_active)
		{	
			float t = Mathf.Clamp01(m_counter/m_duration);
			float ts = m_curve.Evaluate(t);
			m_transform.localScale = ts * m_originalScale; 

			m_counter += Time.unscaledDeltaTime;

			if(m_counter >= m_duration)
			{
				m_active = false;
				m_transform.localScale = m_originalScale;
				Destroy(this);
			}
		}
	}

	public void Animate(float a_duration)
	{
		if(m_transform != null)
			m_originalScale = m_transform.localScale;

		m_duration = a_duration;
		m_counter = 0;
		m_active = true;
	}

	public void Stop()
	{
		if(m_transform != null)
			m_transform.localScale = m_originalScale;

		m_active = false;
	}
}

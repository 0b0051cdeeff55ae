/*
 * Flies one prestige token image from a source point to a target point over one second, along a
 * curve built from the two end points, then holds it at the target. On the first fixed step after
 * arriving, it writes the inventory total and the "x" count it was given, so a chain of tokens
 * raises the labels one arrival at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrestigeCrate : MonoBehaviour
{
	Image      m_image;
	Vector2    m_p1;
	Vector2    m_p2;
	Vector2    m_target;
	float      m_counter;
	float      m_duration;
	bool       m_arrived;

	Text m_inventory;
	Text m_label;
	long m_previous;
	long m_current;

	/// <summary>
	/// A disabled token in the pool sits out of view until Initialize places it again.
	/// </summary>
	void OnDisable()
	{
		// Move off screen for next time.
		transform.GetComponent<RectTransform>().anchoredPosition = new Vector2( -2000.0f, -2000.0f );
	}

	public void Initialize( Vector2 source, Vector2 target, Text inventory, Text label, long previous, long current )
	{
		if ( m_image == null )
		{
			m_image = GetComponent<Image>();
		}
		m_image.color = Color.white;

		m_p1 = source;
		m_target = target;

		// The flight lasts one second; m_counter at or past it marks arrival.
		m_duration = 1.0f;
		m_counter = 0.0f;
		m_arrived = false;

		m_inventory = inventory;
		m_label = label;
		m_previous = previous;
		m_current = current;

		transform.localScale = 0.8f * TransistionEditor.Instance.TopLeftScale;
		transform.GetComponent<RectTransform>().position = m_p1;
	}

	void FixedUpdate()
	{
		m_counter += Time.fixedDeltaTime;
		// This branch runs every fixed step after arrival, but the texts are written only on the
		// first step after arrival.
		if ( m_counter >= m_duration )
		{
			if ( !m_arrived )
			{
				m_arrived = true;
	            m_inventory.text = TuningManager.Instance.currencyTuning.Convert(m_previous + m_current);
				m_label.text = TextTableManager.Instance.GetText( "$crate_prestige", string.Empty ) + " x" + m_current;
			}

			transform.GetComponent<RectTransform>().position = m_target;
		}
		else
		{
			float t = Mathf.Clamp01( m_counter / m_duration );
			transform.GetComponent<RectTransform>().position = t.CalculateBezierPoint( m_p1, m_p1, m_target, m_target );
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// So I can get it to move upwards when animating and it's text can be changed
/// </summary>
public class DummyHitTextScript : MonoBehaviour
{	
	/// <summary>
	/// Used for customizing and GetComponent only once (can't rely on it being alive because animation recycles it)
	/// </summary>
	private Text m_damage;
	private float m_speed;
	private Vector3 m_direction;

	public void Init(int a_damage, float a_speed, Vector3 a_direction)
	{
		// Fetched once and reused when a recycled object gets Init again.
		if (m_damage == null)
		{
			m_damage = GetComponent<Text>();
		}

		if(m_damage != null)
		{
			m_damage.text = a_damage.ToString();
		}
		m_speed = a_speed;
		m_direction = a_direction;
	}

	void Update()
	{
		// Moves by speed units per second along direction; direction is not normalised, so its
		// length scales the speed.
		transform.position += m_direction * m_speed * Time.deltaTime;
	}//update
}//CLASS

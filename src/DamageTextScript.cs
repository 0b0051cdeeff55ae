/*
 * Moves a damage number along a direction at constant speed while a growing downward term makes it
 * fall, and keeps it on z = 0.
 */
using UnityEngine;

public class DamageTextScript : MonoBehaviour {
    public float    gravity;

    private Vector3 m_direction;
    private float   m_speed;
	private float   elapse_time;
	private float   m_height;

	public void Init( Vector3 a_direction, float a_speed )
	{
        m_direction = a_direction;
        m_speed     = a_speed;
		elapse_time = 0.0f;
		// Gravity is reset to 4.8 here, replacing any Inspector value.
		gravity     = 4.8f;
		m_height    = 0.0f;
	}

	// Update is called once per frame
	void Update () 
    {
        transform.position = transform.position + ( m_direction * m_speed * Time.deltaTime );

		// falling effect
		elapse_time += Time.deltaTime;
		// m_height accumulates: each frame subtracts 0.5·g·t² of total elapsed time, so the fall
		// speeds up quickly.
		m_height -= 0.5f * gravity * elapse_time * elapse_time;
		transform.position = transform.position + new Vector3( 0, m_height, 0) * Time.deltaTime;

        transform.position = new Vector3( transform.position.x, transform.position.y , 0 );
	}
}

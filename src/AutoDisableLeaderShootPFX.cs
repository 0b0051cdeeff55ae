/*
 * Hides its own GameObject once m_lifetime seconds have passed since it was last enabled, so
 * re-enabling restarts the countdown.
 */
using UnityEngine;

public class AutoDisableLeaderShootPFX : MonoBehaviour 
{
	public float m_counter;
	public float m_lifetime = 0.02f;

	void OnEnable()
	{
		m_counter = m_lifetime;
	}

	void Start () 
	{
		
	}
	
	void Update () 
	{
		m_counter -= Time.deltaTime;
		if( m_counter < 0 )
		{
			gameObject.SetActive( false );
		}
	}
}

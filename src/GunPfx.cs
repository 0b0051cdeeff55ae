/*
 * Pooled particle effect placed under a zombie. Init positions it, shows it for a duration and
 * subscribes End to the zombie's death. End stops the particles, unsubscribes, moves the object
 * back under GunPfxManager and hides it, whether it runs on timeout or on death. Init needs a
 * ZombieControl on a parent.
 */
using UnityEngine;

public class GunPfx : MonoBehaviour
{
	#region Member Variables

	private ParticleSystem m_pfx;
	private float m_counter;
	private bool m_isActive;

	private ZombieControl m_zombieControl;

	#endregion

	#region Unity lifecycle

	void Awake()
	{
		if (m_pfx == null)
		{
			m_pfx = GetComponent<ParticleSystem>();
		}
	}

	void Update()
	{
		// The counter keeps falling while the effect is inactive; m_isActive makes End run once
		// per Init.
		m_counter -= Time.deltaTime;
		if (m_isActive && m_counter <= 0)
		{
			End();
		}
	}

	#endregion

	#region Public Methods

	public void Init(float a_duration, Vector3 a_position)
	{
		m_isActive = true;
		m_counter = a_duration;
		transform.position = a_position;
		gameObject.SetActive(true);

		m_zombieControl = gameObject.GetComponentInParent<ZombieControl>();
		m_zombieControl.m_data.m_health.OnDead += End;
	}

	public void End()
	{
		m_isActive = false;
		m_pfx.Stop();
		if (m_zombieControl)
		{
			m_zombieControl.m_data.m_health.OnDead -= End;
			m_zombieControl = null;
		}
		transform.parent = GunPfxManager.Instance.transform;
		gameObject.SetActive(false);
	}

	#endregion
}

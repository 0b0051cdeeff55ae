/*
 * Deactivates its object m_lifetime seconds after each enable, and can move all its child particle
 * renderers, inactive ones included, onto a named sorting layer.
 */
using UnityEngine;

public class SurvivorUpgradePFX : MonoBehaviour
{
	public float m_counter = 0.0f;
	public float m_lifetime = 2.0f;

	void OnEnable()
	{
		// Restarted on each enable, so reactivating the object runs the full lifetime again.
		m_counter = m_lifetime;
	}

	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		m_counter -= Time.deltaTime;
		if (m_counter < 0f)
		{
			gameObject.SetActive(false);
		}
	}

	public void SetParticleSystemLayer(string a_sortingLayerName)
	{
		ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>(true);

		for (int i = 0; i < particleSystems.Length; i++)
		{
			ParticleSystem particleSystem = particleSystems[i];
			Renderer particleRenderer = particleSystem.GetComponent<Renderer>();
			particleRenderer.sortingLayerName = a_sortingLayerName;
		}
	}
}

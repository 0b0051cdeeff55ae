/*
 * Destroys its GameObject on the first frame its ParticleSystem is no longer alive.
 */
using UnityEngine;

public class ParticleSystemAutoDestroy : MonoBehaviour
{
	private ParticleSystem ps;

	public void Start()
	{
		ps = GetComponent<ParticleSystem>();
	}

	public void Update()
	{
		if (ps && !ps.IsAlive())
		{
			GameObject.Destroy(this.gameObject);
		}
	}
}

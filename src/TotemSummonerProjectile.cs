/*
 * Projectile that, on each enable, resets to startPos and picks a random stage barrier as its
 * target. Each frame it moves toward that barrier, and within 0.2 units it spawns an explosion
 * effect, deals damage once and hides itself after 0.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TotemSummonerProjectile : MonoBehaviour {
	public float damage;
	public Vector3 startPos;
	BarrierControl target;
	float travelTime;
	bool projectileHit;
	GameObject explosionPrefab;
	
	public void OnEnable()
	{
		transform.localPosition = startPos;
		transform.localScale = Vector3.one;
		travelTime = 0f;
		projectileHit = false;
		List<GameObject> barriers = StageManager.Instance.m_data.m_barriers;
		// The barrier list must be non-empty, and each pick is random per launch.
		target = barriers[UnityEngine.Random.Range(0, barriers.Count)].GetComponent<BarrierControl>();
		// The explosion prefab is taken from the first target and kept for later launches.
		if (explosionPrefab == null)
			explosionPrefab = target.m_pfxPrefab;
	}
	
	void Update()
	{
		if (projectileHit)
			return;
		
		//lerp towards the target barrier
		Vector3 newPos = Vector3.Lerp(transform.position, target.transform.position, travelTime*0.05f);
		transform.position = newPos;
		if (Vector3.Distance(transform.position, target.transform.position) < 0.2f)
		{
			//spawn explosion pfx
			if (explosionPrefab != null)
			{
				GameObject pfx = Instantiate(explosionPrefab);
				pfx.transform.position = transform.position;
				ParticleSystem system = pfx.GetComponent<ParticleSystem>();
				// The effect object is destroyed after its particle system's duration.
				Destroy(pfx, system.duration);
			}
			
			target.DoDamage(damage, false);
			projectileHit = true;
			StartCoroutine( HideProjectile() );
		}
		travelTime += Time.deltaTime;
		travelTime = Mathf.Clamp(travelTime, 0f, 1f);
	}

	IEnumerator HideProjectile()
	{
		float timer = 0.5f;
		while (timer > 0f)
		{
			timer -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		this.gameObject.SetActive(false);
	}
}

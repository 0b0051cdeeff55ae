/*
 * Runs an idle practice loop: the last leader survivor is loaded as a silhouette puppet, and every
 * three seconds it shoots a dummy while floating damage numbers appear. Awake reads the leader's
 * bulletsPerShot to size the per-bullet direction and speed arrays. The loader's callback starts
 * Practice, which waits for a UI object and clones the dummy_hit_text template so there is one
 * text per bullet. Burst shows a text per bullet, Spread a random count, and other gun types one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Playground.App;

public class BaseScreen : MonoBehaviour {

	Animator		m_dummy;
	Transform		m_leaderAnchor;
	Animator		m_leader;
	Transform		m_damageSpawn;
	Transform		m_uiRoot;
	/// <summary>
	/// Holds the template first and then its clones, one entry per bullet.
	/// </summary>
	List<GameObject> m_dummy_hit = new List<GameObject> ();
	Transform		m_damage;
	int				m_bullets_per_shot;
	DummyHitTextScript m_damage_hit_text;
	GunType			m_gunType;
	Vector3[]		m_randomDirections;
	float[]			m_speeds;

	void Awake() {
		m_dummy = transform.Find("dummy").GetComponent<Animator>();
		m_damageSpawn = transform.Find("dummy/damage_spawn");
		m_leaderAnchor = transform.Find("leader_anchor");

		//2018/2/19 添加子弹子个数
		m_bullets_per_shot = LocalPlayer.Instance.survivors [LocalPlayer.Instance.lastLeaderID].tuning.bulletsPerShot;

		// Sized once from the bullet count read above and reused by every volley.
		m_randomDirections = new Vector3[m_bullets_per_shot];
		m_speeds = new float[m_bullets_per_shot];

		Debug.Log("last leader: " + LocalPlayer.Instance.lastLeaderID);
		// LoadedSilhouettePuppet receives the result, and practice starts only from there.
		SilhouetteLoader.LoadSilhouettePuppet( LocalPlayer.Instance.lastLeaderID, m_leaderAnchor, Vector3.one, LoadedSilhouettePuppet, "bg" );
	}

	void LoadedSilhouettePuppet( RevealSurvivor a_revealSurvivor) {
		// A null result is logged and the practice loop never starts.
		if (a_revealSurvivor) {

			a_revealSurvivor.Reveal(0f, null);
			m_leader = a_revealSurvivor.GetComponent<Animator>();
			m_gunType = LocalPlayer.Instance.survivors[LocalPlayer.Instance.lastLeaderID].gunType;
			StartCoroutine (Practice ());
		} else {
			Debug.Log ("no leader survivor loaded: ");

		}
	}
		
	System.Collections.IEnumerator Practice() {
		m_leader.Rebind();

		// Polls once per frame until an object named UI exists; the template and clones are all
		// set up on the frame it is found.
		while(m_uiRoot == null) {
			yield return null;
			
			GameObject uiRoot = GameObject.Find("UI");
			
			if(uiRoot) {
				m_uiRoot = uiRoot.transform;
				
				m_damage = m_uiRoot.Find("dummy_hit_text");
				
				// First siblings draw before later UI children, so the texts appear behind them.
				m_damage.transform.SetAsFirstSibling();
				m_dummy_hit.Add (m_damage.gameObject);

				// Runs bulletsPerShot-1 times. Example: 3 bullets gives the template plus 2
				// clones, and 1 bullet gives no clones.
				for(int i = 0 ; i < m_bullets_per_shot - 1; i++)
				{
					GameObject go = GameObject.Instantiate(m_damage.gameObject);
					go.transform.SetParent(uiRoot.transform, false);
					go.transform.SetAsFirstSibling();
					m_dummy_hit.Add(go);
				}
				foreach (GameObject hitText in m_dummy_hit)
				{
					hitText.SetActive (false);
				}
			}
		}
		// Repeats until the leader or dummy animator is destroyed; each pass waits 3 seconds
		// first.
		while(m_leader && m_dummy) {
			yield return new WaitForSeconds(3f);

			m_leader.SetTrigger("shoot");
			m_dummy.SetTrigger("shot");
			if (m_dummy_hit.Count > 0)
			{
				// randomY is shared by the whole volley, while Burst and Spread overwrite randomX
				// for each bullet.
				float randomX = UnityEngine.Random.Range (0.1f, 0.6f);
				float randomY = UnityEngine.Random.Range (-0.5f, -0.2f);
				//gun type

				if (m_gunType == GunType.Burst)
				{
					foreach (GameObject hitText in m_dummy_hit) 
					{
						hitText.SetActive (false);
					}
					for (int i = 0; i < m_bullets_per_shot ; i++) 
					{
						m_speeds[i] = UnityEngine.Random.Range(0.5f, 1.0f);
						// Even indices lean left and sit nearer (x offset 0.1 to 0.3), odd indices
						// lean right and sit further out. Example: bullet 0 gets direction x
						// between -0.6 and 0, and bullet 1 gets x between 0 and 0.7.
						if (i % 2 == 0)
						{
							m_randomDirections [i] = new Vector3 (UnityEngine.Random.Range(-0.6f, 0f),1,0);
							randomX = UnityEngine.Random.Range (0.1f, 0.3f);
						}
						else
						{
							m_randomDirections [i] = new Vector3 (UnityEngine.Random.Range(0f, 0.7f),1,0);
							randomX = UnityEngine.Random.Range (0.3f, 0.6f);
						}

						m_damage_hit_text = m_dummy_hit [i].GetComponent<DummyHitTextScript> ();
						m_damage_hit_text.transform.position = m_damageSpawn.position + new Vector3 (randomX, randomY, 0);
						// Damage falls back to 0 when the app manager has no local player.
						m_damage_hit_text.Init ((Playground.App.Manager.LocalPlayer != null ? LocalPlayer.Instance.survivors [LocalPlayer.Instance.lastLeaderID].totalDamage : 0), m_speeds[i], m_randomDirections[i]);

						m_damage_hit_text.gameObject.SetActive (true);
					}
				}
				else if (m_gunType == GunType.Spread)
				{
					foreach (GameObject hitText in m_dummy_hit) 
					{
						hitText.SetActive (false);
					}
					Int32 maxCount = LocalPlayer.Instance.survivors [LocalPlayer.Instance.lastLeaderID].tuning.bulletsPerShot;

					// The int overload excludes the maximum, so shotCount runs from 2 to
					// bulletsPerShot. Example: 5 gives 2 to 5 texts, indexing arrays sized in
					// Awake.
					Int32 shotCount = UnityEngine.Random.Range (2, maxCount + 1);
					for (Int32 i = 0; i < shotCount; i++)
					{
						m_speeds[i] = UnityEngine.Random.Range(0.5f, 1.0f);
						if (i % 2 == 0)
						{
							m_randomDirections [i] = new Vector3 (UnityEngine.Random.Range(-0.6f, 0f),1,0);
							randomX = UnityEngine.Random.Range (0.1f, 0.3f);
						}
						else
						{
							m_randomDirections [i] = new Vector3 (UnityEngine.Random.Range(0f, 0.7f),1,0);
							randomX = UnityEngine.Random.Range (0.3f, 0.7f);
						}

						m_damage_hit_text = m_dummy_hit [i].GetComponent<DummyHitTextScript> ();
						m_damage_hit_text.transform.position = m_damageSpawn.position + new Vector3 (randomX, randomY, 0);
						m_damage_hit_text.Init ((Playground.App.Manager.LocalPlayer != null ? LocalPlayer.Instance.survivors [LocalPlayer.Instance.lastLeaderID].totalDamage : 0), m_speeds[i], m_randomDirections[i]);

						m_damage_hit_text.gameObject.SetActive (true);
					}
				}
				else
				{
					// Other gun types show only the template, at the spawn point, drifting at
					// speed 1 along (-0.3, 1, 0).
					m_speeds[0] = 1.0f;

					m_damage_hit_text = m_dummy_hit [0].GetComponent<DummyHitTextScript> ();
					m_damage_hit_text.transform.position = m_damageSpawn.position ;
					m_damage_hit_text.Init ((Playground.App.Manager.LocalPlayer != null ? LocalPlayer.Instance.survivors [LocalPlayer.Instance.lastLeaderID].totalDamage : 0), m_speeds[0], new Vector3 (-0.3f, 1, 0));

					m_damage_hit_text.gameObject.SetActive (true);
				}
			}

		}
	}
}

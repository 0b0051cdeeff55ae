/*
 * Loads survivor puppet prefabs from per-survivor asset bundles and caches them by id. Requests go
 * on a pending stack. A coroutine started by OnConnected moves at most one id per frame into the
 * in-flight set, and only while fewer than two loads run. When a bundle arrives, the prefab is
 * cached, parked under a far-off holder and handed to each callback queued for that id.
 * OnConnected must run before GetPuppet or AddPuppet, because it creates the collections they use.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class PuppetLoader : MonoBehaviour 
{
	/// <summary>
	/// Receives the survivor id and the cached prefab itself.
	/// </summary>
	public delegate void PuppetReady(string id, GameObject puppet);
	
	const int k_maxSimultaneousDownload = 2;

	Transform m_holder;

	/// <summary>
	/// Callbacks waiting on ids that are not loaded yet; an id's entry is removed once its
	/// callbacks have run.
	/// </summary>
	Dictionary<string, List<PuppetReady>> m_callbacks;

	/// <summary>
	/// A stack, so the most recently requested id is loaded first.
	/// </summary>
	Stack<string> m_pending;
	/// <summary>
	/// Ids whose bundle request is in flight; its size caps how many loads run at once.
	/// </summary>
	HashSet<string> m_current;

	Dictionary<string, GameObject> m_puppets;

	public void OnConnected()
	{
		if(m_callbacks == null) 
		{
			m_callbacks = new Dictionary<string, List<PuppetReady>>();
		}

		// On the first connection this creates the holder and the collections and queues the
		// current team. Later connections only queue live, unlocked survivors that are not cached
		// yet.
		if(m_puppets == null)
		{
			m_holder = new GameObject("puppet_holder").transform;
			m_holder.transform.parent = this.transform;
			// The holder is offset far from the origin so cached prefabs stay out of view.
			m_holder.localPosition = new Vector3(0,-1000,-1000);

			m_puppets = new Dictionary<string, GameObject>(25);
			m_current = new HashSet<string>();

			m_pending = new Stack<string>();

			var ids = (from x in LocalPlayer.Instance.team select x.Value.id).ToList();
			foreach(var id in ids)
			{
				m_pending.Push(id);
			}
		}
		else
		{
			List<string> survivors = 
			(from x in LocalPlayer.Instance.survivors
			where x.Value.live && x.Value.unlocked
			select x.Value.id).ToList();

			List<string> puppets = 
			(from x in m_puppets select x.Key).ToList();

			foreach(var id in survivors)
			{
				if(!puppets.Contains(id))
				{
					m_pending.Push(id);
				}
			}
		}

		StartCoroutine(LoadPuppetAsync());
	}

	IEnumerator LoadPuppetAsync()
	{
		while(true)
		{		
			// Starts at most one load per frame, and only while fewer than
			// k_maxSimultaneousDownload are in flight.
			if(m_current != null && m_current.Count < k_maxSimultaneousDownload && m_pending != null && m_pending.Count > 0)
			{
				var id = m_pending.Pop();
				LoadPuppet(id);
			}

			yield return null;
		}
	}

	void AddCallback(string id, PuppetReady callback)
	{
		if(callback == null)
		{
			return;
		}

		if(m_callbacks.ContainsKey(id))
		{
			var callbacks = m_callbacks[id];
			callbacks.Add(callback);
			m_callbacks[id] = callbacks;
		}
		else
		{
			var callbacks =	new List<PuppetReady>();
			callbacks.Add(callback);
			m_callbacks.Add(id, callbacks);
		}
	}

	public void GetPuppet(string id, PuppetReady callback)
	{
		if(callback == null)
		{
			return;
		}

		// Already cached: the callback runs at once, before GetPuppet returns.
		if(m_puppets.ContainsKey(id))
		{
			callback(id, m_puppets[id]);
		}
		else if(m_pending.Contains(id) || m_current.Contains(id))
		{
			AddCallback(id, callback);
		}
		else
		{
			AddCallback(id, callback);
			m_pending.Push(id);
		}
	}
	
	/// <summary>
	/// Queues a load with no callback unless the puppet is already loaded, pending or in flight.
	/// </summary>
	public void AddPuppet(string id)
	{
		if(!m_puppets.ContainsKey(id) && !m_pending.Contains(id) && !m_current.Contains(id))
		{
			m_pending.Push(id);
		}
	}

	void LoadPuppet(string id)
	{
		Debug.Log("loading puppet : " + id);

		string survivorName = id;
		string bundleName = "survivor_" + id;

		if(m_puppets.ContainsKey(id))
		{
			Debug.Log("LoadPuppet: m_puppets: " + id);
			return;
		}
		
		// Popping already removed this id, so this only triggers when the id was pushed more than
		// once; the load is left to the copy still on the stack.
		if(m_pending.Contains(id))
		{
			Debug.Log("LoadPuppet: m_pending: " + id);
			return;
		}

		if(m_current.Contains(id))
		{
			Debug.Log("LoadPuppet: m_current: " + id);
			return;
		}

		// Marked in flight before the request, so GetPuppet and AddPuppet treat the id as in
		// progress.
		m_current.Add(id);
	
		AssetManager.Instance.RequestAssetBundle(bundleName, 
			delegate(AssetBundle a_assetBundle) 
			{
				if(a_assetBundle != null) 
				{
					GameObject puppet = a_assetBundle.LoadAsset<GameObject>(survivorName);

					if(puppet == null)
					{
						Debug.LogError("ERROR: " + survivorName+"Prefab is null");
					}
					else
					{
						m_puppets.Add(survivorName, puppet);

						puppet.transform.parent = m_holder;
						puppet.transform.localScale = 0.85f * Vector3.one;
						puppet.transform.position = new Vector3(-1000,-1000,0);

						if(m_callbacks.ContainsKey(survivorName))
						{
							foreach(var callback in m_callbacks[survivorName])
							{
								if(callback != null)
								{
									callback(survivorName, puppet);
								}
							}
							
							m_callbacks.Remove(survivorName);
						}
					}

					AssetManager.Instance.UnloadAssetBundle(bundleName, false);
				}

				// Cleared whether or not the bundle or prefab loaded, which frees a slot for the
				// next pending id. Callbacks for a failed load stay registered.
				m_current.Remove(survivorName);
			}, 
			3
		);
	}
}

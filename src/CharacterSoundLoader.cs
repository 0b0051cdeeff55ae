/*
 * Maps gun types to SoundContext children, parsing each child's name into a gun type, and returns
 * the context for a survivor's gun or a disabled fallback.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterSoundLoader : MonoBehaviour 
{
	public SoundContext m_default;

	public Dictionary<GunType, SoundContext> m_data;
	bool inited = false;

	// Use this for initialization
	void Start () 
	{
		Init();
	}

	void Init() 
	{
		// Init runs from Start or from the first lookup, whichever comes first. The flag stops a
		// second pass from adding keys again, which Dictionary.Add would reject.
		if (inited) return;
		if (m_data == null)		
			m_data = new Dictionary<GunType, SoundContext>();
		foreach(Transform child in transform) 
		{
			var soundContext = child.gameObject.GetComponent<SoundContext>();
			if (soundContext != null)
			{
				Debug.Log("Loaded sounds for: " + child.name);
				m_data.Add(SurvivorTuning.ParseGunType(child.name), soundContext);
			}
		}

		if (m_default == null)
		{
			 m_default = gameObject.AddComponent<SoundContext>();
			 // Disabled, so its Start never runs and it never registers with SoundManager.
			 m_default.enabled = false;
		}

		inited = true;
	}

	public SoundContext GetSoundForCharacter(string a_survivorID) 
	{
		if (!inited) Init();
		GunType gunType = LocalPlayer.Instance.survivors[a_survivorID].gunType;
		if (m_data.ContainsKey(gunType)) 
		{
			return m_data[gunType];
		}
		else 
		{
			return m_default;
		}
	}
}

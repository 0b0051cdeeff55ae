using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays a random clip with random pitch and volume, so repeated shots do not sound the same.
/// </summary>
public class SingleFireSFX : GunFireSFX {
	public List<AudioClip> m_sounds;

	[Range(0f, 2f)] public float m_minVolume = 0.9f;
	[Range(0f, 2f)] public float m_maxVolume = 1.1f;
	public float m_pitch = 0.25f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public override void PlaySFX() {
		if (m_sounds == null || m_sounds.Count == 0) return;
		if (m_audioSource == null) return;

		// Pick the sound to play
		int index = Random.Range(0, m_sounds.Count);
		// With m_pitch 0.25 the pitch falls between 0.75 and 1.25.
		m_audioSource.pitch = Random.Range(1.0f - m_pitch, 1.0f + m_pitch);
		m_audioSource.volume = Random.Range(m_minVolume, m_maxVolume);
		m_audioSource.clip = m_sounds[index];
		// Play, unlike PlayOneShot, replaces the clip already playing on this source, so fast
		// shots cut each other off.
		m_audioSource.Play();
	}
}

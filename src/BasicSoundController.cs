/*
 * Plays one-shot clips looked up by name through a single AudioSource. Unknown names are ignored,
 * and a repeated name keeps its first clip.
 */
using System.Collections.Generic;
using UnityEngine;

public class BasicSoundController : MonoBehaviour {
	public AudioSource m_audioSource;
	public Dictionary<string, AudioClip> m_soundClips = new Dictionary<string, AudioClip>();
	
	public void PlaySound(string a_sound) {
		if(m_soundClips.ContainsKey(a_sound)) {
			m_audioSource.PlayOneShot(m_soundClips[a_sound]);
		}
	}
	
	public void AddSound(string a_name, AudioClip a_sound) {
		if(!m_soundClips.ContainsKey(a_name)) {
			m_soundClips.Add(a_name, a_sound);
		}
	}
	
	public void StopCurrentSound() {
		
	}
}

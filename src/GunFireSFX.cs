/*
 * Base class for gun sound players. Initialize creates the AudioSource and routes it to the leader
 * or survivor mixer group, and after that the reload and dry-fire methods play one-shots on it.
 * The empty virtual PlaySFX is there for subclasses to fill.
 */
using UnityEngine;

public class GunFireSFX : MonoBehaviour {
	protected AudioSource m_audioSource;
	public AudioClip m_audioDryFire;
	public AudioClip m_audioStartReload;
	public AudioClip m_audioEndReload;

	public void Initialize(bool a_isLeader) {
		m_audioSource = gameObject.AddComponent<AudioSource>();
		if (a_isLeader) {
			SoundManager.Instance.LeaderAudioSource(m_audioSource);
		}
		else {
			SoundManager.Instance.SurvivorAudioSource(m_audioSource);
		}
	}

	public virtual void PlaySFX() {
	}

	void PlaySFX(AudioClip a_audioClip) {
		// Nothing plays before Initialize, or when the clip is unassigned.
		if (m_audioSource == null || a_audioClip == null) return;

		m_audioSource.PlayOneShot(a_audioClip);
	}

	public virtual void PlayStartReloadSFX() {
		PlaySFX(m_audioStartReload);
	}

	public virtual void PlayEndReloadSFX() {
		PlaySFX(m_audioEndReload);
	}

	public virtual void PlayDryFireSFX() {
		PlaySFX(m_audioDryFire);
	}

}

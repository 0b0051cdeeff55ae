/*
 * Holds inspector-filled lists that map UI and gameplay events to clips. Each context registers
 * itself with SoundManager on Start and unregisters on OnDestroy. SoundManager passes each event,
 * along with its shared AudioSource, to every registered context. A context plays its matching
 * clips on that source and reports whether anything played.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoundData {
    public SFXEvent m_soundEvent;
    public AudioClip m_audioClip;
}

[System.Serializable]
public class SoundPoolData {
    public SFXEvent m_soundEvent;
    public List<AudioClip> m_audioClips;
}

[System.Serializable]
public class SoundDataUI {
    public SfxUIEvent m_soundUIEvent;
    public AudioClip m_audioClip;
}

// 
// You need one of these to actually register your sounds with the sound manager :)
//
public class SoundContext : MonoBehaviour {
    public List<SoundDataUI> m_soundsUI;
    public List<SoundData> m_soundsGameplay;
    public List<SoundPoolData> m_soundPoolGameplay;

    /// <summary>
    /// Unloading a context that never registered leaves the list unchanged.
    /// </summary>
    void OnDestroy () {
        if (SoundManager.Instance != null) {
            SoundManager.Instance.UnloadSoundContext(this);
        }
    }

    /// <summary>
    /// Makes the lists non-null, so the Handle loops can run on a context whose lists were never
    /// assigned.
    /// </summary>
    void Awake() {
        if (m_soundsUI == null) {
            m_soundsUI = new List<SoundDataUI>();
        }
        if (m_soundsGameplay == null) {
            m_soundsGameplay = new List<SoundData>();
        }
        if (m_soundPoolGameplay == null) {
            m_soundPoolGameplay = new List<SoundPoolData>();
        }
    }

    /// <summary>
    /// Registration waits for Start, so a context disabled before Start is never registered.
    /// </summary>
    void Start () {
        if (SoundManager.Instance != null) {
            SoundManager.Instance.LoadSoundContext(this);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public bool HandleUIEvent(AudioSource a_audioSource, SfxUIEvent a_sfxUIEvent) {
        if (a_audioSource == null) return false;
        bool didPlay = false;

        // Every matching entry plays, so two entries for one event play two overlapping clips.
        // Entries with no clip are skipped and do not count toward the result.
        for (int i = 0; i < m_soundsUI.Count; i++) {
            SoundDataUI soundData = m_soundsUI[i];
            if (soundData.m_soundUIEvent == a_sfxUIEvent && soundData.m_audioClip != null) {
                a_audioSource.PlayOneShot(soundData.m_audioClip);
                didPlay = true;
            }
        }
        return didPlay;
    }

    public bool HandleGameplayEvent(AudioSource a_audioSource, SFXEvent a_sfxEvent) {
        if (a_audioSource == null) return false;
        bool didPlay = false;

        for (int i = 0; i < m_soundsGameplay.Count; i++) {
            SoundData soundData = m_soundsGameplay[i];
            if (soundData.m_soundEvent == a_sfxEvent && soundData.m_audioClip != null) {
                a_audioSource.PlayOneShot(soundData.m_audioClip);
                didPlay = true;
            }
        }

        return didPlay;
    }

    public bool HandlePoolGameplayEvent(AudioSource a_audioSource, SFXEvent a_sfxEvent, float a_volume = 1.0f) {
        if (a_audioSource == null) return false;
        bool didPlay = false;

        for (int i = 0; i < m_soundPoolGameplay.Count; i++) {
            SoundPoolData soundData = m_soundPoolGameplay[i];
            if (soundData.m_soundEvent == a_sfxEvent
                && soundData.m_audioClips != null
                && soundData.m_audioClips.Count > 0) {

                // Integer Random.Range excludes the maximum: with three clips the index is 0, 1 or
                // 2.
                int randomIndex = Random.Range(0, soundData.m_audioClips.Count);

                AudioClip audioClip = soundData.m_audioClips[randomIndex];
                // a_volume scales this one-shot only.
                a_audioSource.PlayOneShot(audioClip, a_volume);
                didPlay = true;
            }
        }

        return didPlay;
    }

    public void PlaySound(string a_sound) {
		
	}
	
	public void AddSound(string a_name, AudioClip a_sound) {
	}
	
	public void StopCurrentSound() {
	}
}

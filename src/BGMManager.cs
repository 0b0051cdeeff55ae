/*
 * Plays one looping 2D background track at a time and fades mixer snapshots to match it.
 * SoundManager calls Init once with its mixer, which creates the source and starts the title
 * track. After that, each Transition method swaps both clip and snapshot only when a different
 * track is asked for. The pause flag is kept apart from the source, so a track changed while
 * paused starts out paused.
 */
using UnityEngine;
using UnityEngine.Audio;

public class BGMManager : MonoBehaviour {
    public AudioClip m_bgmTitle;
    public AudioClip m_bgmVan;
    public AudioClip m_bgmMenu;
    public AudioClip m_bgmLevel;
    public AudioClip m_bgmBoss;

    SoundBGM m_soundBgm;
    AudioMixer m_masterMixer;
	AudioSource m_bgmSource;

    /// <summary>
    /// Desired pause state; SetBGM reads it after every clip change.
    /// </summary>
    bool m_shouldBePaused;

    void Awake() {
        // Keeps the music source alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Must run before any transition, because until then m_bgmSource is null and SetBGM does
    /// nothing. Only the first mixer group matching "bgm" is used.
    /// </summary>
    public void Init(AudioMixer a_audioMixer) {
        m_masterMixer = a_audioMixer;
		m_bgmSource = gameObject.AddComponent<AudioSource>();
        m_bgmSource.spatialBlend = 0.0f;
        m_bgmSource.loop = true;

        m_shouldBePaused = false;

        if (m_masterMixer != null) {
            foreach (AudioMixerGroup group in m_masterMixer.FindMatchingGroups("bgm")) {
                m_bgmSource.outputAudioMixerGroup = group;
                break;
            }
        }
        
        TransitionToTitle();
    }

    public void TransitionToTitle() {
        // Asking for the current track again neither restarts it nor triggers the snapshot again.
        if (m_soundBgm != SoundBGM.Title) {
            m_soundBgm = SoundBGM.Title;
            TransitionToSnapshot("title", 0.5f);
            SetBGM(m_bgmTitle);
        }
    }

    public void TransitionToVanSequence() {
        if (m_soundBgm != SoundBGM.Van_Sequence) {
            m_soundBgm = SoundBGM.Van_Sequence;
            TransitionToSnapshot("van", 0.5f);
            SetBGM(m_bgmVan);
        }
    }

    public void TransitionToMenu() {
        if (m_soundBgm != SoundBGM.Menu) {
            m_soundBgm = SoundBGM.Menu;
            TransitionToSnapshot("menu", 0.5f);
            SetBGM(m_bgmMenu);
        }
    }

    public void TransitionToLevel() {
        if (m_soundBgm != SoundBGM.Level) {
            m_soundBgm = SoundBGM.Level;
            TransitionToSnapshot("level", 0.5f);
            SetBGM(m_bgmLevel);
        }
    }

    public void TransitionToBossFight() {
        if (m_soundBgm != SoundBGM.Boss) {
            m_soundBgm = SoundBGM.Boss;
            TransitionToSnapshot("boss", 0.5f);
            SetBGM(m_bgmBoss);
        }
    }

    /// <summary>
    /// Does nothing when there is no mixer or no snapshot of that name.
    /// </summary>
    void TransitionToSnapshot(string a_snapshotName, float a_transistionTime) {
        if (m_masterMixer != null) {
            AudioMixerSnapshot snapshot = m_masterMixer.FindSnapshot(a_snapshotName);
            if (snapshot != null) {
                snapshot.TransitionTo(a_transistionTime);
            }
        }
    }

    void SetBGM(AudioClip a_audioClip) {
        // We set the clip on the source and play it!
        if (a_audioClip != null && m_bgmSource != null) {
            m_bgmSource.Stop();
            m_bgmSource.clip = a_audioClip;
            m_bgmSource.Play();

            // Play then Pause leaves the new clip loaded at its start, so a later UnPause begins
            // it there.
            if (m_shouldBePaused) {
                m_bgmSource.Pause();
            }
        }
    }

    public void PauseBGM(bool shouldBePaused) {
        if (m_bgmSource != null) {
            if (shouldBePaused) {
                if (m_bgmSource.isPlaying) {
                    m_bgmSource.Pause();
                }
            } else {
                if (!m_bgmSource.isPlaying) {
                    m_bgmSource.UnPause();
                }
            }	
        }
        // Stored even without a source, so SetBGM honours it once one exists.
        m_shouldBePaused = shouldBePaused;
    }
}

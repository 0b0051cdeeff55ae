/*
 * Central audio service, reached through a lazy singleton. It owns the gameplay and UI
 * AudioSources, the list of registered SoundContexts and the exposed mixer volumes, and it
 * forwards music requests to a BGMManager on the same object. Sound requests fan out to every
 * registered context. Volume levels map to fixed mixer values, and a mute flag holds the chosen
 * values back until unmuting. On a first run with no saved levels, it stays muted until the local
 * player's data arrives, then applies and saves that player's levels.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
    private static SoundManager _instance;

    private AudioSource m_audioSourceGameplay;
    private AudioSource m_audioSourceUI;

    /// <summary>
    /// Filled by SoundContexts themselves through LoadSoundContext and UnloadSoundContext.
    /// </summary>
    public List<SoundContext> m_activeSoundContexts;
    
    public AudioMixer m_masterMixer;

    private float m_desiredSFXVolume;
    private float m_desiredBGMVolume;

    private bool m_shouldBeMuted;

    private BGMManager m_bgmManager;

    /// <summary>
    /// Falls back to a scene search when no instance has run Awake yet, and returns null if none
    /// exists. Callers such as SoundContext check for that.
    /// </summary>
    public static SoundManager Instance {
        get {
            if (_instance == null) {
                // Findobjectoftype is slow, but we shouldn't have to do it all that often.
                _instance = FindObjectOfType<SoundManager>();
            }

            return _instance;
        }
    }

    public enum VolumeLevel
    {
        High = 0,
        Medium,
        Low,
        Mute,
        NumVolumeLevels
    }

    public float SFXVolume {
        get { return m_desiredSFXVolume; }
    }

    /// <summary>
    /// Indexed by VolumeLevel. High is index 0, so SFX High gives 0 and music High gives -7. Mute
    /// is index 3, giving -80 for both.
    /// </summary>
    readonly static float[] s_sfxVolumeLevels = { 0.0f, -20.0f, -40.0f, -80.0f};
    readonly static float[] s_bgmVolumeLevels = { -7.0f, -27.0f, -47.0f, -80.0f };

    [System.Serializable]
    public class ZombieSoundData 
    {
        public float m_chanceOfHitSFX = 0.25f;
        /// <summary>
        /// ZombieAmbientSFX reads x and y as the shortest and longest wait, in seconds, between
        /// groans.
        /// </summary>
        public Vector2 m_ambientMoanRange = new Vector2(2.0f, 5.0f);
    }
    public ZombieSoundData m_zombieSoundData;

    #region Initialization && Unity Lifetime Methods
    void Awake() {
	    // The _instance == this case covers the getter having found this object before its Awake
	    // ran, so setup still happens once.
	    if (_instance == null || _instance == this) {
		    //If I am the first instance, make me the Singleton
		    _instance = this;

            // BGMManager is looked up on this same object and given the mixer before any music
            // call.
            m_bgmManager = GetComponent<BGMManager>();
            if (m_bgmManager != null) {
                m_bgmManager.Init(m_masterMixer);
            }

            if (m_activeSoundContexts == null) {
                m_activeSoundContexts = new List<SoundContext>();
            }

            m_audioSourceGameplay = CreateAudioSourceGroup("sfx/gameplay");
            m_audioSourceUI = CreateAudioSourceGroup("sfx/ui");

		    //Sets this to not be destroyed when reloading scene
		    DontDestroyOnLoad(this);
	    }
	    else {
		    if (this != _instance)
			    //Destroy this, this enforces our singleton pattern so there can only be one instance.
			    Destroy(gameObject);
	    }
    }

    void Start() {
        if (_instance == this) {
            // -1 marks a level that was never saved.
            int sfxLevel = PlayerPrefs.GetInt("sfx_level", -1);
            int bgmLevel = PlayerPrefs.GetInt("bgm_level", -1);

            // Both not set!
            if (sfxLevel == -1 && bgmLevel == -1) { 
                MuteAll(true);
                LocalPlayer.Instance.OnLocalPlayerUpdated += OnLocalPlayerUpdated;
            }
            else {
                // If only one level was saved, the other is cast from -1, hits the default branch
                // and leaves its desired volume at the field's initial 0.
                SetSfxLevel((VolumeLevel)sfxLevel);
                SetMusicLevel((VolumeLevel)bgmLevel);
            }

			TransitionToTitle();
        }
    }

    /// <summary>
    /// Runs once: it unsubscribes itself after saving the player's levels and unmuting, so later
    /// player updates do not overwrite them.
    /// </summary>
    void OnLocalPlayerUpdated() {
        SetSfxLevel(LocalPlayer.Instance.sfxVolumeLevel);
        SetMusicLevel(LocalPlayer.Instance.bgmVolumeLevel);
        PlayerPrefs.SetInt("sfx_level", (int)LocalPlayer.Instance.sfxVolumeLevel);
        PlayerPrefs.SetInt("bgm_level", (int)LocalPlayer.Instance.bgmVolumeLevel);
        PlayerPrefs.Save();

        MuteAll(false);
        LocalPlayer.Instance.OnLocalPlayerUpdated -= OnLocalPlayerUpdated;
    }

    #endregion
    #region AudioSource && Mixing Setup

    public void LeaderAudioSource(AudioSource a_audioSource) {
        if (m_masterMixer != null) {
            // There is no break here, so when several groups match, the last one wins.
            // CreateAudioSourceGroup keeps the first instead.
            foreach(AudioMixerGroup group in m_masterMixer.FindMatchingGroups("sfx/leader")) {
                a_audioSource.outputAudioMixerGroup = group;
            }
        }
    }

    public void SurvivorAudioSource(AudioSource a_audioSource) {
        if (m_masterMixer != null) {
            foreach (AudioMixerGroup group in m_masterMixer.FindMatchingGroups("sfx/survivor")) {
                a_audioSource.outputAudioMixerGroup = group;
            }
        }
    }

    AudioSource CreateAudioSourceGroup(string a_matchingGroupName) {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.spatialBlend = 0.0f;

        // Without a mixer, the source plays unrouted.
        if (m_masterMixer != null) {
            foreach (AudioMixerGroup group in m_masterMixer.FindMatchingGroups(a_matchingGroupName)) {
                source.outputAudioMixerGroup = group;
                break;
            }
        }

        return source;
    }

    #endregion
    #region SoundContext && Sound Function Calls
    public void LoadSoundContext(SoundContext a_soundContext) {
        // There is no duplicate check, so a context added twice handles each event twice.
        m_activeSoundContexts.Add(a_soundContext);
    }

    public void UnloadSoundContext(SoundContext a_soundContext) {
        m_activeSoundContexts.Remove(a_soundContext);
    }

	/// <summary>
	/// Every registered context gets the event, so the same event in several contexts plays several
	/// sounds. A context without a single clip for the event plays one of its pooled clips.
	/// </summary>
	public void PlaySFX(SFXEvent a_soundEvent) {
		foreach(var context in m_activeSoundContexts) {
			if (!context.HandleGameplayEvent(m_audioSourceGameplay, a_soundEvent)) {
				context.HandlePoolGameplayEvent(m_audioSourceGameplay, a_soundEvent);
			}
		}
	}

    public void PlayRandomSFX(SFXEvent a_soundEvent, float a_volume = 1.0f) {
        foreach (var context in m_activeSoundContexts) {
            // Unlike PlaySFX, this ignores single-clip entries, and a_volume scales each pooled
            // clip.
            context.HandlePoolGameplayEvent(m_audioSourceGameplay, a_soundEvent, a_volume);
        }
    }

    public void PlaySfxUI (SfxUIEvent a_event) {
        for (int i = 0; i < m_activeSoundContexts.Count; i++) {
            SoundContext context = m_activeSoundContexts[i];
            context.HandleUIEvent(m_audioSourceUI, a_event);
        }
    }

    //
    // Options!
    //
    public void SetSfxLevel (VolumeLevel vol) {
        switch(vol) {
            case VolumeLevel.High:
            case VolumeLevel.Medium:
            case VolumeLevel.Low:
            case VolumeLevel.Mute:
            m_desiredSFXVolume = s_sfxVolumeLevels[(int)vol];
            // While muted, only the desired value changes; MuteAll(false) applies it later.
            if (!m_shouldBeMuted) {
                m_masterMixer.SetFloat("sfxVol", m_desiredSFXVolume);
            }
            break;

            // Values outside High..Mute, such as -1 or NumVolumeLevels, change nothing.
            default:
            break;
        }
    }

    public void SetMusicLevel (VolumeLevel vol) {
        switch (vol) {
            case VolumeLevel.High:
            case VolumeLevel.Medium:
            case VolumeLevel.Low:
            case VolumeLevel.Mute:
            m_desiredBGMVolume = s_bgmVolumeLevels[(int)vol];
            if (!m_shouldBeMuted) {
                m_masterMixer.SetFloat("musicVol", m_desiredBGMVolume);
            }
            break;

            default:
            break;
        }
    }

    public void MuteAll (bool shouldBeMuted) {
        if (shouldBeMuted) {
            // NumVolumeLevels - 1 is 3, the Mute index, so both parameters go to -80 while the
            // desired values are kept.
            m_masterMixer.SetFloat("sfxVol", s_sfxVolumeLevels[(int)VolumeLevel.NumVolumeLevels-1]);
            m_masterMixer.SetFloat("musicVol", s_bgmVolumeLevels[(int)VolumeLevel.NumVolumeLevels-1]);
        }
        else {
            m_masterMixer.SetFloat("sfxVol", m_desiredSFXVolume);
            m_masterMixer.SetFloat("musicVol", m_desiredBGMVolume);
        }
        m_shouldBeMuted = shouldBeMuted;
    }

    public void PauseMusic (bool shouldBePaused) {
        m_bgmManager.PauseBGM(shouldBePaused);
    }

    #endregion
    #region BackgroundMusic Methods
    public void TransitionToTitle() {
		m_bgmManager.TransitionToTitle();
    }
    
    public void TransitionToVanSequence() {
		m_bgmManager.TransitionToVanSequence();
    }

	public void TransitionToMenu() {
		m_bgmManager.TransitionToMenu();
	}

    public void TransitionToLevel() {
        m_bgmManager.TransitionToLevel();
    }

    public void TransitionToBossFight() {
        m_bgmManager.TransitionToBossFight();
    }

    /// <summary>
    /// Enum values with no case do nothing.
    /// </summary>
    public void TransitionTo(SoundBGM a_bgmType) {
        switch(a_bgmType) {
            case SoundBGM.Title:
                TransitionToTitle();
            break;

            case SoundBGM.Menu:
                TransitionToMenu();
            break;

            case SoundBGM.Van_Sequence:
                TransitionToVanSequence();
            break;

            case SoundBGM.Level:
                TransitionToLevel();
            break;

            case SoundBGM.Boss:
                TransitionToBossFight();
            break;
        }
    }

    #endregion
}

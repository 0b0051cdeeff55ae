// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): audio sources, clips and mixers as plain state
// holders (no sound is made). A source counts as playing until its clip's length has passed, unless it loops.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] private float m_Length;

        private AudioClip() { }

        public float length { get { return m_Length; } }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private float m_SpatialBlend;
        [SerializeField] private AudioMixerGroup m_OutputAudioMixerGroup;
        private bool m_Playing;
        private bool m_Paused;
        private float m_PlayedTime;
        private float m_ResumedAt;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = Mathf.Clamp01(value); } }
        public AudioMixerGroup outputAudioMixerGroup { get { return m_OutputAudioMixerGroup; } set { m_OutputAudioMixerGroup = value; } }

        /// <summary>Seconds of the clip played so far.</summary>
        private float time { get { return m_PlayedTime + (m_Playing && !m_Paused ? (Time.unscaledTime - m_ResumedAt) * Mathf.Abs(m_Pitch) : 0f); } }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused || m_Clip == null || !enabled || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                return m_Loop || time < m_Clip.length;
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            m_PlayedTime = 0f;
            m_ResumedAt = Time.unscaledTime;
        }

        public void Stop() { m_Playing = false; m_Paused = false; m_PlayedTime = 0f; }

        public void Pause()
        {
            if (m_Playing && !m_Paused)
            {
                m_PlayedTime = time;
                m_Paused = true;
            }
        }

        public void UnPause()
        {
            if (m_Paused)
            {
                m_Paused = false;
                m_ResumedAt = Time.unscaledTime;
            }
        }

        /// <summary>A one-shot plays beside the clip and leaves the source's state alone.</summary>
        public void PlayOneShot(AudioClip clip) { }

        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixerSnapshot : Object
    {
        /// <summary>Blends the mixer to this snapshot's settings; no sound is mixed here.</summary>
        public void TransitionTo(float timeToReach) { }
    }

    /// <summary>A mixer's groups and snapshots come from its asset, and there are no assets here: a mixer has none.
    /// It keeps its exposed parameters.</summary>
    public class AudioMixer : Object
    {
        private Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

        public AudioMixerGroup[] FindMatchingGroups(string subPath) { return new AudioMixerGroup[0]; }

        public AudioMixerSnapshot FindSnapshot(string name) { return null; }

        /// <summary>Sets an exposed parameter (a volume in dB...).</summary>
        public bool SetFloat(string name, float value) { m_Parameters[name] = value; return true; }

        public bool GetFloat(string name, out float value) { return m_Parameters.TryGetValue(name, out value); }
    }
}

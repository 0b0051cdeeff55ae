// Stand-in for the Unity engine (UnityEngine): particle systems as plain state holders. Nothing is simulated; a
// system emits while it plays (for its duration, or on and on when it loops) and its particles live startLifetime
// seconds after their emission. A system plays anew when its object becomes active.
namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private float m_StartLifetime = 5f;
        [SerializeField] private int m_MaxParticles = 1000;
        private bool m_Playing = true;
        private float m_PlayStart = Time.time;
        private float m_LastEmission = float.NegativeInfinity;

        public float duration { get { return m_Duration; } }

        /// <summary>The main module: its settings are the system's own.</summary>
        public MainModule main { get { return new MainModule(this); } }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system) { m_System = system; }

            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
        }
        public int maxParticles { get { return m_MaxParticles; } set { m_MaxParticles = value; } }

        /// <summary>Playback position in seconds.</summary>
        public float time
        {
            get { return m_Playing ? Mathf.Min(Time.time - m_PlayStart, m_Loop ? float.PositiveInfinity : m_Duration) : 0f; }
            set { m_PlayStart = Time.time - value; }
        }

        private bool isEmitting { get { return m_Playing && (m_Loop || Time.time - m_PlayStart < m_Duration); } }

        public bool isStopped { get { return !IsAlive(); } }

        public bool IsAlive()
        {
            return isEmitting || Time.time - m_LastEmission < m_StartLifetime;
        }

        /// <summary>Play On Awake (on, as a new system has it): the system plays anew each time its object becomes active.</summary>
        internal void OnActivated()
        {
            m_Playing = true;
            m_PlayStart = Time.time;
            m_LastEmission = float.NegativeInfinity;
        }

        public void Play()
        {
            if (!isEmitting)
            {
                m_Playing = true;
                m_PlayStart = Time.time;
            }
        }

        /// <summary>Stops emitting; particles already out live on.</summary>
        public void Stop()
        {
            if (isEmitting)
            {
                m_LastEmission = Time.time;
            }
            m_Playing = false;
        }

        /// <summary>Removes the particles out.</summary>
        public void Clear()
        {
            m_LastEmission = float.NegativeInfinity;
        }

        public void Emit(int count)
        {
            if (count > 0)
            {
                m_LastEmission = Time.time;
            }
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}

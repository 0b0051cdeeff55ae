// Stand-in for the Unity engine (UnityEngine): Animator as a plain state holder that keeps its parameters and
// current state (no controller assets, no clips: nothing is animated), and the state machine script base.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private string m_Name;
        private float m_NormalizedTime;
        private float m_Length;
        private float m_Speed;

        internal AnimatorStateInfo(string name, float normalizedTime, float length, float speed)
        {
            m_Name = name;
            m_NormalizedTime = normalizedTime;
            m_Length = length;
            m_Speed = speed;
        }

        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }

        /// <summary>The state's name, alone or with its layer path ("Base Layer.name").</summary>
        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
        }

        /// <summary>No state carries a tag: tags come from controller assets, which don't exist here.</summary>
        public bool IsTag(string tag) { return false; }
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private Dictionary<string, int> m_Integers = new Dictionary<string, int>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private HashSet<string> m_Triggers = new HashSet<string>();
        [SerializeField] private float m_Speed = 1f;
        private string m_State;

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public bool isInitialized { get { return enabled && gameObject.activeInHierarchy; } }

        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
        public void SetInteger(string name, int value) { m_Integers[name] = value; }
        public int GetInteger(string name) { int v; return m_Integers.TryGetValue(name, out v) ? v : 0; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetTrigger(string name) { m_Triggers.Add(name); }
        public void ResetTrigger(string name) { m_Triggers.Remove(name); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            m_State = stateName;
        }

        /// <summary>Plays the state with that hash; 0 restarts the current state. No hash table of state names is known, so
        /// another hash leaves the state unnamed.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (stateNameHash != 0)
            {
                m_State = null;
            }
        }

        /// <summary>Parameters come from the controller asset; there is none here.</summary>
        public AnimatorControllerParameter[] parameters { get { return new AnimatorControllerParameter[0]; } }

        /// <summary>Steps the animator by hand; with no clips nothing changes.</summary>
        public void Update(float deltaTime) { }

        /// <summary>The state last played. No clip is known, so a state has no length and counts as played through.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_State, 1f, 0f, m_Speed);
        }

        /// <summary>Back to the default state with default parameters.</summary>
        public void Rebind()
        {
            m_Bools.Clear();
            m_Integers.Clear();
            m_Floats.Clear();
            m_Triggers.Clear();
            m_State = null;
        }
    }

    public class AnimatorControllerParameter
    {
        public string name;
    }

    /// <summary>Script on an animator state. Only a running state machine calls these, and none runs here.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}

// Stand-in for the Unity engine (UnityEngine): the Animator, its controller asset and the state machine script base.
// An Animator keeps its parameters; with a controller (states with a name, tag, clip length, state behaviours and
// transitions on a trigger, a bool or the clip's end) it steps each frame after Update by deltaTime x speed, takes
// transitions and calls its states' behaviours as Unity's animation update does. No clip is sampled: nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private string m_Name;
        private string m_Tag;
        private float m_NormalizedTime;
        private float m_Length;
        private float m_Speed;

        internal AnimatorStateInfo(string name, string tag, float normalizedTime, float length, float speed)
        {
            m_Name = name;
            m_Tag = tag;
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

        public bool IsTag(string tag) { return m_Tag != null && tag == m_Tag; }
    }

    public enum AnimatorUpdateMode
    {
        Normal,
        AnimatePhysics,
        UnscaledTime
    }

    /// <summary>The controller asset a prefab hands its Animator: its states, the first being the default one, and
    /// the transitions taken from any state.</summary>
    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorState> states = new List<AnimatorState>();
        public List<AnimatorStateTransition> anyStateTransitions = new List<AnimatorStateTransition>();

        internal AnimatorState Find(string name)
        {
            return states.Find(s => s.name == name || "Base Layer." + s.name == name);
        }
    }

    /// <summary>A state of the controller: its name, tag, clip length, the state behaviours on it and its transitions.</summary>
    public class AnimatorState
    {
        public string name;
        public string tag;
        public float length = 1f;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public List<AnimatorStateTransition> transitions = new List<AnimatorStateTransition>();
    }

    /// <summary>A transition to the named state, taken when its trigger or bool parameter is set (or the bool is
    /// false, with ifNot) and, with hasExitTime, once the clip has played through.</summary>
    public class AnimatorStateTransition
    {
        public string destination;
        public string parameter;
        public bool ifNot;
        public bool hasExitTime;
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private Dictionary<string, int> m_Integers = new Dictionary<string, int>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private HashSet<string> m_Triggers = new HashSet<string>();
        [SerializeField] private float m_Speed = 1f;
        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private AnimatorUpdateMode m_UpdateMode;
        private string m_State;
        private AnimatorState m_Current;
        private float m_Time;
        private AnimatorState m_Next;
        private float m_NextTime;
        private Dictionary<AnimatorState, StateMachineBehaviour[]> m_Behaviours = new Dictionary<AnimatorState, StateMachineBehaviour[]>();

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public bool isInitialized { get { return enabled && gameObject.activeInHierarchy; } }
        public AnimatorUpdateMode updateMode { get { return m_UpdateMode; } set { m_UpdateMode = value; } }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                m_Behaviours.Clear();
                Rebind();
            }
        }

        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
        public void SetInteger(string name, int value) { m_Integers[name] = value; }
        public int GetInteger(string name) { int v; return m_Integers.TryGetValue(name, out v) ? v : 0; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetTrigger(string name) { m_Triggers.Add(name); }
        public void ResetTrigger(string name) { m_Triggers.Remove(name); }

        /// <summary>Goes to the named state at the next update (from the normalized time given, else from its start).</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            m_State = stateName;
            if (m_Controller != null)
            {
                m_Next = m_Controller.Find(stateName);
                m_NextTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            }
        }

        /// <summary>Plays the state with that hash; 0 restarts the current state. No hash table of state names is known, so
        /// another hash leaves the state unnamed.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (stateNameHash != 0)
            {
                m_State = null;
            }
            else if (m_Current != null)
            {
                m_Next = m_Current;
                m_NextTime = 0f;
            }
        }

        /// <summary>Parameters come from the controller asset; none is declared here.</summary>
        public AnimatorControllerParameter[] parameters { get { return new AnimatorControllerParameter[0]; } }

        /// <summary>
        /// Steps the state machine by deltaTime x speed. A newly enabled animator enters its default state (or the one
        /// played); otherwise the current state's time runs on and the first transition whose conditions hold (any
        /// state's first) is taken, its trigger used up: the old state's behaviours get OnStateExit, the new one's
        /// OnStateEnter. A state that stays gets OnStateUpdate.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (m_Controller == null || m_Controller.states.Count == 0)
            {
                return;
            }
            if (m_Current == null || m_Next != null)
            {
                AnimatorState next = m_Next ?? m_Controller.states[0];
                float time = m_Next != null ? m_NextTime * next.length : 0f;
                m_Next = null;
                Switch(next, time);
                return;
            }
            m_Time += deltaTime * m_Speed;
            AnimatorStateTransition taken = Find(m_Controller.anyStateTransitions) ?? Find(m_Current.transitions);
            if (taken != null)
            {
                m_Triggers.Remove(taken.parameter ?? "");
                Switch(m_Controller.Find(taken.destination), 0f);
                return;
            }
            foreach (StateMachineBehaviour b in Behaviours(m_Current))
            {
                b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
            }
        }

        private AnimatorStateTransition Find(List<AnimatorStateTransition> transitions)
        {
            return transitions.Find(t => (t.parameter == null || (t.ifNot ? !GetBool(t.parameter) : GetBool(t.parameter) || m_Triggers.Contains(t.parameter)))
                && (!t.hasExitTime || m_Time >= m_Current.length));
        }

        private void Switch(AnimatorState next, float time)
        {
            if (m_Current != null)
            {
                AnimatorStateInfo old = GetCurrentAnimatorStateInfo(0);
                foreach (StateMachineBehaviour b in Behaviours(m_Current))
                {
                    b.OnStateExit(this, old, 0);
                }
            }
            m_Current = next;
            m_Time = time;
            m_State = next.name;
            foreach (StateMachineBehaviour b in Behaviours(next))
            {
                b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
            }
        }

        /// <summary>Each animator runs its own copies of the controller's state behaviours, as Unity makes them.</summary>
        private StateMachineBehaviour[] Behaviours(AnimatorState state)
        {
            StateMachineBehaviour[] own;
            if (!m_Behaviours.TryGetValue(state, out own))
            {
                own = state.behaviours.ConvertAll(b => (StateMachineBehaviour)b.MemberwiseCopy()).ToArray();
                m_Behaviours[state] = own;
            }
            return own;
        }

        /// <summary>The current state; with no controller, the state last played, with no length and counted as played through.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (m_Current == null)
            {
                return new AnimatorStateInfo(m_Controller == null ? m_State : null, null, 1f, 0f, m_Speed);
            }
            return new AnimatorStateInfo(m_Current.name, m_Current.tag, m_Current.length > 0f ? m_Time / m_Current.length : 1f, m_Current.length, m_Speed);
        }

        /// <summary>Back to the default state with default parameters.</summary>
        public void Rebind()
        {
            m_Bools.Clear();
            m_Integers.Clear();
            m_Floats.Clear();
            m_Triggers.Clear();
            m_State = null;
            m_Current = null;
            m_Next = null;
        }

        /// <summary>The frame's animation update (EngineLoop, after Update): each playing animator steps by the frame's
        /// time (unscaled in UnscaledTime mode); one disabled since its last step goes back to its default state and
        /// parameters, as an animator that doesn't keep its state on disable does.</summary>
        internal static void UpdateAll()
        {
            foreach (GameObject go in EngineLoop.s_GameObjects.ToArray())
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is Animator a && a)
                    {
                        if (a.enabled && go.activeInHierarchy)
                        {
                            a.Update(a.m_UpdateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
                        }
                        else if (a.m_Current != null)
                        {
                            a.Rebind();
                        }
                    }
                }
            }
        }
    }

    public class AnimatorControllerParameter
    {
        public string name;
    }

    /// <summary>Script on an animator state: its animator calls it as it enters, stays in and leaves the state.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}

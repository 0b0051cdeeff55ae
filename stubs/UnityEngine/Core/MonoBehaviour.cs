// Stand-in for the Unity engine (UnityEngine): the base of the game's scripts. The engine calls their messages
// (Awake, OnEnable, Start, Update, ...) by reflection; coroutines and Invoke timers run in the frame driver (EngineLoop).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnableSent;

        internal void DoAwake()
        {
            if (m_Awoken)
            {
                return;
            }
            m_Awoken = true;
            ScriptMessages.Send(this, "Awake");
        }

        internal void DoEnable()
        {
            if (m_EnableSent || m_Destroyed)
            {
                return;
            }
            m_EnableSent = true;
            ScriptMessages.Send(this, "OnEnable");
        }

        internal void DoDisable()
        {
            if (!m_EnableSent)
            {
                return;
            }
            m_EnableSent = false;
            ScriptMessages.Send(this, "OnDisable");
        }

        internal void DoStart()
        {
            if (m_Started)
            {
                return;
            }
            m_Started = true;
            ScriptMessages.Send(this, "Start");
        }

        internal void DoDestroy()
        {
            if (m_Awoken && !m_Destroyed)
            {
                m_Awoken = false;
                ScriptMessages.Send(this, "OnDestroy");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo method = ScriptMessages.Find(GetType(), methodName);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { value });
            return StartCoroutine(routine, methodName);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine, methodName);
            EngineLoop.s_Coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in EngineLoop.s_Coroutines.ToArray())
            {
                if (c.m_Owner == this && c.m_Routine == routine)
                {
                    c.Stop();
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
            {
                routine.Stop();
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in EngineLoop.s_Coroutines.ToArray())
            {
                if (c.m_Owner == this && c.m_MethodName == methodName)
                {
                    c.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop.s_Coroutines.ToArray())
            {
                if (c.m_Owner == this)
                {
                    c.Stop();
                }
            }
        }

        /// <summary>Calls the method after time seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            EngineLoop.s_Invokes.Add(new InvokeTimer(this, methodName, Time.time + time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // No check of repeatRate here; Unity throws when it is zero or below a very small
            // positive limit.
            EngineLoop.s_Invokes.Add(new InvokeTimer(this, methodName, Time.time + time, repeatRate));
        }

        public void CancelInvoke()
        {
            EngineLoop.s_Invokes.RemoveAll(i => i.m_Target == this);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.s_Invokes.RemoveAll(i => i.m_Target == this && i.m_MethodName == methodName);
        }
    }
}

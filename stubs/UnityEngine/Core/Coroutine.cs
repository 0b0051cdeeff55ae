// Stand-in for the Unity engine (UnityEngine): a running coroutine. It steps at once when started, then each frame
// (EngineLoop) once what it yielded is over: null (next frame), WaitForSeconds (scaled time), WaitForEndOfFrame,
// AsyncOperation (until done), another Coroutine (until it ends) or a nested IEnumerator (run in place).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly string m_MethodName;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        private object m_Wait;
        private float m_ResumeTime;
        private int m_LastStepFrame = -1;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame { get { return m_Wait is WaitForEndOfFrame; } }

        /// <summary>Whether the coroutine should step in this frame's coroutine pass.</summary>
        internal bool IsReady()
        {
            if (m_Done || m_LastStepFrame == Time.frameCount)
            {
                return false;
            }
            switch (m_Wait)
            {
                case WaitForSeconds _:
                    return Time.time >= m_ResumeTime;
                case WaitForEndOfFrame _:
                    return false;
                case AsyncOperation op:
                    return op.isDone;
                case Coroutine other:
                    return other.m_Done;
                default:
                    return true;
            }
        }

        /// <summary>Runs the coroutine to its next yield.</summary>
        internal void Advance()
        {
            m_LastStepFrame = Time.frameCount;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_Done)
                {
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        Finish();
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = yielded;
                if (yielded is WaitForSeconds wait)
                {
                    m_ResumeTime = Time.time + wait.m_Seconds;
                }
                else if (yielded is Coroutine other && !other.m_Done)
                {
                    other.m_Waiters.Add(this);
                }
                return;
            }
        }

        private void Finish()
        {
            Stop();
            // a coroutine waiting on this one goes on at once, as in Unity
            foreach (Coroutine waiter in m_Waiters)
            {
                if (!waiter.m_Done && waiter.m_Owner)
                {
                    waiter.Advance();
                }
            }
        }

        internal void Stop()
        {
            m_Done = true;
            EngineLoop.s_Coroutines.Remove(this);
        }
    }
}

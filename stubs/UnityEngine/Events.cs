// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent with persistent and runtime listeners. Persistent
// listeners are the ones a scene or prefab holds (the Inspector's list, serialized as target object and method name):
// the scene and prefab builders add them with the editor's UnityEventTools.AddPersistentListener, Instantiate copies
// them (retargeted at the clone's own objects), and RemoveAllListeners leaves them. Invoke calls the persistent ones
// first, then the runtime ones there were when it began, in the order they were added; an exception stops the call,
// as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A listener as a scene or prefab holds it: the target object and the name of its method with no arguments.</summary>
    [Serializable]
    internal class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;

        /// <summary>Calls the method when the target is still there, as Unity skips a call whose target is missing.</summary>
        internal void Invoke()
        {
            if (m_Target == null)
            {
                return;
            }
            MethodInfo method = ScriptMessages.Find(m_Target.GetType(), m_MethodName, 0);
            if (method != null)
            {
                method.Invoke(m_Target, null);
            }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_Listeners = new List<Delegate>();

        internal void AddPersistentCall(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName });
        }

        protected void AddDelegate(Delegate call) { m_Listeners.Add(call); }

        /// <summary>Removes the runtime listeners equal to call (same method and target).</summary>
        protected void RemoveDelegate(Delegate call) { m_Listeners.RemoveAll(d => d.Equals(call)); }

        /// <summary>Removes the runtime listeners; the persistent ones stay.</summary>
        public void RemoveAllListeners() { m_Listeners.Clear(); }

        /// <summary>Calls the persistent listeners, then returns the runtime ones to call.</summary>
        protected Delegate[] Listeners()
        {
            Delegate[] listeners = m_Listeners.ToArray();
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                call.Invoke();
            }
            return listeners;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }
        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }

        public void Invoke()
        {
            foreach (Delegate call in Listeners())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Listeners())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>The editor's way to add a persistent listener, as the Inspector's OnClick list does: the scene and prefab builders' one addition.</summary>
    public static class UnityEventTools
    {
        /// <summary>Adds call as a persistent listener; its target must be an Object (a component of the scene or prefab), as in Unity.</summary>
        public static void AddPersistentListener(UnityEventBase unityEvent, UnityAction call)
        {
            Object target = call.Target as Object;
            if (target == null || call.Method.GetParameters().Length != 0)
            {
                throw new ArgumentException("Could not register callback " + call.Method.Name + ": a persistent listener's target must be an Object and its method take no arguments.");
            }
            unityEvent.AddPersistentCall(target, call.Method.Name);
        }
    }
}

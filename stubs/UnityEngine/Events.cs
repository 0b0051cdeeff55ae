// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent with runtime listeners. Invoke calls the
// listeners there were when it began, in the order they were added; an exception stops the call, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> m_Listeners = new List<Delegate>();

        protected void AddDelegate(Delegate call) { m_Listeners.Add(call); }

        /// <summary>Removes the listeners equal to call (same method and target).</summary>
        protected void RemoveDelegate(Delegate call) { m_Listeners.RemoveAll(d => d.Equals(call)); }

        public void RemoveAllListeners() { m_Listeners.Clear(); }

        protected Delegate[] Listeners() { return m_Listeners.ToArray(); }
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

using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Playground
{
    /// <summary>
    /// Runs actions on the main thread through the engine's frame loop, each after its own delay
    /// (real seconds, not scaled by Time.timeScale). Actions may be queued from any thread; a
    /// hidden runner object that survives scene loads executes them, and is made again if
    /// something destroyed it.
    /// </summary>
    public static class ThreadQueue
    {
        struct Pending
        {
            public Action action;
            public float delay;
        }

        struct Timed
        {
            public Action action;
            public float due;
        }

        static readonly object sLock = new object();
        static List<Pending> sIncoming = new List<Pending>();
        static List<Timed> sTimed = new List<Timed>();
        static int sMainThreadId = -1;
        static Runner sRunner;

        /// <summary>
        /// Called on the main thread (Manager.Instance does); makes the runner if it is missing.
        /// </summary>
        public static void Initialize()
        {
            sMainThreadId = Thread.CurrentThread.ManagedThreadId;
            EnsureRunner();
        }

        public static void QueueOnMainThread(Action action, float delaySeconds)
        {
            lock (sLock)
            {
                sIncoming.Add(new Pending { action = action, delay = delaySeconds });
            }
            // Engine objects may only be made on the main thread; from other threads the runner
            // made by Initialize picks the action up.
            if (sMainThreadId == -1 || Thread.CurrentThread.ManagedThreadId == sMainThreadId)
            {
                EnsureRunner();
            }
        }

        static void EnsureRunner()
        {
            if (sRunner == null)
            {
                GameObject go = new GameObject("PlaygroundThreadQueue");
                UnityEngine.Object.DontDestroyOnLoad(go);
                sRunner = go.AddComponent<Runner>();
            }
        }

        static void RunDue()
        {
            float now = Time.unscaledTime;
            lock (sLock)
            {
                // The delay counts from the first frame that sees the action, since the clock
                // can only be read on the main thread.
                foreach (Pending p in sIncoming)
                {
                    sTimed.Add(new Timed { action = p.action, due = now + p.delay });
                }
                sIncoming.Clear();
            }

            List<Action> due = null;
            for (int i = 0; i < sTimed.Count; )
            {
                if (sTimed[i].due <= now)
                {
                    if (due == null)
                        due = new List<Action>();
                    due.Add(sTimed[i].action);
                    sTimed.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            // Run outside the scan, so an action may queue further actions.
            if (due != null)
            {
                foreach (Action a in due)
                {
                    a();
                }
            }
        }

        class Runner : MonoBehaviour
        {
            void Update()
            {
                RunDue();
            }
        }
    }
}

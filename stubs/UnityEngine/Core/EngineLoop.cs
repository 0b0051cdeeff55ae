// Stand-in for the Unity engine (UnityEngine): the frame driver, the one addition Unity lacks. The start and the
// tests call it to run frames as Unity's player loop would.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Scripts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeTimer> s_Invokes = new List<InvokeTimer>();
        private static readonly List<(Object, float)> s_Destroys = new List<(Object, float)>();
        private static float s_FixedAccumulator;
        private static bool s_QuitSent;

        /// <summary>The game time each frame adds (before Time.timeScale).</summary>
        public static float FrameTime = 1f / 30f;

        /// <summary>Set by Application.Quit: Run stops.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>One frame: scene loads, Start, FixedUpdate, Update, Invoke timers, coroutines, the animators,
        /// LateUpdate, end-of-frame coroutines, the release of the keys pressed, then the destroys that are due.</summary>
        public static void Step()
        {
            // Game time moves by the fixed FrameTime each frame, scaled by Time.timeScale, and not
            // by the real time the frame took as in Unity. This makes runs repeatable.
            Time.BeginFrame(FrameTime);
            SceneManager.RunPendingLoads();
            foreach (MonoBehaviour mb in s_Scripts.ToArray())
            {
                if (IsRunning(mb))
                {
                    mb.DoStart();
                }
            }
            RunFixedUpdates();
            Send("Update");
            RunInvokes();
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.IsReady())
                {
                    c.Advance();
                }
            }
            Animator.UpdateAll();
            Send("LateUpdate");
            List<Coroutine> endOfFrame = s_Coroutines.FindAll(c => c.WaitsForEndOfFrame);
            foreach (Coroutine c in endOfFrame)
            {
                if (!c.m_Done)
                {
                    c.Advance();
                }
            }
            Input.EndFrame();
            RunDestroys();
            if (QuitRequested && !s_QuitSent)
            {
                s_QuitSent = true;
                SendToAll("OnApplicationQuit", null);
                PlayerPrefs.Save();
            }
        }

        /// <summary>Runs frames until the count is reached or the game quits.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Step();
            }
        }

        /// <summary>Runs frames until the condition holds (checked before each frame) or maxFrames have run; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !QuitRequested; i++)
            {
                if (condition())
                {
                    return true;
                }
                Step();
            }
            return condition();
        }

        /// <summary>Sends OnApplicationPause to every active script, as the device pausing the app would.</summary>
        public static void SendApplicationPause(bool paused) { SendToAll("OnApplicationPause", paused); }

        /// <summary>Sends OnApplicationFocus to every active script, as the app gaining or losing focus would.</summary>
        public static void SendApplicationFocus(bool focused) { SendToAll("OnApplicationFocus", focused); }

        /// <summary>Drops every object and scene with no messages sent, sets time back to 0 and reloads the saved PlayerPrefs.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_GameObjects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
            s_GameObjects.Clear();
            s_Scripts.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_FixedAccumulator = 0f;
            s_QuitSent = false;
            QuitRequested = false;
            Input.Reset();
            Time.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reload();
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_Destroys.Add((obj, Time.time + delay));
        }

        /// <summary>Drops a destroyed script's coroutines and timers.</summary>
        internal static void Forget(MonoBehaviour mb)
        {
            s_Scripts.Remove(mb);
            s_Coroutines.RemoveAll(c => c.m_Owner == mb);
            s_Invokes.RemoveAll(i => i.m_Target == mb);
        }

        private static bool IsRunning(MonoBehaviour mb)
        {
            return mb && mb.m_EnableSent && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        private static void Send(string message)
        {
            foreach (MonoBehaviour mb in s_Scripts.ToArray())
            {
                if (IsRunning(mb) && ScriptMessages.Find(mb.GetType(), message, 0) != null)
                {
                    mb.DoStart();
                    if (IsRunning(mb))
                    {
                        ScriptMessages.Send(mb, message);
                    }
                }
            }
        }

        private static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in s_Scripts.ToArray())
            {
                if (IsRunning(mb))
                {
                    ScriptMessages.Send(mb, message, arg);
                }
            }
        }

        private static void RunFixedUpdates()
        {
            s_FixedAccumulator += Time.deltaTime;
            // No cap limits the fixed steps taken in one frame here. In Unity,
            // Time.maximumDeltaTime sets such a cap. With the default FrameTime of 1/30 and a
            // fixedDeltaTime of 0.02, frames alternate between one and two steps.
            while (Time.fixedDeltaTime > 0f && s_FixedAccumulator >= Time.fixedDeltaTime)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.s_InFixedUpdate = true;
                try
                {
                    Send("FixedUpdate");
                    foreach (GameObject go in s_GameObjects.ToArray())
                    {
                        if (go.activeInHierarchy)
                        {
                            foreach (Component c in go.m_Components.ToArray())
                            {
                                (c as Rigidbody2D)?.Step(Time.fixedDeltaTime);
                            }
                        }
                    }
                    Physics2D.Step();
                }
                finally
                {
                    Time.s_InFixedUpdate = false;
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (InvokeTimer timer in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(timer) || Time.time < timer.m_Time)
                {
                    continue;
                }
                if (timer.m_RepeatRate > 0f)
                {
                    timer.m_Time += timer.m_RepeatRate;
                }
                else
                {
                    s_Invokes.Remove(timer);
                }
                if (!timer.m_Target)
                {
                    s_Invokes.Remove(timer);
                }
                else if (!ScriptMessages.Send(timer.m_Target, timer.m_MethodName, null))
                {
                    Debug.LogError("Trying to Invoke method: " + timer.m_Target.GetType().Name + "." + timer.m_MethodName + " couldn't be called.");
                }
            }
        }

        private static void RunDestroys()
        {
            while (true)
            {
                int index = s_Destroys.FindIndex(d => d.Item2 <= Time.time);
                if (index < 0)
                {
                    return;
                }
                Object obj = s_Destroys[index].Item1;
                s_Destroys.RemoveAt(index);
                if (obj)
                {
                    obj.DestroyNow();
                }
            }
        }
    }
}

using System;
using System.Reflection;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Playground;
using PlaygroundServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Manager = Playground.App.Manager;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// A logged-in game for the tests: the server stand-in runs in-process on loopback (started once per
    /// test run), and LogIn boots the game from its first scene as the start does, a new guest each time.
    /// </summary>
    public static class Session
    {
        private static readonly LogTail s_log = new LogTail();

        public static PlaygroundServer.Server Server { get; private set; }

        /// <summary>A fresh folder for the saved PlayerPrefs of this test run, set before anything reads it.</summary>
        [ModuleInitializer]
        internal static void FreshDataPath()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
        }

        /// <summary>
        /// A first launch on an empty engine and empty PlayerPrefs: the start's first scene, the guest
        /// chosen at the sign-in prompt, frames in real time until IsLoggedIn. Fails the test with the
        /// game's last log lines otherwise.
        /// </summary>
        public static void LogIn()
        {
            if (Server == null)
            {
                Console.SetOut(s_log);
                Server = PlaygroundServer.Server.Start(443);
            }
            Close();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            Launch();
            bool loggedIn = RunUntil(() =>
            {
                FirstScene.AnswerSignInPromptAsGuest();
                return IsLoggedIn();
            }, 20);
            Assert.True(loggedIn, "The game did not log in. Last log lines:\n" + LastLog);
        }

        /// <summary>
        /// The app closed and started again with what it saved: its first scene is loaded; the caller
        /// runs the frames.
        /// </summary>
        public static void Relaunch()
        {
            PlayerPrefs.Save();
            Close();
            Launch();
        }

        /// <summary>
        /// Connected and logged in, the player and the tuning loaded, and the scene that the game
        /// opens after connecting loaded.
        /// </summary>
        public static bool IsLoggedIn()
        {
            ConnectionManager connection = Object.FindObjectOfType<ConnectionManager>();
            GameAppStateManager app = Object.FindObjectOfType<GameAppStateManager>();
            return connection != null && connection.m_state == ConnectionManager.State.CONNECTED
                && app != null && app.CanUseFrontEnd
                && LocalPlayer.Instance.isReady && TuningManager.Instance.playerTuning != null
                && SceneManager.GetActiveScene().name != FirstScene.Name;
        }

        /// <summary>Runs frames paced in real time until the condition holds or the seconds have passed.</summary>
        public static bool RunUntil(Func<bool> condition, double seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            for (int frame = 1; clock.Elapsed.TotalSeconds < seconds; frame++)
            {
                if (condition())
                {
                    return true;
                }
                EngineLoop.Step();
                TimeSpan due = TimeSpan.FromSeconds(frame * EngineLoop.FrameTime);
                if (due > clock.Elapsed)
                {
                    Thread.Sleep(due - clock.Elapsed);
                }
            }
            return condition();
        }

        /// <summary>The game's last log lines (and the server's), for a failure message.</summary>
        public static string LastLog
        {
            get { return s_log.Text; }
        }

        /// <summary>
        /// What the end of the process does to the SDK's connection: no listener of the old objects is
        /// left, the connection is closed; then an empty engine.
        /// </summary>
        private static void Close()
        {
            if (Manager.RawInstance != null)
            {
                Manager.RawInstance.ClearListeners();
                // A sign-in in flight ends first, its answers delivered on the main thread even when
                // an engine reset has dropped the SDK's and the HTTP library's runners; then the
                // connection is closed.
                ThreadQueue.Initialize();
                RunUntil(() =>
                {
                    BestHTTP.HTTPManager.OnUpdate();
                    return Manager.RawInstance == null || Manager.RawInstance.State != Manager.States.CONNECTING;
                }, 5);
                Manager.Stop();
            }
            FreshSingletons();
            EngineLoop.Reset();
        }

        /// <summary>The logged-in player's record on the server stand-in.</summary>
        public static PlayerRecord Player
        {
            get { return Server.Store.Players[Manager.LocalPlayer.Key]; }
        }

        /// <summary>Changes the player on the server, then lets the game see it (any reply carries the player).</summary>
        public static void Change(Action<PlayerRecord> change)
        {
            lock (Server.Store)
            {
                change(Player);
            }
            Request("timeTillTomorrow");
        }

        /// <summary>Sends a request as the game does and waits for its answer.</summary>
        public static void Request(string name, MsgPack.MessagePackObjectDictionary args = null)
        {
            bool answered = false;
            ConnectionManager.Instance.Request(name, args, r => answered = true, e => answered = true);
            WaitFor(() => answered);
        }

        /// <summary>Runs frames until the condition holds, failing the test after the time given.</summary>
        public static void WaitFor(Func<bool> condition, double seconds = 5)
        {
            Assert.True(RunUntil(condition, seconds), "Not reached in time. Last log lines:\n" + LastLog);
        }

        /// <summary>The device's back key (Escape to Unity) pressed for one frame.</summary>
        public static void PressBack()
        {
            Input.PressKey(KeyCode.Escape);
            EngineLoop.Step();
        }

        /// <summary>The game's plain singletons start anew, as in a new process.</summary>
        internal static void FreshSingletons()
        {
            foreach (Type type in new[] { typeof(LocalPlayer), typeof(TuningManager), typeof(AchievementsManager) })
            {
                type.GetField("s_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
        }

        private static void Launch()
        {
            // The SDK's main-thread runner is made once per app; the engine reset dropped it.
            ThreadQueue.Initialize();
            FirstScene.Register();
            SceneManager.LoadScene(FirstScene.Name);
        }

        /// <summary>Keeps the last lines written to the console.</summary>
        private sealed class LogTail : TextWriter
        {
            private const int k_lines = 60;
            private readonly Queue<string> m_lines = new Queue<string>();
            private readonly StringBuilder m_line = new StringBuilder();

            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }

            public override void Write(char value)
            {
                lock (m_lines)
                {
                    if (value == '\n')
                    {
                        m_lines.Enqueue(m_line.ToString());
                        m_line.Clear();
                        if (m_lines.Count > k_lines)
                        {
                            m_lines.Dequeue();
                        }
                    }
                    else if (value != '\r')
                    {
                        m_line.Append(value);
                    }
                }
            }

            public string Text
            {
                get
                {
                    lock (m_lines)
                    {
                        return string.Join("\n", m_lines) + "\n" + m_line;
                    }
                }
            }
        }
    }
}

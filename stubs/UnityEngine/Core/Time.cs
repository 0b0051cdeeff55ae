// Stand-in for the Unity engine (UnityEngine): frame time. The frame driver (EngineLoop) advances it a fixed step per
// frame; realtimeSinceStartup is the wall clock, as in Unity.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        private static float s_DeltaTime;
        internal static bool s_InFixedUpdate;

        public static float deltaTime { get { return s_InFixedUpdate ? fixedDeltaTime : s_DeltaTime; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }

        internal static void BeginFrame(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            // No maximumDeltaTime cap applies in this stub, so the whole step times timeScale
            // reaches deltaTime and time, unlike Unity, which clamps deltaTime to
            // maximumDeltaTime.
            s_DeltaTime = step * timeScale;
            time += s_DeltaTime;
        }

        internal static void Reset()
        {
            s_Clock.Restart();
            s_DeltaTime = 0f;
            s_InFixedUpdate = false;
            unscaledDeltaTime = 0f;
            time = 0f;
            unscaledTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): what a coroutine can yield to wait.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>Waits for seconds of scaled game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>Resumes after the frame's LateUpdate.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Waits while keepWaiting is true, checked once a frame.</summary>
    public abstract class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public void Reset() { }
    }

    /// <summary>Waits for seconds of unscaled time (the frame driver's clock, untouched by timeScale).</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_End;

        public WaitForSecondsRealtime(float time) { m_End = Time.unscaledTime + time; }

        public override bool keepWaiting { get { return Time.unscaledTime < m_End; } }
    }
}

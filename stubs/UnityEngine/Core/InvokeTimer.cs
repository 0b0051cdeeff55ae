// Stand-in for the Unity engine (UnityEngine): a pending MonoBehaviour.Invoke / InvokeRepeating call.
namespace UnityEngine
{
    internal sealed class InvokeTimer
    {
        internal readonly MonoBehaviour m_Target;
        internal readonly string m_MethodName;
        internal float m_Time;
        internal readonly float m_RepeatRate;

        internal InvokeTimer(MonoBehaviour target, string methodName, float time, float repeatRate)
        {
            m_Target = target;
            m_MethodName = methodName;
            m_Time = time;
            m_RepeatRate = repeatRate;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): a component that can be enabled and disabled (scripts get OnEnable/OnDisable).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (this is MonoBehaviour mb && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        mb.DoEnable();
                    }
                    else
                    {
                        mb.DoDisable();
                    }
                }
            }
        }

        internal void SetEnabledSilently(bool value) { m_Enabled = value; }
    }
}

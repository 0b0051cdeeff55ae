// Stand-in for the Unity engine (UnityEngine.UI): ScrollRect as a plain state holder. Content is not moved (no
// layout runs); the scroll position is kept as set.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private bool m_Horizontal = true;
        private float m_HorizontalNormalizedPosition;
        private float m_VerticalNormalizedPosition = 1f;

        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }

        /// <summary>0 at the left, 1 at the right.</summary>
        public float horizontalNormalizedPosition { get { return m_HorizontalNormalizedPosition; } set { m_HorizontalNormalizedPosition = value; } }

        /// <summary>0 at the bottom, 1 at the top.</summary>
        public float verticalNormalizedPosition { get { return m_VerticalNormalizedPosition; } set { m_VerticalNormalizedPosition = value; } }
    }
}

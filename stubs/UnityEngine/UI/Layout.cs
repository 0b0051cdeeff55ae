// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine): layout groups and layout elements as plain state
// holders; no layout is computed (children keep the places they are given).
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Layout groups and elements only hold their settings, and children are never moved.
    /// GetPreferredHeight reads a LayoutElement, or else the rect's own height.
    /// </summary>
    [System.Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }
}

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float m_Spacing;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Spacing;
        [SerializeField] private Constraint m_Constraint;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
    }

    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private bool m_IgnoreLayout;
        [SerializeField] private float m_PreferredHeight = -1f;

        public bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
    }

    public static class LayoutUtility
    {
        /// <summary>A LayoutElement's preferred height when it sets one, else the rect's own height.</summary>
        public static float GetPreferredHeight(RectTransform rect)
        {
            // Only a LayoutElement is read here. Unity also asks the Text, Image and layout groups
            // on the object, since they are layout elements too.
            LayoutElement element = rect.GetComponent<LayoutElement>();
            if (element != null && element.enabled && !element.ignoreLayout && element.preferredHeight >= 0f)
            {
                return element.preferredHeight;
            }
            return rect.rect.height;
        }
    }
}

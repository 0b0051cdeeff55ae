/*
 * Vertical variant of a looping scroll rect that keeps only the items near the viewport. Each
 * update compares the view and content bounds at both ends. It adds an item where the view reaches
 * an edge and removes one where content extends past the view by more than threshold. An item's
 * size is the spacing plus the grid cell height or the item's preferred height.
 */
namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Loop Vertical Scroll Rect", 31), DisallowMultipleComponent]
	public class LoopVerticalScrollRect : LoopScrollRect
	{
        protected override float GetSize(RectTransform item)
        {
            // Example: spacing 10 with a grid cell 90 high gives a size of 100.
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.y;
            }
            else
            {
                size += LayoutUtility.GetPreferredHeight(item);
            }
            return size;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.y;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(0, value);
        }

        protected override void Awake()
        {
            base.Awake();
            directionSign = 1;
            // content should use GridLayoutGroup with Fixed Column Count eq 1
            GridLayoutGroup grid = content.GetComponent<GridLayoutGroup>();
            if (grid != null && grid.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
            {
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            // At most one item is added or removed at each end per call, and the returned flag
            // reports whether anything changed.
            bool changed = false;
            // special case: handling movement in negative direction
            if (viewBounds.min.y < contentBounds.min.y + 1)
            {
                // add one item beyond top of view
                float size = NewItemAtEnd();
                if (size > 0)
                {
                    // adjust threshold mul 1.1 for float value issue
                    if (threshold < size)
                    {
                        // Example: an added item of 100 raises threshold to 110. Content must then
                        // overhang the view by more than 110 before an item is removed, so the
                        // item just added isn't removed on the next pass.
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            }
            else if (viewBounds.min.y > contentBounds.min.y + threshold)
            {
                // delete one item beyond end of view
                float size = DeleteItemAtEnd();
                if (size > 0)
                {
                    changed = true;
                }
            }

            // check if we need to add/delete items to top
            if (viewBounds.max.y > contentBounds.max.y - 1)
            {
                float size = NewItemAtStart();
                if (size > 0)
                {
                    if (threshold < size)
                    {
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            }
            else if (viewBounds.max.y < contentBounds.max.y - threshold)
            {
                // Mirrors the bottom case: runs when content reaches more than threshold above the
                // view's top.
                float size = DeleteItemAtStart();
                if (size > 0)
                {
                    changed = true;
                }
            }
            return changed;
    	}
	}
}

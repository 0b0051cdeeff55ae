// Stand-in for Loop Scroll Rect (UnityEngine.UI.LoopScrollRect, v1.x): base of the game's LoopVerticalScrollRect.
// No dragging or inertia: it keeps totalCount cells, keeps the view filled with rows taken from the pool named
// prefabPoolName, and sends each row ScrollCellIndex(index). The subclass gives the scroll axis.
using System;

namespace UnityEngine.UI
{
    public abstract class LoopScrollRect : MonoBehaviour
    {
        [Tooltip("Prefab Source")]
        public string prefabPoolName;

        [Tooltip("Total count, negative means INFINITE mode")]
        public int totalCount;

        public float threshold = 100;

        public RectTransform content;

        public RectTransform viewport;

        protected int itemTypeStart = 0;
        protected int itemTypeEnd = 0;
        protected int directionSign = 0;
        protected GridLayoutGroup m_GridLayout = null;

        private float m_ContentSpacing = -1;
        private Transform m_PoolParent;

        protected abstract float GetSize(RectTransform item);
        protected abstract float GetDimension(Vector2 vector);
        protected abstract Vector2 GetVector(float value);

        protected float contentSpacing
        {
            get
            {
                if (m_ContentSpacing >= 0)
                {
                    return m_ContentSpacing;
                }
                m_ContentSpacing = 0;
                if (content != null)
                {
                    HorizontalOrVerticalLayoutGroup layout = content.GetComponent<HorizontalOrVerticalLayoutGroup>();
                    if (layout != null)
                    {
                        m_ContentSpacing = layout.spacing;
                    }
                    m_GridLayout = content.GetComponent<GridLayoutGroup>();
                    if (m_GridLayout != null)
                    {
                        m_ContentSpacing = Mathf.Abs(GetDimension(m_GridLayout.spacing));
                    }
                }
                return m_ContentSpacing;
            }
        }

        protected virtual void Awake()
        {
        }

        /// <summary>Adds or removes rows at the ends to follow the view; true when anything changed.</summary>
        protected virtual bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            return false;
        }

        /// <summary>Returns every row to the pool and empties the list.</summary>
        public void ClearCells()
        {
            itemTypeStart = 0;
            itemTypeEnd = 0;
            totalCount = 0;
            for (int i = content.childCount - 1; i >= 0; i--)
            {
                ReturnObject(content.GetChild(i));
            }
        }

        /// <summary>Sends the shown rows their indexes again from the first shown one; rows past totalCount go back to the pool.</summary>
        public void RefreshCells()
        {
            itemTypeEnd = itemTypeStart;
            for (int i = 0; i < content.childCount; i++)
            {
                if (itemTypeEnd < totalCount)
                {
                    content.GetChild(i).SendMessage("ScrollCellIndex", itemTypeEnd, SendMessageOptions.RequireReceiver);
                    itemTypeEnd++;
                }
                else
                {
                    ReturnObject(content.GetChild(i));
                    i--;
                }
            }
        }

        /// <summary>Shows the list from cell offset at the top, filling the view.</summary>
        public void RefillCells(int offset = 0)
        {
            itemTypeStart = offset;
            itemTypeEnd = offset;
            for (int i = content.childCount - 1; i >= 0; i--)
            {
                ReturnObject(content.GetChild(i));
            }
            content.anchoredPosition = Vector2.zero;
            float sizeToFill = GetDimension(ViewRect().rect.size);
            float sizeFilled = 0;
            while (sizeToFill > sizeFilled)
            {
                float size = NewItemAtEnd();
                if (size <= 0)
                {
                    break;
                }
                sizeFilled += size;
            }
        }

        protected float NewItemAtStart()
        {
            if (itemTypeStart <= 0)
            {
                return 0;
            }
            RectTransform newItem = InstantiateNextItem(itemTypeStart - 1);
            if (newItem == null)
            {
                return 0;
            }
            itemTypeStart--;
            newItem.SetAsFirstSibling();
            float size = GetSize(newItem);
            // the rows below keep their place on screen
            content.anchoredPosition += GetVector(size * directionSign);
            return size;
        }

        protected float NewItemAtEnd()
        {
            if (totalCount >= 0 && itemTypeEnd >= totalCount)
            {
                return 0;
            }
            RectTransform newItem = InstantiateNextItem(itemTypeEnd);
            if (newItem == null)
            {
                return 0;
            }
            itemTypeEnd++;
            return GetSize(newItem);
        }

        protected float DeleteItemAtStart()
        {
            if ((totalCount >= 0 && itemTypeEnd >= totalCount - 1) || content.childCount == 0)
            {
                return 0;
            }
            RectTransform oldItem = (RectTransform)content.GetChild(0);
            float size = GetSize(oldItem);
            ReturnObject(oldItem);
            itemTypeStart++;
            content.anchoredPosition -= GetVector(size * directionSign);
            return size;
        }

        protected float DeleteItemAtEnd()
        {
            if ((totalCount >= 0 && itemTypeStart < 1) || content.childCount == 0)
            {
                return 0;
            }
            RectTransform oldItem = (RectTransform)content.GetChild(content.childCount - 1);
            float size = GetSize(oldItem);
            ReturnObject(oldItem);
            itemTypeEnd--;
            return size;
        }

        /// <summary>Each frame, one step of adding or removing rows so the view stays covered as the list grows or scrolls.</summary>
        protected virtual void LateUpdate()
        {
            if (content == null)
            {
                return;
            }
            // Along the axis, the view spans [-view size, 0]; the content's top is its scroll offset and the rows
            // hang below it.
            float viewSize = GetDimension(ViewRect().rect.size);
            float contentSize = 0;
            for (int i = 0; i < content.childCount; i++)
            {
                contentSize += GetSize((RectTransform)content.GetChild(i));
            }
            float contentTop = GetDimension(content.anchoredPosition) * directionSign;
            Bounds viewBounds = new Bounds(GetVector(-viewSize / 2), GetVector(viewSize));
            Bounds contentBounds = new Bounds(GetVector(contentTop - contentSize / 2), GetVector(contentSize));
            UpdateItems(viewBounds, contentBounds);
        }

        private RectTransform ViewRect()
        {
            return viewport != null ? viewport : (RectTransform)transform;
        }

        private RectTransform InstantiateNextItem(int itemIdx)
        {
            GameObject row = GetPooledObject(prefabPoolName);
            if (row == null)
            {
                return null;
            }
            if (m_PoolParent == null)
            {
                m_PoolParent = row.transform.parent;
            }
            row.transform.SetParent(content, false);
            row.SetActive(true);
            row.SendMessage("ScrollCellIndex", itemIdx, SendMessageOptions.RequireReceiver);
            return (RectTransform)row.transform;
        }

        /// <summary>Back under the pool's holder and inactive, which is what makes a pooled object free again.</summary>
        private void ReturnObject(Transform row)
        {
            row.SetParent(m_PoolParent, false);
            row.gameObject.SetActive(false);
        }

        /// <summary>
        /// A row from the game's ObjectPoolManager: the plugin compiles with the game, as in Unity.
        /// </summary>
        private static GameObject GetPooledObject(string poolName)
        {
            return ObjectPoolManager.Instance.GetObject(poolName);
        }
    }
}

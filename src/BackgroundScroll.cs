using UnityEngine;

/// <summary>
/// Scrolls the background to the left. Each parallax layer moves at its share of the speed and is
/// kept filled from its templates (BaseBGSObject pieces and SpaceBGSObject gaps, spawned in turn)
/// between the left and right edges; pieces past the left edge are removed. The road node moves
/// at the full speed and carries the objects attached to the road (van, bombs, flashes).
/// </summary>
public class BackgroundScroll : MonoBehaviour
{
    [System.Serializable]
    public class Layer
    {
        public Transform m_root;
        public float m_speedScale = 1f;
        public BaseBGSObject[] m_objects;

        [HideInInspector] public float m_nextX;
        [HideInInspector] public int m_next;
    }

    public Layer[] m_layers = new Layer[0];
    public Transform m_road;
    public float m_leftEdge = -15f;
    public float m_rightEdge = 15f;

    /// <summary>
    /// Shown only while a stage is played, hidden in the van scene.
    /// </summary>
    public GameObject[] m_gameplayOnly = new GameObject[0];

    float m_speed;

    public void Initialize()
    {
        foreach (Layer layer in m_layers)
        {
            foreach (BaseBGSObject piece in layer.m_objects)
            {
                piece.Initialize();
            }
            layer.m_nextX = m_leftEdge;
            Fill(layer);
        }
    }

    /// <summary>
    /// World units per second; 0 stops the scroll.
    /// </summary>
    public void SetScrollSpeed(float a_speed)
    {
        m_speed = a_speed;
    }

    public void StartScroll(float a_speed)
    {
        m_speed = a_speed;
    }

    public void StopScroll()
    {
        m_speed = 0f;
    }

    public void AttachNodeToRoad(Transform a_transform)
    {
        a_transform.SetParent(m_road, true);
    }

    public void ClearRodeNode()
    {
        foreach (Transform child in m_road)
        {
            Destroy(child.gameObject);
        }
    }

    public void SetLayerForGameplay(bool enabled)
    {
        foreach (GameObject layer in m_gameplayOnly)
        {
            layer.SetActive(enabled);
        }
    }

    void Update()
    {
        if (m_speed <= 0f)
        {
            return;
        }

        float distance = m_speed * Time.deltaTime;

        foreach (Layer layer in m_layers)
        {
            float layerDistance = distance * layer.m_speedScale;
            layer.m_root.position += Vector3.left * layerDistance;
            layer.m_nextX -= layerDistance;

            foreach (Transform piece in layer.m_root)
            {
                if (piece.position.x < m_leftEdge)
                {
                    Destroy(piece.gameObject);
                }
            }

            Fill(layer);
        }

        if (m_road != null)
        {
            m_road.position += Vector3.left * distance;
        }
    }

    /// <summary>
    /// Spawns the layer's templates in turn until the right edge is covered.
    /// </summary>
    void Fill(Layer a_layer)
    {
        while (a_layer.m_objects.Length > 0 && a_layer.m_nextX < m_rightEdge)
        {
            BaseBGSObject piece = a_layer.m_objects[a_layer.m_next];
            a_layer.m_next = (a_layer.m_next + 1) % a_layer.m_objects.Length;

            Vector3 position = new Vector3(a_layer.m_nextX, a_layer.m_root.position.y, a_layer.m_root.position.z);
            float width = piece.SpawnObject(a_layer.m_root, position);
            // A piece without width would never reach the edge.
            if (width <= 0f)
            {
                break;
            }
            a_layer.m_nextX += width;
        }
    }
}

/*
 * Background piece that measures its width once in Initialize and then clones itself edge to edge.
 */
using UnityEngine;

# pragma warning disable 108
[DisallowMultipleComponent]
public class BaseBGSObject : MonoBehaviour
{
    private float m_width;

    public virtual void Initialize()
    {
        Renderer renderer = gameObject.GetComponent<Renderer>();

        m_width = renderer.bounds.size.x;
    }

    public virtual float SpawnObject(Transform parent, Vector3 position)
    {
        GameObject objectInstance = Instantiate(gameObject);

        objectInstance.transform.parent = parent;

        // The half-width shift puts a centred clone's left edge at position.x; width 4 at x 10
        // lands at 12, and the returned 4 tells the caller where the next slot starts.
        position.x += 0.5f * m_width;

        objectInstance.transform.position = position;

        return m_width;
    }
}

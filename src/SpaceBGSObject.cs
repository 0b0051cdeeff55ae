/*
 * Background entry that spawns nothing and only returns a random gap width between the two range
 * values.
 */
using System;

using UnityEngine;

# pragma warning disable 108
public class SpaceBGSObject : BaseBGSObject
{
    public Vector2 m_range;

    public override void Initialize()
    {
        // Both ends of the range are raised to at least 1.
        m_range.x = Mathf.Max(m_range.x, 1);
        m_range.y = Mathf.Max(m_range.y, 1);
    }

    public override float SpawnObject(Transform parent, Vector3 position)
    {
        return UnityEngine.Random.Range(m_range.x, m_range.y);
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object pools by name: each pool is named after the prefab it was made from and holds its
/// objects under the parent given at creation. A pool whose parent has been destroyed (its scene
/// was unloaded) counts as gone, so the next scene builds it again.
/// </summary>
public class ObjectPoolManager
{
    private static ObjectPoolManager s_instance;

    public static ObjectPoolManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new ObjectPoolManager();
            }
            return s_instance;
        }
    }

    private class Pool
    {
        public ObjectPool m_objects;
        public Transform m_parent;
        public bool m_hasParent;

        public bool IsAlive { get { return !m_hasParent || m_parent != null; } }
    }

    private Dictionary<string, Pool> m_pools = new Dictionary<string, Pool>();

    /// <summary>
    /// Makes initialSize inactive copies of the prefab under parent (the pool grows up to maxSize
    /// on demand), replaces any pool of the same name, then calls onCreated.
    /// </summary>
    public void CreatePool(GameObject prefab, Transform parent, int initialSize, int maxSize, bool persist = false, Action onCreated = null)
    {
        Pool pool = new Pool();
        pool.m_objects = new ObjectPool(prefab, parent, initialSize, maxSize, persist);
        pool.m_parent = parent;
        pool.m_hasParent = parent != null;

        // The pool has deactivated the prefab, so the copies start inactive, that is free.
        for (int i = 0; i < initialSize; ++i)
        {
            GameObject obj = UnityEngine.Object.Instantiate(prefab);
            if (persist)
            {
                UnityEngine.Object.DontDestroyOnLoad(obj);
            }
            pool.m_objects.AddObject(obj);
        }

        m_pools[prefab.name] = pool;

        if (onCreated != null)
        {
            onCreated();
        }
    }

    /// <summary>
    /// A free object of the pool, now active; null when there is no such pool or it is full.
    /// </summary>
    public GameObject GetObject(string poolName)
    {
        if (!HasObjectPool(poolName))
        {
            Debug.LogWarning("No object pool " + poolName);
            return null;
        }
        return m_pools[poolName].m_objects.GetObject();
    }

    public bool HasObjectPool(string poolName)
    {
        Pool pool;
        if (!m_pools.TryGetValue(poolName, out pool))
        {
            return false;
        }
        if (!pool.IsAlive)
        {
            m_pools.Remove(poolName);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Drops the pool and destroys its objects found under parent.
    /// </summary>
    public void ClearPool(string poolName, Transform parent)
    {
        m_pools.Remove(poolName);

        if (parent == null)
        {
            return;
        }

        foreach (Transform child in parent)
        {
            if (child.name == poolName)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
    }
}

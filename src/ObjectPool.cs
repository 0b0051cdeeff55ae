/*
 * Reuses GameObjects cloned from a template, where an inactive object counts as free. GetObject
 * returns the first inactive entry. If there is none, it clones a new one while the pool is below
 * its maximum size, and returns null once that cap is reached. The first constructor fills the
 * pool with clones up front. The parented constructor starts empty and grows through GetObject or
 * AddObject. DeactivateAllObjects frees every object and drops destroyed ones.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ObjectPool
{
    private List<GameObject> m_pooledObjs;
    private GameObject m_defaultPooledObj;
    private int m_maxPoolSize;
    private int m_initialPoolSize;
    private bool m_persist;
    private Transform m_parent;

    public ObjectPool(GameObject a_obj, int a_initialPoolSize, int a_maxPoolSize, bool a_persist = false)
    {
        m_defaultPooledObj = a_obj;
        m_initialPoolSize = a_initialPoolSize;
        m_maxPoolSize = a_maxPoolSize;
        m_persist = a_persist;

        // Deactivating the template makes each clone start inactive, which is how the pool marks
        // free objects.
        m_defaultPooledObj.SetActive(false);
        m_pooledObjs = new List<GameObject>();
        // Clones made here are not parented, even in a pool that later parents its new objects.
        for (int i = 0; i < m_initialPoolSize; ++i)
        {
            GameObject obj = MonoBehaviour.Instantiate(m_defaultPooledObj);
            if (m_persist)
            {
                MonoBehaviour.DontDestroyOnLoad(obj);
            }
            obj.name = m_defaultPooledObj.name;
            obj.transform.position = Vector3.zero;
            m_pooledObjs.Add(obj);
        }
    }

    public ObjectPool(GameObject a_obj, Transform a_parent, int a_initialPoolSize, int a_maxPoolSize, bool a_persist = false)
    {
        m_defaultPooledObj = a_obj;
        m_initialPoolSize = a_initialPoolSize;
        m_maxPoolSize = a_maxPoolSize;
        m_persist = a_persist;
        m_parent = a_parent;
                
        m_defaultPooledObj.SetActive(false);
        m_pooledObjs = new List<GameObject>();
    }

    /// <summary>
    /// Adopts an object created elsewhere. It is reset to the origin, parented under m_parent and
    /// renamed to match the template. Its active state is left as is, and it is added even when the
    /// pool is already at its maximum size.
    /// </summary>
    public void AddObject(GameObject a_object)
    {
        a_object.transform.position = Vector3.zero;
        a_object.transform.SetParent(m_parent);
        a_object.name = m_defaultPooledObj.name;
        m_pooledObjs.Add(a_object);
    }

    //Will return null if the maximum size has been reached
    public GameObject GetObject()
    {
        // The chosen entry is activated before it is returned, so the next call won't hand it out
        // again.
        for (int i = 0; i < m_pooledObjs.Count; ++i)
        {
            if (!m_pooledObjs[i].activeSelf)
            {
                m_pooledObjs[i].SetActive(true);
                return m_pooledObjs[i];
            }
        }

        // For example, with a maximum of 5 and 5 entries all active, this logs a warning and
        // returns null.
        if (m_pooledObjs.Count < m_maxPoolSize)
        {
            GameObject obj = MonoBehaviour.Instantiate(m_defaultPooledObj);
            if (m_persist)
            {
                MonoBehaviour.DontDestroyOnLoad(obj);
            }
            obj.name = m_defaultPooledObj.name;
            obj.SetActive(true);
            Transform t = obj.transform;
            t.position = Vector3.zero;
            if (m_parent != null)
            {
                t.SetParent(m_parent);
            }
            m_pooledObjs.Add(obj);
            return obj;
        }
        Debug.LogWarning("Cannot add Object " + m_defaultPooledObj.name + " to Object Pool, maximum size has been reached");
        return null;
    }

    public bool DeactivateAllObjects()
    {
        // Walking backwards lets RemoveAt drop entries without skipping the next one. Destroyed
        // objects compare equal to null under Unity's overloaded ==.
        for (int i = m_pooledObjs.Count - 1; i >= 0; --i)
        {
            if (m_pooledObjs[i] == null)
            {
                m_pooledObjs.RemoveAt(i);
            }
            else
            {
                m_pooledObjs[i].SetActive(false);
            }
        }

        // False means the pool has no objects left after pruning.
        if (m_pooledObjs.Count == 0)
        {
            return false;
        }
        return true;
    }
}

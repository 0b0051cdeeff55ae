/*
 * Supplies pooled particle effect objects for four gun effects: burn, weaken, explosive and slow.
 * The single kept instance creates one pool per prefab when it wakes. Callers reach it through
 * Instance and take objects by prefab name from ObjectPoolManager.
 */
using UnityEngine;

public class GunPfxManager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake, or found lazily by Instance if it is read before any Awake has run.
    /// </summary>
    private static GunPfxManager _instance;
    

    public GameObject m_burnPfx;
    public GameObject m_weakenPfx;
    public GameObject m_explosivePfx;
    public GameObject m_slowPfx;
    

    public static GunPfxManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GunPfxManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        // The first instance to wake becomes the singleton, builds the pools and survives scene
        // loads.
        if (_instance == null || _instance == this)
        {
            _instance = this;
            Initialize();
            DontDestroyOnLoad(this);
        }
        else if (this != _instance)
        {
            // A later duplicate removes its own GameObject, so pools are created only once.
            Destroy(gameObject);
        }
    }

    void Initialize()
    {
        //pool
        ObjectPoolManager.Instance.CreatePool(m_burnPfx, this.transform, 20, 40, true, null);
        ObjectPoolManager.Instance.CreatePool(m_weakenPfx, this.transform, 20, 40, true, null);
        ObjectPoolManager.Instance.CreatePool(m_explosivePfx, this.transform, 20, 40, true, null);
        ObjectPoolManager.Instance.CreatePool(m_slowPfx, this.transform, 20, 40, true, null);
    }
    public GameObject GetBurnPfx()
    {
        // The lookup uses the prefab's name, so these getters work only after Initialize has
        // created the pools.
        return ObjectPoolManager.Instance.GetObject(m_burnPfx.name);
    }
    public GameObject GetWeakenPfx()
    {
        return ObjectPoolManager.Instance.GetObject(m_weakenPfx.name);
    }
    public GameObject GetExplosivePfx()
    {
        return ObjectPoolManager.Instance.GetObject(m_explosivePfx.name);
    }
    public GameObject GetSlowPfx()
    {
        return ObjectPoolManager.Instance.GetObject(m_slowPfx.name);
    }
}

/*
 * Gives each survivor GameObject its own gun sound player, cloned from a template child of this
 * object and stored under the survivor's Unity instance ID. LoadLeader or LoadSurvivor creates the
 * clone for a survivor's gun type, and the Play methods later look up that ID to trigger fire,
 * dry-fire and reload sounds. The leader's clone is initialized differently, so LoadLeader must
 * run before any other load of the leader's object. SurvivorGroupClear destroys every clone and
 * empties the map.
 */
using UnityEngine;
using System.Collections.Generic;

public class SurvivorSFX : MonoBehaviour 
{
    /// <summary>
    /// Cached after the first lookup; if none exists yet, the getter searches again on each call.
    /// </summary>
    private static SurvivorSFX _instance;

    private int m_leaderId;

    /// <summary>
    /// Maps GameObject instance IDs to clones owned by this object; template children are never
    /// stored here.
    /// </summary>
    private Dictionary<int, GunFireSFX> m_survivorSoundContext;
    public static SurvivorSFX Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = GameObject.FindObjectOfType<SurvivorSFX>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if(m_survivorSoundContext == null)
        {
            m_survivorSoundContext = new Dictionary<int, GunFireSFX>();
        }
    }

    public void SurvivorGroupClear()
    {
        if(m_survivorSoundContext == null)
        {
            m_survivorSoundContext = new Dictionary<int, GunFireSFX>();
        }        
        
        // Clones are destroyed before the map is cleared, so none is left parented here without an
        // entry.
        foreach (KeyValuePair<int, GunFireSFX> kvp in m_survivorSoundContext)
        {
            Destroy(kvp.Value.gameObject);
        }
        
        m_survivorSoundContext.Clear();    
    }

    public void LoadLeader(GameObject a_leaderObject, string a_survivorId)
    {
        // Set before LoadSurvivor so Initialize receives true for this object.
        m_leaderId = a_leaderObject.GetInstanceID();
        LoadSurvivor(a_leaderObject, a_survivorId);
    }

    public void LoadSurvivor(GameObject a_survivorObject, string a_survivorId)
    {
        int survivorId = a_survivorObject.GetInstanceID();

        if(m_survivorSoundContext == null)
        {
            m_survivorSoundContext = new Dictionary<int, GunFireSFX>();
        }

        // A repeat load of the same object keeps its first clone, including its leader flag.
        if(m_survivorSoundContext.ContainsKey(survivorId))
        {
            return;
        }
        
        GunFireSFX template = LoadSound(LocalPlayer.Instance.survivors[a_survivorId].gunType);

        if(template == null)
        {
            Debug.Log("prefab is null");
            return;
        }

        // The clone's name gets "(Clone)" appended, so a later transform.Find by the bare gun name
        // still returns the template.
        GunFireSFX newSfx = Instantiate(template);
        if(newSfx == null)
        {
            Debug.Log("sfx is null");
        }

        m_survivorSoundContext.Add(survivorId, newSfx);
        newSfx.Initialize(survivorId == m_leaderId);
        newSfx.transform.parent = transform;
    }

    GunFireSFX LoadSound(GunType a_gunType)
    {
        string gunName = a_gunType.ToString().ToLower();

        // Only direct children named after the lowercased gun type are searched.
        Transform gunFireTransform = transform.Find(gunName); 

        if(gunFireTransform != null)
        {
            GunFireSFX curSound = gunFireTransform.GetComponent<GunFireSFX>();
            if(curSound != null)
            {
                return curSound;
            }
        }

        Debug.LogError("Cannot find sounds for " + a_gunType);

        return null;
    }

    public void PlaySurvivorSFX(int a_instanceId, SFXEvent a_soundEvent)
    {
        // IDs that were never loaded, or were cleared, are ignored silently.
        if(m_survivorSoundContext != null && m_survivorSoundContext.ContainsKey(a_instanceId))
        {

            GunFireSFX current = m_survivorSoundContext[a_instanceId];
            current.PlaySFX();
        }
    }
    
    public void PlaySurvivorDryFireSFX(int a_instanceId)
    {
        if(m_survivorSoundContext != null && m_survivorSoundContext.ContainsKey(a_instanceId))
        {
        
            GunFireSFX current = m_survivorSoundContext[a_instanceId];
            current.PlayDryFireSFX();
        }
    }
    
    public void PlaySurvivorStartReloadSFX(int a_instanceId)
    {
        if(m_survivorSoundContext != null && m_survivorSoundContext.ContainsKey(a_instanceId))
        {
        
            GunFireSFX current = m_survivorSoundContext[a_instanceId];
            current.PlayStartReloadSFX();
        }
    }
    
    public void PlaySurvivorEndReloadSFX(int a_instanceId)
    {
        if(m_survivorSoundContext != null && m_survivorSoundContext.ContainsKey(a_instanceId))
        {
        
            GunFireSFX current = m_survivorSoundContext[a_instanceId];
            current.PlayEndReloadSFX();
        }
    }
}

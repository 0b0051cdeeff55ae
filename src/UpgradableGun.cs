/*
 * Shows the gun model for a survivor's rank by enabling one of the upgrade transforms, keeping the
 * previous one's material, and swapping the shotgun and machine gun sprites from a GunLoader.
 * SetOwner binds the gun to a survivor ID and subscribes to two events. A rank upgrade for that ID
 * only sets a flag, and the level is applied at the next local player update, when the player data
 * holds the new rank. OnEnable reapplies the stored rank, and OnDestroy removes both
 * subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradableGun : MonoBehaviour {
    
    public List<Transform> m_upgrades;
    public List<Vector3> m_offsets;
    
    private string m_survivorID;
    public GunLoader m_gunLoader;
    private bool shouldUpdate;

    private void OnEnable()
    {
        if (m_gunLoader == null)
        {
            // Falls back to searching the scene when no loader was assigned in the inspector.
            m_gunLoader = FindObjectOfType<GunLoader>();
        }
        // This is not the place where we should initialize itself when the survivor is not remoted.
        if (!string.IsNullOrEmpty(m_survivorID) && LocalPlayer.Instance.survivors.ContainsKey(m_survivorID))
        {
            // This runs only after SetOwner stored an ID that the local player knows.
            SetLevel(LocalPlayer.Instance.survivors[m_survivorID].rankStats.currentLvl);
        }
    }
    
    private void OnDestroy()
    {
        // Either singleton may already be destroyed at teardown, so each is checked before
        // unsubscribing.
        if (GameAppStateManager.Instance)
            GameAppStateManager.Instance.m_gameEvent.OnSurvivorUpgraded -= SurvivorUpgraded;
        if (LocalPlayer.Instance != null)
            LocalPlayer.Instance.OnLocalPlayerUpdated -= PlayerUpdated;
    }

    public void SetOwner(string a_survivorID)
    {
        m_survivorID = a_survivorID;
        LocalPlayer.Instance.OnLocalPlayerUpdated += PlayerUpdated;
        GameAppStateManager.Instance.m_gameEvent.OnSurvivorUpgraded += SurvivorUpgraded;
    }
    
    private void PlayerUpdated()
    {
        // The level is applied once per flagged upgrade and the flag is then cleared, so later
        // player updates leave the gun alone.
        if (shouldUpdate)
        {
            SetLevel(LocalPlayer.Instance.survivors[m_survivorID].rankStats.currentLvl);
            shouldUpdate = false;
        }
    }
    
    private void SurvivorUpgraded(GameEvent.SurvivorUpgradeType type, string id)
    {
        if (type == GameEvent.SurvivorUpgradeType.Rank && id == m_survivorID)
        {
            shouldUpdate = true;
        }
    }

    /// <summary>
    /// Rank is turned into a zero-based index and clamped to the tuning's level count: rank 1
    /// becomes index 0, and rank 0 or below also gives 0.
    /// </summary>
    public void SetLevel(int a_level)
    {
        // array starts at 0, but rank starts at 1
        a_level = Mathf.Clamp(a_level-1, 0, TuningManager.Instance.playerTuning.rank.MaxLevels-1);
            
        Material lastColor = null;
        // The material of the last active upgrade in list order is remembered before every upgrade
        // is hidden, so the newly shown one keeps that color.
        foreach (Transform upgrade in m_upgrades)
        {
            if (upgrade.gameObject.activeSelf)
            {
                lastColor = upgrade.GetComponentInChildren<SpriteRenderer>().material;
            }
            upgrade.gameObject.SetActive(false);
        }
            
        // A second clamp keeps the index inside m_upgrades when tuning allows more levels than
        // there are upgrades.
        if (a_level >= m_upgrades.Count)
        {
            a_level = m_upgrades.Count - 1;
        }
        SpriteRenderer[] srs = m_upgrades[a_level].GetComponentsInChildren<SpriteRenderer>();
            
        for (int i = 0; i < srs.Length; ++i)
        {
            if (lastColor != null)
            {
                srs[i].material = lastColor;
            }
        }
            
        m_upgrades[a_level].gameObject.SetActive(true);
        // Offsets are read at the same index, so a non-empty list needs an entry for each
        // reachable index. Every direct child whose name contains "pfx" is moved to that offset.
        if (m_offsets != null && m_offsets.Count > 0)
        {
            Vector3 offset = m_offsets[a_level];
            foreach (Transform child in transform)
            {
                if (child.name.Contains("pfx"))
                {
                    child.localPosition = offset;
                }
            }
        }
        
        UpgradeShotGun(a_level);
        UpgradeMachineGun(a_level);
    }
    
    public void SetRenderLayer(string a_sortingLayerName)
    {
        // Passing true includes renderers on inactive children as well.
        SpriteRenderer[] srs = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (SpriteRenderer sr in srs)
        {
            sr.sortingLayerName = a_sortingLayerName;
        }

        // Have to do the upgrades too because they're not a child and we don't want the shotgun to walk in front of them
        foreach (Transform upgrade in m_upgrades)
        {
            SpriteRenderer[] childs = upgrade.GetComponentsInChildren<SpriteRenderer>(true);
            foreach (SpriteRenderer child in childs)
            {
                child.sortingLayerName = a_sortingLayerName;
            }
        }
    }
    
    private void UpgradeShotGun(int level)
    {
        // Walk up the hierarchy until you find spine2
        Transform search = transform;
        // Climbs from this object through its parents to the first one named "spine2". Without
        // one, the shotgun sprite stays unchanged.
        while (search != null && search.name != "spine2")
        {
            search = search.parent;
        }
        if (search == null)
        {
            return;
        }
        
        // Two child paths are tried because the reload sprite can sit under either hand hierarchy.
        Transform shotgunReload = search.Find("Larm/Lforearm/Lhand/l_hand/uncommon_shotgun_reload");
        // pre-0.25 it used to be L_hand.
        if (shotgunReload == null)
        {
            shotgunReload = search.Find("Larm/Lforearm/Lhand/uncommon_shotgun_reload");
        }
        
        if (shotgunReload)
        {
            SpriteRenderer sprite = shotgunReload.GetComponent<SpriteRenderer>();
            // Only an index within the loader's shotgun list changes the sprite, and the scale is
            // reset to half each time.
            if (m_gunLoader && level >= 0 && level < m_gunLoader.m_shotgunHolder.Count)
            {
                // work around, we aren't flipping the sprites
                sprite.transform.localScale = 0.5f * Vector3.one;
                sprite.sprite = m_gunLoader.m_shotgunHolder[level];
            }
        }
    }
    
    private void UpgradeMachineGun(int level)
    {
        // Unlike the shotgun sprite, the machine gun ammo is looked up only as a direct child of
        // this object.
        Transform machineGunAmmo = transform.Find("uncommon_machine_gun_ammo");
        if (!machineGunAmmo)
        {
            return;
        }
        
        SpriteRenderer sprite = machineGunAmmo.GetComponent<SpriteRenderer>();
        if (!sprite)
        {
            return;
        }
        
        if(!m_gunLoader)
        {
            return;
        }
        
        if (level >= 0 && level < m_gunLoader.m_machineGunMag.Count)
        {
            sprite.sprite = m_gunLoader.m_machineGunMag[level];
        }
    }
}

/*
 * While the ability is active, modifies a team-wide float property named by the tuning's mutator
 * and shows particle effects on every survivor. OnActivate hooks OnModify into the property and
 * spawns start and idle effects. OnDeactivate unhooks it and spawns finish effects. The "golden"
 * id also toggles explosive bullets on the manager and replaces the stat outright instead of
 * dividing it. Spawned effect holders are kept in a list so RemoveCurrentParticles can remove them
 * early.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using ManagedProperties;

public class ActiveModStatPFX : ActivePFX {
    public GameObject m_startPfxPrefab;
    public GameObject m_idlePfxPrefab;
    public GameObject m_finishPfxPrefab;
    /// <summary>
    /// Holder objects created per survivor on each spawn. Destroy leaves null entries behind, which
    /// CleanParticleEffectList drops.
    /// </summary>
    List<GameObject> m_spawnedPfxRoots = new List<GameObject>();

    #region Public Internals
    public string StatName {
        get {
            return m_data.tuning.mutator; 
        }
    }

    public float Bonus {
        // For "golden" this is the raw current value; otherwise it is 1 plus that value, floored
        // at 0, so 0.25 gives 1.25.
        get { return m_data.m_id == "golden" ? LocalPlayer.Instance.team[m_data.m_slot].active.current : Mathf.Max(0, 1f + LocalPlayer.Instance.team[m_data.m_slot].active.current);}
    }
    #endregion

    #region ActivePFX
    public override void Init(ActiveAbilityData a_data) {
        base.Init(a_data);
    }
    #endregion Overrides

    public override void OnActivate(float a_duration) {
        AbilityUtils.ConnectMutablePropertyToModifier<float>(ManagedProperties.PropertyGroups.K_TEAM, StatName, OnModify<float>);

        if (m_data.m_id == "golden")
        {
            Debug.Log(m_data.m_id + " ActiveAbilitiesManager.Instance.IsExplosiveBulletEnabled : " + true);
            ActiveAbilitiesManager.Instance.IsExplosiveBulletEnabled = true;
        }

        SpawnPfxOnSurvivors(m_startPfxPrefab);
        // The idle effect lives for the ability's duration, while start and finish effects use the
        // 1 s default lifetime.
        SpawnPfxOnSurvivors(m_idlePfxPrefab, a_duration);
    }

    public override void OnDeactivate() {
        // Must unhook the same property and handler that OnActivate connected, or the stat stays
        // modified.
        AbilityUtils.DisconnectMutablePropertyToModifier<float>(ManagedProperties.PropertyGroups.K_TEAM, StatName, OnModify<float>);

        if (m_data.m_id == "golden")
        {
            ActiveAbilitiesManager.Instance.IsExplosiveBulletEnabled = false;
        }

        SpawnPfxOnSurvivors(m_finishPfxPrefab);
    }

    void OnModify<T>(T a_orginalValue, ref T a_currentValue) {
        if (m_data.m_id == "golden")
        {
            a_currentValue = (T) Convert.ChangeType(Bonus, typeof(T));
        } else
        {
            // Divides the unmodified value by Bonus; for example, 2.0 with a Bonus of 1.25 becomes
            // 1.6.
            float val = (float) Convert.ChangeType(a_orginalValue, typeof(float)) / Bonus;
            a_currentValue = (T) Convert.ChangeType(val, typeof(T));
        }
    }

    void SpawnPfxOnSurvivors(GameObject a_pfx, float a_duration = 0f) {
        if (a_pfx == null)
            return;

        CleanParticleEffectList();

        SurvivorControl[] survivors = SurvivorGroupManager.Instance.gameObject.GetComponentsInChildren<SurvivorControl>();
        foreach (SurvivorControl survivor in survivors) {
            GameObject tempPfx = GameObject.Instantiate(a_pfx);
            tempPfx.transform.parent = survivor.gameObject.transform;
            tempPfx.transform.localPosition = Vector3.zero;

            // Holder named after the slot number and parented to the survivor. The effect is moved
            // under it, so destroying the holder also removes the effect.
            GameObject pfxRoot = new GameObject(string.Empty + m_data.m_slot);
            pfxRoot.transform.parent = survivor.transform;
            tempPfx.transform.parent = pfxRoot.transform;

            m_spawnedPfxRoots.Add(pfxRoot);

            Destroy(pfxRoot, a_duration > 0 ? a_duration : 1f);
        }
    }

    void CleanParticleEffectList() {
        // Removing at j and stepping both i and j back keeps the scan on the element that shifted
        // into index j.
        for(int i = m_spawnedPfxRoots.Count, j = 0; j < i; j++) {
            if(m_spawnedPfxRoots[j] == null) {
                m_spawnedPfxRoots.RemoveAt(j);
                --i;
                --j;
            }
        }
    }

    public void RemoveCurrentParticles() {
        // j ends every pass back at 0, so each pass destroys and removes the first entry until the
        // list is empty.
        for(int i = m_spawnedPfxRoots.Count, j = 0; j < i; --i, --j, ++j) {
            if(m_spawnedPfxRoots[j] != null) {
                Destroy(m_spawnedPfxRoots[j].gameObject);
            }
            m_spawnedPfxRoots.RemoveAt(j);
        }
    }
}

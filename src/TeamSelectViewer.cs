/*
 * Keeps one puppet instance per survivor ID and moves it between slot anchors for display. A
 * missing puppet is requested from the puppet loader only once. The latest requested placement
 * waits in m_pending until the loader calls back, and later requests reuse the cached instance.
 * Hidden puppets are parked, inactive, under an offscreen child anchor rather than destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamSelectViewer : MonoBehaviour
{
    Dictionary<string, GameObject> m_puppets = null;
    Transform m_anchor = null;
    GunLoader m_gunLoader = null;
    Dictionary<string, CrateViewerPlacement> m_pending = null;
    #region Unity
    void Awake()
    {
        Initialize();
    }
    #endregion
    void Initialize()
    {
        // The guards let Initialize run again without replacing the anchor or the puppet cache.
        if (m_anchor == null)
        {
            m_anchor = new GameObject("TeamSelectViewer.m_anchor").transform;
            // Parked puppets sit at (-1000, -1000), out of view.
            Vector3 offscreen = new Vector3(-1000, -1000, 0);
            m_anchor.localPosition = offscreen;
            m_anchor.parent = transform;
        }
        if (m_puppets == null)
        {
            // Capacity is the survivor count once the player is ready, and 25 otherwise.
            m_puppets = new Dictionary<string, GameObject>(LocalPlayer.Instance.isReady ? LocalPlayer.Instance.survivors.Count : 25);
        }
        // Not the prettiest place but prevents dependency on level
        m_gunLoader = FindObjectOfType<GunLoader>();
        m_pending = new Dictionary<string, CrateViewerPlacement>();
    }
    public void ShowPortrait(string a_survivorID, Transform a_anchor, Vector3 a_scale, string a_layer)
    {
        if (m_puppets.ContainsKey(a_survivorID))
        {
            PlacePuppet(m_puppets[a_survivorID], a_survivorID, a_anchor, a_scale, a_layer);
        }
        else
        {
            CrateViewerPlacement cvp = new CrateViewerPlacement();
            cvp.m_survivorID = a_survivorID;
            cvp.m_anchor = a_anchor;
            cvp.m_scale = a_scale;
            cvp.m_layer = a_layer;
            // A repeat request before the puppet loads replaces the pending placement.
            bool alreadyRequested = m_pending.ContainsKey(a_survivorID);
            m_pending[a_survivorID] = cvp;
            if (!alreadyRequested)
            {
                GameAppStateManager.Instance.m_puppetLoader.GetPuppet(a_survivorID, CheckPuppetReady);
            }
            return;
        }
    }

    static void CheckPuppetReady(string id, GameObject prefab)
    {
        // The loader callback is static, so it finds the scene's viewer by search and drops the
        // result if there is none.
        TeamSelectViewer viewer = FindObjectOfType<TeamSelectViewer>();
        if (viewer)
        {
            viewer.PuppetReady(id, prefab);
        }
    }

    void PuppetReady(string id, GameObject prefab)
    {
        CrateViewerPlacement cvp = m_pending[id];
        m_pending.Remove(id);
        // The instance goes into the cache so that later ShowPortrait calls reuse it through
        // PlacePuppet.
        GameObject puppetObj = Instantiate(prefab);
        m_puppets.Add(id, puppetObj);
        puppetObj.name = id;
        puppetObj.transform.parent = cvp.m_anchor;
        puppetObj.transform.localPosition = Vector3.zero;
        puppetObj.transform.localScale = cvp.m_scale;
        puppetObj.SetActive(true);
        if (LocalPlayer.Instance.survivors.ContainsKey(id))
        {
            SurvivorInfo survivor = LocalPlayer.Instance.survivors[id];
            int stars = survivor.rankStats.currentLvl;
            // Gun equipping uses the survivor's rank level as the star count.
            m_gunLoader.EquippedWeapon(survivor.gunType, puppetObj, stars, "ui_puppets", id);
        }
        Renderer[] renderers = puppetObj.GetComponentsInChildren<Renderer>();
        foreach (Renderer toSet in renderers)
        {
            toSet.sortingLayerName = "ui_puppets";
        }
        bool isUnlocked = LocalPlayer.Instance.survivors[id].unlocked;
        RevealSurvivor revealComponent = puppetObj.GetComponent<RevealSurvivor>();
        // RevealSurvivor is added if the prefab lacks it, so PlacePuppet can later fetch it
        // directly.
        if (revealComponent == null)
        {
            revealComponent = puppetObj.AddComponent<RevealSurvivor>();
        }
        revealComponent.Init();
        revealComponent.SetUnlocked(isUnlocked);
    }

    public void HidePortrait(Transform a_anchor)
    {
        // Always takes child 0, since reparenting shrinks childCount on each pass.
        while (a_anchor.childCount > 0)
        {
            Transform child = a_anchor.GetChild(0);
            child.gameObject.SetActive(false);
            child.transform.parent = m_anchor;
        }
    }

    void PlacePuppet(GameObject a_puppet, string a_survivorID, Transform a_anchor, Vector3 a_scale, string a_layer)
    {
        if (a_puppet != null)
        {
            a_puppet.transform.parent = a_anchor;
            a_puppet.transform.localPosition = Vector3.zero;
            a_puppet.transform.localScale = a_scale;
            a_puppet.SetActive(true);
            a_puppet.GetComponent<RevealSurvivor>().SetUnlocked(LocalPlayer.Instance.survivors[a_survivorID].unlocked);
            Renderer[] renderers = a_puppet.GetComponentsInChildren<Renderer>();
            foreach (Renderer toSet in renderers)
            {
                toSet.sortingLayerName = a_layer;
            }
        }
    }
}

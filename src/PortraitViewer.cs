/*
 * Places survivor puppet models under UI anchors as portraits. ShowPortrait records an anchor,
 * scale and sorting layer for each survivor. It then either reuses that survivor's puppet or asks
 * the shared puppet loader for one, copying the prefab when the callback arrives. Only the most
 * recently requested survivor's puppet is set active. Each placed puppet gets its gun, sorting
 * layer and locked or unlocked reveal state from the local player's data.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Target anchor, scale and sorting layer for one survivor's portrait, kept so a load that finishes
/// later still knows where to go.
/// </summary>
[System.Serializable]
public class CrateViewerPlacement
{
    public string m_survivorID;
    public Transform m_anchor;
    public Vector3 m_scale;
    public string m_layer;
}

public class PortraitViewer : MonoBehaviour
{
    private bool m_isInitialized = false;
    private Dictionary<string, GameObject> m_puppets;
    public Vector3 m_scale = Vector3.one;
    private string m_currentSelectedSurvivorID;

    private GunLoader m_gunLoader;

    private Dictionary<string, CrateViewerPlacement> m_placement;

    // Use this for initialization
    void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        if (m_isInitialized == true)
            return;
        
        if (m_puppets == null)
        {
            m_puppets = new Dictionary<string, GameObject>();
        }

        m_puppets.Clear();

        m_currentSelectedSurvivorID = string.Empty;

        m_gunLoader = FindObjectOfType<GunLoader>();

        m_placement = new Dictionary<string, CrateViewerPlacement>();

        m_isInitialized = true;
    }

    public void ShowPortrait(string a_survivorID, Transform a_anchor, Vector3 a_scale, string a_layer)
    {
        if (m_isInitialized == false)
            Initialize();

        // Recorded before any load, so a callback arriving later activates only the survivor
        // selected last. For example, showing A and then B before A loads leaves A inactive.
        m_currentSelectedSurvivorID = a_survivorID;

        if (m_puppets.ContainsKey(a_survivorID))
        {
            m_placement[a_survivorID].m_anchor = a_anchor;
            m_placement[a_survivorID].m_scale = a_scale;
            m_placement[a_survivorID].m_layer = a_layer;

            SetPuppetForUI(a_survivorID, m_puppets[a_survivorID]);
        }
        else
        {
            // A placement without a puppet means a load was already requested, and the new anchor,
            // scale and layer are not applied to it.
            if (m_placement.ContainsKey(a_survivorID) == true)
                return;

            CrateViewerPlacement placement = new CrateViewerPlacement();
            placement.m_survivorID = a_survivorID;
            placement.m_anchor = a_anchor;
            placement.m_scale = a_scale;
            placement.m_layer = a_layer;

            m_placement.Add(a_survivorID, placement);

            GameAppStateManager.Instance.m_puppetLoader.GetPuppet(a_survivorID, CreatePuppetForUI);
        }
    }

    /// <summary>
    /// Only deactivates the anchor's children. The puppets stay cached, and a later ShowPortrait
    /// reactivates the selected one.
    /// </summary>
    public void HidePortrait(Transform a_anchor)
    {
		foreach(Transform child in a_anchor)
		{
			child.gameObject.SetActive(false);
		}
    }

    /// <summary>
    /// Callback for the puppet loader: the loaded prefab is copied, so this viewer gets its own
    /// instance.
    /// </summary>
    void CreatePuppetForUI(string id, GameObject prefab)
    {
        GameObject puppet = Instantiate(prefab);

        SetPuppetForUI(id, puppet);
    }

    void SetPuppetForUI(string id, GameObject puppet)
    {
        // Requires a placement for id, which ShowPortrait adds before it requests any load.
        CrateViewerPlacement placement = m_placement[id];

        puppet.name = id;
        puppet.transform.parent = placement.m_anchor;
        puppet.transform.localPosition = Vector3.zero;
        puppet.transform.localScale = placement.m_scale;
        puppet.SetActive(m_currentSelectedSurvivorID == id? true : false);

        if (LocalPlayer.Instance.survivors.ContainsKey(id))
        {
            SurvivorInfo survivor = LocalPlayer.Instance.survivors[id];
            int rankLevel = survivor.rankStats.currentLvl;
            m_gunLoader.EquippedWeapon(survivor.gunType, puppet, rankLevel, placement.m_layer,id);
        }

        // Every child renderer is moved to the placement's sorting layer, so the whole model draws
        // in the UI's order.
        Renderer[] renderers = puppet.GetComponentsInChildren<Renderer>();
        
        for(int i = 0; i < renderers.Length; ++i) 
        {
            renderers[i].sortingLayerName = placement.m_layer;
        }
        
        //mask controller
        bool isUnlocked = LocalPlayer.Instance.survivors[id].unlocked;
		RevealSurvivor revealController = puppet.GetComponent<RevealSurvivor>();

		if(revealController == null)
			revealController = puppet.AddComponent<RevealSurvivor>();

		revealController.Init();
        revealController.SetUnlocked(isUnlocked);
        
        // Only the first puppet for an id is stored; later calls reuse it.
        if (m_puppets.ContainsKey(id) == false)
        {
            m_puppets.Add(id, puppet);
        }
    }
}

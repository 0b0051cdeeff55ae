/*
 * Keeps one persistent instance that maps string ids to sprites from several sources: a Resources
 * atlas plus inspector-listed items, survivor sprites handed over by an asset bundle callback, and
 * inspector lists of active and passive ability icons. Awake, or the first lookup, runs Init once
 * to fill the item and survivor maps. GetSpriteForItem tries the item map, then 'manual_' ids
 * against survivor icons, then the inventory tuning's icon name. Survivor lookups return null
 * until the bundle callback has filled its map.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemIconFinder : MonoBehaviour {

    static ItemIconFinder _instance;
    public List<SpriteItemIcon> m_items;
    public List<SpriteItemIcon> m_activeAbilities;
    public List<SpriteItemIcon> m_passiveAbilities;
    public Dictionary<string, Sprite>  m_icons;
    Dictionary<string, Sprite>  m_survivorIcons = new Dictionary<string, Sprite>();
    bool m_isInitialize;

    public static ItemIconFinder Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<ItemIconFinder>();
            }
            
            return _instance;
        }
    }

    void Awake() {
        // The first instance to wake claims the singleton and survives scene loads; later copies
        // destroy their whole GameObject.
        if (_instance == null || _instance == this) {
            _instance = this;

            // m_icons may already be filled if a lookup through Instance ran before this Awake.
            if(m_icons == null || m_icons.Count == 0) {
                Init();
            }

            DontDestroyOnLoad(this);
        } else if (this != _instance) {
            Destroy(gameObject);
        }
    }

    void Init() {
        if (m_isInitialize)
            return;

        m_icons = new Dictionary<string, Sprite>();

        if (m_activeAbilities == null)
            m_activeAbilities = new List<SpriteItemIcon>();

        // Survivor icons go to a separate map, so an empty or failed bundle leaves m_icons
        // untouched.
        LoadSurvivorIcons();

        LoadItemIcons();

        m_isInitialize = true;
    }

    public Sprite GetSpriteForItem(string a_id) {

        if (m_icons == null || m_icons.Count == 0) {
            Init();
        }

        if (m_icons.ContainsKey(a_id) == true)
            return m_icons[a_id];

        // Example: 'manual_abc' is looked up as 'abc' in the survivor map; Replace removes every
        // 'manual_' occurrence, not just the prefix.
        if (a_id.StartsWith("manual_") == true) {
            string newID = a_id.Replace("manual_", string.Empty);
            return GetSpriteBySurvivorID(newID);
        }

        // Last resort: the tuning entry's icon field names a sprite in m_icons; an id found
        // nowhere yields null.
        if (TuningManager.Instance.inventoryTuning.ContainsKey(a_id)) {
            return GetSpriteByName(TuningManager.Instance.inventoryTuning[a_id].icon);
        }

        return null;
    }

    public Sprite GetSpriteByName(string a_name) {

        if (m_icons == null || m_icons.Count == 0) {
            Init();
        }

        if (m_icons.ContainsKey(a_name))
            return m_icons[a_name];

        return null;
    }

    public Sprite GetSpriteBySurvivorID(string a_survivorID) {
        if(m_survivorIcons.ContainsKey(a_survivorID)) {
            return m_survivorIcons[a_survivorID];
        }

        return null;
    }

    public Sprite GetPassiveAbilityIconById(string a_id) {
        foreach (SpriteItemIcon item in m_passiveAbilities) {
            if(a_id == item.m_type) {
                return item.m_icon;
            }
        }

        return null;
    }

    public Sprite GetActiveAbilityIconById(string a_id) {
        foreach (SpriteItemIcon item in m_activeAbilities) {
            if(a_id == item.m_type) {
                return item.m_icon;
            }
        }

        return null;
    }

    void LoadSurvivorIcons() {
        string bundleName = "survivor_icons";
        // The callback clears and refills the survivor map each time it is invoked.
        AssetManager.Instance.RequestAssetBundle(bundleName, delegate (AssetBundle assetBundle) {
            if (assetBundle != null) {
                m_survivorIcons.Clear();

                Object[] assets = assetBundle.LoadAllAssets();

                foreach (Object obj in assets) {
                    if (obj.GetType() == typeof(Sprite)) {
                        // A sprite named 'survivor_x' is stored under 'x'; the first sprite with a
                        // given id wins and later ones are only logged.
                        if (obj.name.StartsWith("survivor_") == true) {
                            string survivorID = obj.name.Replace("survivor_", string.Empty);

                            if (m_survivorIcons.ContainsKey(survivorID) == false) {
                                m_survivorIcons.Add(survivorID, (Sprite)obj);
                            }
                            else {
                                Debug.Log("icon already exists for: " + survivorID);
                            }
                        }
                    }
                }

                Debug.Log("added " + m_survivorIcons.Count +" survivor icon");
            }
            else {
                Debug.Log("AssetBundle: " + bundleName + " is null");
            }
        }, 3);
    }



    void LoadItemIcons() {
        Sprite[] icons = Resources.LoadAll<Sprite>("ui_atlas_part2");
        // Dictionary.Add throws on a repeated key, so atlas sprite names and item m_type values
        // must all be distinct.
        foreach (Sprite spr in icons)
            m_icons.Add(spr.name, spr);

        foreach (SpriteItemIcon item in m_items) {
           m_icons.Add(item.m_type, item.m_icon);
        }
        Debug.Log("added " + m_icons.Count + " ui icon");
    }
}

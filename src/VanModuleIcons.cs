using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Maps type ids from the editor lists to sprites.
/// </summary>
public class VanModuleIcons : MonoBehaviour
{
    // icon lists set up in the unity editor
    public List<SpriteItemIcon> m_rarity;
    public List<SpriteItemIcon> m_icons;

    // mapping to the sprite 
    public Dictionary<string, Sprite> m_sprites;

    void OnDestroy()
    {
        // Check if there is a need to "MEM: unload it."
        if (m_sprites == null)
        {
            return;
        }

        foreach (KeyValuePair<string, Sprite> kvp in m_sprites)
        {
            // If this returns true, then we need to unload it.
            if (kvp.Value && kvp.Value.texture)
            {
                Resources.UnloadAsset(kvp.Value.texture);
                break;
            }
        }
    }

    /// <summary>
    /// Must run before GetSprite, which reads m_sprites. Add throws if an m_type repeats within or
    /// across both lists.
    /// </summary>
    public void Initialize()
    {
        // create the mapping
        m_sprites = new Dictionary<string, Sprite>(m_icons.Count);
        foreach (var icon in m_icons)
        {
            m_sprites.Add(icon.m_type, icon.m_icon);
        }
        foreach (var rarity in m_rarity)
        {
            m_sprites.Add(rarity.m_type, rarity.m_icon);
        }
    }

    /// <summary>
    /// An unknown id returns null rather than throwing.
    /// </summary>
    public Sprite GetSprite(string id)
    {
        if (m_sprites.ContainsKey(id))
        {
            return m_sprites[id];
        }
        else
        {
            return null;
        }
    }
}

/*
 * Maps crate type ids to sets of sprites, and holds the "new" badge and the sprites for card
 * counts.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CrateIcons
{
    public string m_type;
    public Sprite m_top;
    public Sprite m_back;
    public Sprite m_left;
    public Sprite m_right;
}

public class CrateAssets : MonoBehaviour 
{
    public const string k_default = "metal";

    [SerializeField]
    public List<CrateIcons> m_icons;

    [SerializeField]
    public Sprite m_newIcon;

    [SerializeField]
    public List<Sprite> m_countIcons;

    /// <summary>
    /// Looks for an exact type match first and falls back to the "metal" entry. It returns null if
    /// neither is in the list.
    /// </summary>
    public CrateIcons GetCrateArtById(string a_id)
    {
        foreach (var c in m_icons)
        {
            if (a_id == c.m_type)
            {
                return c;
            }
        }

        foreach(var c in m_icons)
        {
            if(c.m_type == k_default)
            {
                return c;
            }
        }

        return null;
    }

    public Sprite GetNewIcon()
    {
        return m_newIcon;
    }

    /// <summary>
    /// Counts start at 1, so a count of 3 reads element 2. Zero, negative values and counts above
    /// the list size give null.
    /// </summary>
    public Sprite GetCount(int count)
    {
        if(count <= 0 || count > m_countIcons.Count)
        {
            return null;
        }

        int index = count - 1;
        return m_countIcons[index];
    }
}

/*
 * Serializable per-gun settings pairing a gun type with its prefab, its clip sprite and the bone
 * names it attaches to.
 */
using UnityEngine;

[System.Serializable]
public class GunEquipData
{
    public string           m_name;
    public GunType          m_gunType;
	public GameObject		m_prefab;
	public Sprite			m_clip;
    public string           m_bone;
	public string			m_handBone;
    public bool             m_changeEditor;
}

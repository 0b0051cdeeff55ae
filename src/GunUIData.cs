/*
 * Serializable UI placement for a gun type, with scale defaulting to one.
 */
using UnityEngine;


[System.Serializable]
public class GunUIData
{   
    public GunType m_gunType;
    public Vector3 m_offset;
    public Vector3 m_scale = Vector3.one;

}

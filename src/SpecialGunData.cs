/*
 * Serializable gun UI placement for one survivor, keyed by survivor id.
 */
using UnityEngine;

[System.Serializable]
public class SpecialGunData
{
    public string   m_survivorId;
    public GunUIData m_data;
}

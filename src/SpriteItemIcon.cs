/*
 * Pairs a type string with a Sprite; the Serializable attribute lets Unity save it in fields and
 * lists.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

#region LEADERBOARDS
[Serializable]
public class SpriteItemIcon
{
    public string m_type;
    public Sprite m_icon;
}
#endregion

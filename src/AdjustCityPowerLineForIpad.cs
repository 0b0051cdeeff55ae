using UnityEngine;

/// <summary>
/// Raises the city power line on iPad, whose taller screen shows more of the ground, by the same
/// shift as the foreground parallax (ParallaxForIPad). Initialize may run many times; the shift is
/// taken from the position first seen, so it is applied once.
/// </summary>
public class AdjustCityPowerLineForIpad : MonoBehaviour
{
    public float m_iPadOffsetY = 0.91f;

    private bool m_initialized;
    private Vector3 m_basePosition;

    public void Initialize()
    {
        if (!m_initialized)
        {
            m_basePosition = transform.localPosition;
            m_initialized = true;
        }

        Vector3 position = m_basePosition;
        if (TransistionEditor.Instance.IsIPad)
        {
            position.y += m_iPadOffsetY;
        }
        transform.localPosition = position;
    }
}

/*
 * Fades a group of Text labels during a reveal. The alpha follows a curve during the reveal and is
 * then set fully shown or hidden by a flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CrateOpenText : MonoBehaviour
{
    public AnimationCurve m_alpha;
    public List<Text> m_text;

    public bool m_shouldShowUnlock;

    private void Start()
    {
        // All the labels start fully transparent, and the unlock flag starts off. The flag is also
        // cleared on every disable.
        m_shouldShowUnlock = false;

        foreach (var text in m_text)
        {
            Color c = text.color;
            c.a = 0.0f;
            text.color = c;
        }
    }

    private void OnDisable()
    {
        m_shouldShowUnlock = false;
    }

    private void Update()
    {

    }

    public void OnRevealStart(float a_duration)
    {

    }

    public void OnRevealUpdate(float a_normalizedTime)
    {
        // Curve values outside 0–1 are clamped, so an overshooting curve never gives an invalid
        // alpha.
        float alpha = m_alpha.Evaluate(a_normalizedTime);
        alpha = Mathf.Clamp01(alpha);

        foreach (var text in m_text)
        {
            Color c = text.color;
            c.a = alpha;
            text.color = c;
        }
    }

    public void OnRevealEnd()
    {
        // Unless m_shouldShowUnlock has been set, the labels end hidden whatever the curve
        // reached.
        float alpha = m_shouldShowUnlock ? 1 : 0;

        foreach (var text in m_text)
        {
            Color c = text.color;
            c.a = alpha;
            text.color = c;
        }
    }
}

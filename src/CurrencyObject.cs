/*
 * Flies a currency icon from source to target along a random curve, then deactivates it and tells
 * its DiamondGiver it arrived.
 */
using UnityEngine;

public class CurrencyObject : MonoBehaviour
{
    float m_counter;
    float m_duration;
    Vector2 m_p1;
    Vector2 m_p2;
    Vector2 m_target;
    DiamondGiver m_giver;
    public void Init(DiamondGiver giver, Vector2 source, Vector2 target, float duration)
    {
        m_giver = giver;
        m_counter = 0;
        m_duration = duration;
        m_p1 = source;
        m_target = target;
        Vector2 v = m_target - m_p1;
        float distance = v.magnitude;

        v.Normalize();
        Vector2 firstMidpoint = m_p1 + (v * distance / 2);
        Vector2 Vnorm = new Vector2(-v.y, v.x);
        // The control point is offset sideways from the midpoint by up to half the distance, as
        // for coins.
        m_p2 = firstMidpoint + (Vnorm * (UnityEngine.Random.Range(-1f, 1f) * (distance / 2)));

        transform.localScale = TransistionEditor.Instance.TopLeftScale * 0.8f;
        transform.position = new Vector3(m_p1.x, m_p1.y, -5.0f);
    }

    void FixedUpdate()
    {
        // Progress scales with the giver's m_speedFactor, so the giver sets the pace; inside
        // FixedUpdate, Time.deltaTime equals the fixed step.
        m_counter += m_giver.m_speedFactor * Time.deltaTime;

        float T = Mathf.Clamp01(m_counter / m_duration);
        Vector2 v = VectorExtensions.CalculateBezierPoint(T, m_p1, m_p2, m_target, m_target);

        transform.position = new Vector3(v.x, v.y, -5.0f);

        if (T >= 1)
        {
            gameObject.SetActive(false);
            m_giver.OnArrive();
        }
    }
}

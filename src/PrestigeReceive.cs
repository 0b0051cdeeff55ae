/*
 * Moves one pooled prestige token from a start point to a target over 0.75 s of fixed time, fading
 * it in on the way. On arrival it credits the PrestigeManager and deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrestigeReceive : MonoBehaviour
{
    private Image m_image;
    private Vector2 m_p1;
    private Vector2 m_p2;
    private Vector2 m_target;
    
    private float m_counter;
    private float m_duration;

    private PrestigeManager m_prestigeManager;

    private void OnDisable()
    {
        // A disabled token is moved to (-2000, -2000), so a reused token does not appear at its
        // old landing spot before Initialize runs.
        transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-2000, -2000);
    }

    public void Initialize(PrestigeManager prestigeManager, Vector2 source, Vector2 target)
    {
        m_prestigeManager = prestigeManager;

        // The Image is looked up once and reused each time the token is taken from the pool again.
        if (m_image == null)
        {
            m_image = GetComponent<Image>();
        }

        m_image.color = Color.white;
        m_p1 = source;
        m_target = target;
        m_duration = 0.75f;
        m_counter = 0;

        transform.localScale = Vector3.one;
    }

    private void FixedUpdate()
    {
        // Timing uses FixedUpdate and fixedDeltaTime, so the flight time does not depend on frame
        // rate.
        m_counter += Time.fixedDeltaTime;

        // Reaching the duration credits exactly one share and stops the token by deactivating it.
        if(m_counter >= m_duration)
        {
            m_prestigeManager.ReceivePrestige();
            gameObject.SetActive(false);
        }
        else
        {
            float percentage = Mathf.Clamp01(m_counter / m_duration);
            m_image.color = new Color(1.0f, 1.0f, 1.0f, percentage);
            transform.GetComponent<RectTransform>().anchoredPosition = VectorExtensions.CalculateBezierPoint(percentage, m_p1, m_p1, m_target, m_target);
        }
    }
}

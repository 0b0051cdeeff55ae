/*
 * Shows one pooled "X n" label that floats up and fades out over half a second, then deactivates
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrestigeTokenReceiveText : MonoBehaviour
{
    private Text m_text;
    private RectTransform m_rect;
    private float m_counter;
    private float m_duration = 0.5f;

    private void OnEnable()
    {
        // Reactivation resets colour, position and timer. On first activation Unity runs Awake
        // before OnEnable, so the cached references exist by then.
        m_text.color = Color.white;
        m_rect.anchoredPosition = Vector2.zero;
        m_counter = 0.0f;
    }

    private void Awake()
    {
        m_text = GetComponent<Text>();
        m_rect = GetComponent<RectTransform>();
        transform.localScale = Vector3.one;
    }

    private void Update()
    {
        // Alpha is taken from the timer before it advances, so it runs one frame behind.
        var p = Mathf.Clamp01(m_counter / m_duration);
        m_counter += Time.deltaTime;
        m_text.color = new Color(1, 1, 1, 1 - p);
        var pos = m_rect.anchoredPosition;
        // The label rises at PrestigeManager.s_textSpeed units per second. At 100 it climbs about
        // 50 units before it disappears.
        pos.y += Time.deltaTime * PrestigeManager.s_textSpeed;
        m_rect.anchoredPosition = pos;

        if (m_counter >= m_duration)
        {
            gameObject.SetActive(false);
        }
    }

    public void SetText(string text)
    {
        m_text.text = text;
    }
}

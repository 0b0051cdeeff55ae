/*
 * Flies one reward gem from a source point to a target over one second of fixed-time steps. When
 * it lands, it writes the new total to the inventory text and its running count to the label, then
 * stays pinned at the target. Disabling the gem parks it off-screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentResultGem : MonoBehaviour
{
    private Image m_image;

    private Vector2 m_p1;

    private Vector2 m_p2;

    private Vector2 m_target;

    private float m_counter;

    private float m_duration;
    private bool m_arrived;

    private Text m_inventory;
    private Text m_label;

    private long m_previous;
    private long m_current;

    void OnDisable()
    {
        // Moving the gem off-screen on disable keeps a reused gem from briefly showing at its old
        // spot.
        transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-2000.0f, -2000.0f);
    }

    /// <summary>
    /// Resets all flight state so a pooled gem can be relaunched; the Image is looked up once and
    /// cached.
    /// </summary>
    public void Initialize(Vector2 source, Vector2 target, Text inventory, Text label, long previous, long current)
    {
        if(m_image == null)
        {
            m_image = GetComponent<Image>();
        }
        
        m_image.color = Color.white;

        m_p1 = source;
        m_target = target;
        m_duration = 1.0f;
        m_counter = 0.0f;
        m_arrived = false;
        m_inventory = inventory;
        m_label = label;
        m_previous = previous;
        m_current = current;

        transform.localScale = TransistionEditor.Instance.TopLeftScale * 0.8f;
        transform.GetComponent<RectTransform>().position = m_p1;
    }

    /// <summary>
    /// On arrival the counter and label are written once, so a gem that arrived earlier does not
    /// rewrite its smaller total over a later one.
    /// </summary>
    private void FixedUpdate()
    {
        m_counter += Time.fixedDeltaTime;

        if (m_counter >= m_duration)
        {
            if (!m_arrived)
            {
                m_arrived = true;
                // previous + current is the full total so far: previous 38 and current 4 show
                // Convert(42) and "GEMS x4".
                m_inventory.text = TuningManager.Instance.currencyTuning.Convert(m_previous+m_current);
                m_label.text = "GEMS" + " x" + m_current;
            }
            transform.GetComponent<RectTransform>().position = m_target;
        }
        else
        {
            // t runs from 0 to 1 over m_duration; the start and the end are each passed twice as
            // the curve's control points.
            float t = Mathf.Clamp01(m_counter / m_duration);
            transform.GetComponent<RectTransform>().position = VectorExtensions.CalculateBezierPoint(t, m_p1, m_p1, m_target, m_target);
        }
    }
}

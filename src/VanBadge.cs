/*
 * Keeps the "Badge" child hidden. It looks the child up on enable, hides it at once, and hides it
 * again on each local player update while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class VanBadge : MonoBehaviour
{
    private Transform   m_badge;
    private Text        m_cost;

    void OnEnable()
    {
        if (m_badge == null)
            m_badge = transform.Find("Badge");

        if (m_cost == null)
        {
            Transform cost = transform.Find("Panel/Text (1)");
            if (cost != null)
            {
                m_cost = cost.GetComponent<Text>();
            }
        }

        UpdateUI();
        // Removed in OnDisable, so the handler runs only while the component is enabled.
        LocalPlayer.Instance.OnLocalPlayerUpdated += this.UpdateUI;
    }

    void OnDisable()
    {
        LocalPlayer.Instance.OnLocalPlayerUpdated -= this.UpdateUI;
    }

    public void UpdateUI()
    {
        if (m_badge != null)
        {
            m_badge.gameObject.SetActive(false);
        }
    }
}

/*
 * After Init, drives an Image's fill from the group leader's reload timer. It disables itself when
 * the timer finishes or when the leader stops reloading, and the second case also empties the
 * fill.
 */
using UnityEngine;

public class FillReloadCircle : MonoBehaviour
{

    UtilTimer m_timer;
    float m_initialFill;
    bool m_proportionalToRemainingAmmo;


    SurvivorControl m_leaderControl;

    public void Init(bool a_proportionalToRemainingAmmo)
    {
        m_initialFill = GetComponent<UnityEngine.UI.Image>().fillAmount;
        m_proportionalToRemainingAmmo = a_proportionalToRemainingAmmo;
        m_leaderControl = SurvivorGroupManager.Instance.Leader.GetComponent<SurvivorControl>();
        m_timer = m_leaderControl.m_data.ReloadTimer;
        this.enabled = true;
    }

    void Update()
    {
        if (m_proportionalToRemainingAmmo)
        {
            // Scales down from the fill held at Init: an initial 0.6 with GetPercentageDown 0.5
            // gives 0.3. The other mode uses 1 minus the percentage, so 0.25 gives 0.75.
            GetComponent<UnityEngine.UI.Image>().fillAmount = (m_initialFill - (m_timer.GetPercentageDown()) * m_initialFill);
        }
        else
        {
            GetComponent<UnityEngine.UI.Image>().fillAmount = 1.0f - m_timer.GetPercentageDown();
        }
        if (m_timer.IsTimerFinished())
        {
            this.enabled = false;
        }
        else if (!m_leaderControl.m_data.IsReloading)
        {
            GetComponent<UnityEngine.UI.Image>().fillAmount = 0.0f;
            this.enabled = false;
        }

    }
}

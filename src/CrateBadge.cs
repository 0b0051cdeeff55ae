/*
 * Keeps a free-crate badge and a sibling "crate_text" label in sync with the free crate status,
 * refreshing once per second while enabled. Both are shown only after the prestige tutorial step
 * and while this object's Button is interactable. The badge also needs the crate to be available
 * now. The label text comes from the status: available now, a countdown to the next crate, or a
 * come-back-tomorrow message.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CrateBadge : MonoBehaviour
{
    private const string k_available = "AVAILABLE NOW";
    private const string k_max = "MORE FREE CRATES TOMORROW!";
    private const string k_next = "FREE CRATE:\n";

    private Transform m_badge;
    private Text m_notificationText;
    private string m_notificationMessage;
    private Coroutine m_checkRoutine;

    private void OnEnable()
    {
        if(m_badge == null)
        {
            m_badge = this.transform.Find("Badge");
        }

        if(m_notificationText == null)
        {
            // The label is looked up on the parent, not on this object, and restyled once when
            // first found.
            var titleObj = this.transform.parent.Find("crate_text");
            if(titleObj)
            {
                m_notificationText = titleObj.GetComponent<Text>();
                m_notificationText.alignment = TextAnchor.MiddleLeft;
                m_notificationText.lineSpacing = 0.7f;
            }
        }
            
        UpdateUI();
        // The handle is kept so OnDisable can stop this loop, and a fresh one starts on each
        // enable.
        m_checkRoutine = StartCoroutine(CheckCrate());
    }

    private void OnDisable()
    {
        if (m_checkRoutine != null)
        {
            StopCoroutine(m_checkRoutine);
            m_checkRoutine = null;
        }
    }

    private void UpdateUI()
    {
        // Refreshes the shared free-crate status before reading it, so the badge and text reflect
        // the current time.
        GameAppStateManager.Instance.m_freeCrate.UpdateStatus();

        bool prestigeDone = TutorialManager.Instance && TutorialManager.Instance.PrestigeDone;
        bool visible = prestigeDone && gameObject.activeSelf && GetComponent<Button>().interactable;
        if(m_badge != null)
        {
            m_badge.gameObject.SetActive(visible && GameAppStateManager.Instance.m_freeCrate.m_status == FreeCrateStatus.Available);
        }

        if (m_notificationText != null)
        {
            m_notificationText.text = GetMessage();
            m_notificationText.gameObject.SetActive(visible);
        }
    }

    private string GetMessage()
    {
        switch (GameAppStateManager.Instance.m_freeCrate.m_status)
        {
            case FreeCrateStatus.Available:
                return k_available;
            // Both Max_Reach and Available_At show the time of the next crate. Any other status
            // falls through to the tomorrow message.
            case FreeCrateStatus.Max_Reach:
            case FreeCrateStatus.Available_At:
                return k_next + GameAppStateManager.Instance.m_freeCrate.GetNextCrateTime(string.Empty, string.Empty);
            default:
                return k_max;
        }
    }

    private IEnumerator CheckCrate()
    {
        while(true)
        {
            UpdateUI();
            yield return new WaitForSeconds(1f);
        }
    }
}

/*
 * Polls every half second for a new announcement and shows or hides the child "Badge" to match.
 * Polling restarts each time the object is enabled.
 */
using System.Collections;

using UnityEngine;

public class AnnouncementBadge : MonoBehaviour {

    GameObject m_badge;

    /// <summary>
    /// Also called by Unity in the editor; here it looks up the child only when the field is still
    /// unset.
    /// </summary>
    void Reset() {
        if (m_badge == null) {
            m_badge = transform.Find("Badge").gameObject;
        }
    }

    void OnEnable() {
        StopCoroutine(UpdateBadge());
        // Unity stops coroutines when the object is disabled, so polling has to be started again
        // here.
        StartCoroutine(UpdateBadge());
    }

    IEnumerator UpdateBadge() {
        while (true) {
            if (m_badge == null) {
                Reset();
            }
            m_badge.SetActive(GameAppStateManager.Instance.AnnoucementManager.IsThereANewAnnouncement());

            yield return new WaitForSeconds(0.5f);
        }
    }

}

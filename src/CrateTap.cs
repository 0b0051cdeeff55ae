/*
 * Handles the single tap that opens the crate. It either waits for a manual tap on the collider or
 * taps automatically, depending on the play mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrateTap : MonoBehaviour
{
    private LootManager m_lootManager;
    private BoxCollider2D m_collider;

    private void Awake()
    {
        m_lootManager = FindObjectOfType<LootManager>();
        m_collider = GetComponent<BoxCollider2D>();
    }

    private void OnEnable()
    {
        // Auto-play-plus taps after one second, and tournament rewards tap with no set delay. In
        // both cases the collider stays as it was.
        if ((null != AIManager.Instance) &&
            AIManager.Instance.AutoPlayPlusActive)
        {
            StartCoroutine(AutoTap(1.0f));
        }
        else if(m_lootManager.m_isTournamentReward)
        {
            StartCoroutine(AutoTap(0.0f));
        }
        else
        {
            m_collider.enabled = true;
        }
    }

    public void OnTap()
    {
        m_lootManager.OnTap();
        // The collider is turned off after forwarding, so the crate takes one tap per enable.
        m_collider.enabled = false;
    }

    private IEnumerator AutoTap(float a_transistionTime)
    {
        yield return new WaitForSeconds(a_transistionTime);
        OnTap();
    }
}

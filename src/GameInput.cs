/*
 * Tracks the time of the last touch, and once a second checks whether the player has been idle for
 * more than 600 seconds of real time while online. When that happens it turns its own check off
 * and calls GameAppStateManager.IdleTimeout. It also toggles a UIBlocker object to block input.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Playground;
using MsgPack;
using UnityEngine;

public class GameInput : MonoBehaviour
{
	float m_lastInputTime = 0f;

	private float m_baseTimeout = 600f;
    private bool m_idleCheckEnabled = true;
	
	private GameObject blocker;

	void Awake()
	{
		StartIdleWatch();
		UpdateIdleTime();
		blocker = UnityEngine.Object.FindObjectOfType<UIBlocker>().gameObject;				
	}

	void Update()
	{
		if (Input.touchCount > 0)
		{
			UpdateIdleTime();
		}
	}

	public void UpdateIdleTime()
	{
		m_lastInputTime = Time.realtimeSinceStartup;
	}

	public bool m_inputEnabled = true;
	public void SetInputEnabled(bool a_enabled)
	{
		m_inputEnabled = a_enabled;
		blocker.SetActive(!a_enabled);
	}

    public void StartIdleWatch()
    {
        m_idleCheckEnabled = true;
        StartCoroutine(IdleTimeoutCheck());
    }

    IEnumerator IdleTimeoutCheck()
    {
        while (true)
        {
            if (m_idleCheckEnabled && Playground.App.Manager.IsOnline)
            {
                //if this is the last stage, dont disable
                bool validRunState = StageManager.Instance && StageManager.Instance.m_data.IsStagePlaying;
                bool showingAd = AdsManager.adInProgress;

                // Stage play and ads count as activity, so the timer cannot expire during them.
                // Example: 601 s after the last touch with no stage or ad, IdleTimeout fires once
                // and the check stays off until StartIdleWatch runs again.
                if (validRunState || showingAd)
                {
                    UpdateIdleTime();
                }
                else if (Time.realtimeSinceStartup - m_lastInputTime > m_baseTimeout)
                {
                    m_idleCheckEnabled = false;
                    UpdateIdleTime();
                    GameAppStateManager.Instance.IdleTimeout();
                }
            }

            // WaitForSeconds follows Time.timeScale, while the idle time itself is measured in
            // real time.
            yield return new WaitForSeconds(1f);
        }
    }
}

/*
 * Plays an ordered list of VignetteData segments that set the van's speed and zombie spawn rate.
 * Playback advances only when the owner calls GetSpeed. While Running, it either updates the
 * current vignette or, when there is none or it has finished, moves to the next one, sending the
 * old vignette's end event and the new one's start event to the owner by SendMessage. After the
 * last vignette the state becomes Stopped and GetSpeed returns 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class VanVignette : MonoBehaviour
{
    public PlaybackState m_currentState;
    
    public VignetteData m_currentVignette;
    public List<VignetteData> m_vignette;
    /// <summary>
    /// -1 means no vignette has started; NextVignette increments before use, so its first call
    /// selects index 0.
    /// </summary>
    public int m_currentVignetteIndex = -1;
    private float m_speed;
    private float m_zombieSpawnRate;

    public VanTransitionScript m_owner;

    void Start()
    {
    }
	
	void Update ()
    {
    }

    public void Initialize()
    {
        // Acts only from Idle. A non-empty list starts Running with no current vignette, so the
        // first Run picks index 0; an empty or missing list goes straight to Stopped.
        if(m_currentState == PlaybackState.Idle)
        {
            if (m_vignette != null && m_vignette.Count > 0)
            {
                m_currentVignetteIndex = -1;
                m_currentState = PlaybackState.Running;
            }
            else
            {
                m_currentState = PlaybackState.Stopped;
            }
        }
    }

    public bool IsRunning()
    {
        return m_currentState == PlaybackState.Running;
    }

    public bool IsFinished()
    {
        return m_currentState == PlaybackState.Stopped;
    }

    public void NextVignette()
    {
        ++m_currentVignetteIndex;

        // Runs after the increment but before m_currentVignette is replaced, so the end event
        // belongs to the vignette that is finishing; on the first call there is none, so nothing
        // is sent.
        VignetteEnded();

        if (m_currentVignetteIndex >= 0 && m_currentVignetteIndex < m_vignette.Count)
        {
            m_currentVignette = m_vignette[m_currentVignetteIndex];
            m_currentVignette.Initialize();

            VignetteStarted();
            m_currentState = PlaybackState.Running;
        }
        else
        {
            // Past the last index the state becomes Stopped, while m_currentVignette still holds
            // the last vignette.
            m_currentState = PlaybackState.Stopped;
        }
    }

    void VignetteEnded()
    {
        if (m_owner != null && m_currentVignette != null && m_currentVignette.m_endEvent != null && m_currentVignette.m_endEvent.Length > 0)
        {
            // DontRequireReceiver lets an event name with no matching method on the owner pass
            // without error.
            m_owner.SendMessage(m_currentVignette.m_endEvent, SendMessageOptions.DontRequireReceiver);
        }
    }

    void VignetteStarted()
    {
        if (m_owner != null && m_currentVignette != null && m_currentVignette.m_startEvent != null && m_currentVignette.m_startEvent.Length > 0)
        {
            // Start events pass the vignette's m_currentDuration as their single argument.
            m_owner.SendMessage(m_currentVignette.m_startEvent, m_currentVignette.m_currentDuration, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    public float GetSpeed()
    {
        switch (m_currentState)
        {
            case PlaybackState.Idle:
                {
                    break;
                }
            case PlaybackState.Paused:
                {
                    break;
                }
            case PlaybackState.Running:
                {
                    Run();
                    break;
                }
            case PlaybackState.Stopped:
                {
                    break;
                }
        }

        // Run may have switched the state to Stopped, so the check comes after it; in that case 0
        // is returned even though m_speed keeps its last value.
        return m_currentState == PlaybackState.Running ? m_speed : 0.0f;
    }

    /// <summary>
    /// Returns the last value read from a running vignette; it is not reset when playback stops.
    /// </summary>
    public float GetSpawnRate()
    {
        return m_zombieSpawnRate;
    }

    void Run()
    {
        if ( m_currentVignette == null)
        {
            NextVignette();
        }
        else if ( m_currentVignette.IsFinished() == false )
        {
            m_speed = m_currentVignette.OnUpdate();
            m_zombieSpawnRate = m_currentVignette.GetSpawnValue();
        }
        else
        {
            NextVignette();
        }
    }
}

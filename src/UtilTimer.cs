/*
 * Elapsed-time timer advanced by hand through UpdateTimer; it counts as finished once elapsed time
 * reaches the length set by Init.
 */
using UnityEngine;

public class UtilTimer {
    float m_currentTime;
    float m_endTime;

    public void UpdateTimer(float a_deltaTime) {
        m_currentTime += a_deltaTime;
    }

    public void Init(float a_length) {
        m_currentTime = 0f;
        m_endTime = a_length;
    }

    public bool IsTimerFinished() {
        if(m_currentTime >= m_endTime) {
            return true;
        } else {
            return false;
        }
    }

    public float GetPercentageDown() {
        // Elapsed fraction, not clamped: 1.5 of 3 gives 0.5, and the value passes 1 after the end.
        return (m_currentTime / m_endTime);
    }
    public void Reset() {
        // Keeps the length; only the elapsed time restarts.
        m_currentTime = 0f;
    }
}

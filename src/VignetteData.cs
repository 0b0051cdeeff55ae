/*
 * Drives one timed segment. Initialize picks a random duration. Each OnUpdate samples the van
 * speed curve at the normalized elapsed time, then advances that time. GetSpawnValue samples the
 * spawn curve at the same point. IsRunning and IsFinished compare elapsed time with the duration.
 */
using UnityEngine;

public class VignetteData : MonoBehaviour {

    public AnimationCurve m_vanSpeedCurve;
    public AnimationCurve m_zombieSpawnCurve;

	public float m_minDuration = 2f;
	public float m_maxDuration = 4f;
    public float m_currentDuration;
    private float m_currentTime;
    private float m_t;

    public string m_startEvent;
    public string m_endEvent;

    public bool m_shouldAutoTransition = true;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

    public void Initialize()
    {
        m_currentTime = 0f;
        m_currentDuration = Random.Range( m_minDuration, m_maxDuration );
    }

    public float OnUpdate()
    {
        // Samples before advancing time, so the first call reads t = 0; one second into a 4 s
        // duration gives t = 0.25.
        m_t = Mathf.Clamp01( m_currentTime / m_currentDuration );
        float l_speed = m_vanSpeedCurve.Evaluate( m_t );

        m_currentTime += Time.deltaTime;

        return l_speed;
    }

    public float GetSpawnValue()
    {
        m_t = Mathf.Clamp01( m_currentTime / m_currentDuration );
        return m_zombieSpawnCurve.Evaluate( m_t );
    }

    public bool IsRunning()
    {
        return ( m_currentTime < m_currentDuration );
    }

    public bool IsFinished()
    {
        // Unlike IsRunning, this also requires m_shouldAutoTransition, so a segment can run out of
        // time without counting as finished.
        return ( m_currentTime >= m_currentDuration ) && m_shouldAutoTransition;
    }
}

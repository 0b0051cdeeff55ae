/*
 * Places an explosion particle effect and turns its object off once the particles have finished.
 */
using UnityEngine;

public class ExplosiveBulletPFX : MonoBehaviour
{

    ParticleSystem m_pfx;

    void Awake()
    {
        if( m_pfx == null )
            m_pfx = GetComponentInChildren<ParticleSystem>();
    }

    public void Init( Vector3 a_location )
    {
        transform.position = a_location;
    }

    void Update()
    {
        // Turns off as soon as the system is stopped or has no live particles left.
        if( m_pfx.isStopped || !m_pfx.IsAlive() )
            gameObject.SetActive( false );
    }
}

/*
 * Emits a set burst of particles from a particle system.
 */
using UnityEngine;

public class ParticleShootScript : MonoBehaviour {

    public ParticleSystem m_ps;
    public int m_amountToShoot;
    
    public void Shoot () {
        m_ps.Emit( m_amountToShoot );
    }
}

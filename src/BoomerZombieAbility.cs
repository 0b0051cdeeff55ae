/*
 * Gives a zombie a delayed death blast. Init reads the radius and damage from the zombie's data
 * and subscribes to its health's death event. OnDeath then starts a coroutine that waits, damages
 * still-living zombies within the radius, and plays the explosion sound after a second delay.
 */
using UnityEngine;
using System.Collections;

public class BoomerZombieAbility : MonoBehaviour 
{
    float m_radius;

    /// <summary>
    /// Shared by all instances; -1 means the zombie layer has not been looked up yet.
    /// </summary>
    public static int zombieLayer = -1;

    ZombieControl m_zombieControl;

    public GameObject m_explosionSource = null;

    public class BoomerDeathExplosion : IExplosion 
    {
        public int Damage { get; set; }
        public bool CriticalHit { get; set; }
        public Vector3 GroundZeroLocation { get; set; }
    };

    private BoomerDeathExplosion m_explosion = new BoomerDeathExplosion();

    public float m_explosionDelay = 0.5f;
    public float m_explosionSoundDelay = 0.1f;

    void Awake()
    {
        if( m_zombieControl == null )
        {
            m_zombieControl = GetComponent<ZombieControl>();
        }

        if ( m_explosionSource == null )
        {
            Debug.Log( "m_explosionSource not set using root" );
            m_explosionSource = gameObject;
        }

        // The ground-zero point is captured once here, at the source's position during Awake.
        m_explosion.GroundZeroLocation = m_explosionSource.transform.position;

        if( zombieLayer == -1 )
        {
            zombieLayer = LayerMask.NameToLayer( "zombie" );
        }
    }

	void Update () 
    {	
	}
	
    public void Init( ZombieData a_data )
    {
        m_radius = a_data.ExplosionRadius;
        m_explosion.Damage = a_data.ExplosionDamage;

        a_data.m_health.OnDead += this.OnDeath;
    }

    public void OnDeath()
    {
        // A coroutine cannot be started on an inactive object, so a boomer that dies while
        // disabled does not explode.
        if( gameObject.activeInHierarchy )
        {
            StartCoroutine ( DoExplode() );
        }
    }

    private IEnumerator DoExplode()
    {
        yield return new WaitForSeconds( m_explosionDelay );

        // A zero direction turns the cast into an overlap test of the circle. The mask keeps only
        // the zombie layer, so a layer index of 9 would give 512.
        RaycastHit2D[] hits = Physics2D.CircleCastAll( m_explosionSource.transform.position, m_radius, Vector2.zero, Mathf.Infinity, 1 << zombieLayer );

        foreach ( RaycastHit2D rh in hits )
        {
            if(rh.collider.CompareTag("boomer_explosion"))
                continue;

            // Blacklist Self
            if(rh.collider.gameObject.GetInstanceID() == gameObject.GetInstanceID() )
                continue;

            ZombieControl zc = rh.collider.GetComponentInParent< ZombieControl >();

            // Zombies whose health is already zero are skipped, so a dead zombie is not hit again.
            if (zc != null && !zc.m_data.m_health.IsZero())
            {
                zc.HitByExplosion(m_explosion);
            }
        }

        yield return new WaitForSeconds(m_explosionSoundDelay);
        SoundManager.Instance.PlayRandomSFX(SFXEvent.Gameplay_Zombie_Boomer_Explode, 0.5f);
    }
}

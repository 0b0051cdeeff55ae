/*
 * Decides which zombies the van smashes. Initialize sets the z of the van and of its
 * passenger-side and driver-side markers from their y positions through LocationSystem, so depth
 * follows screen height. A zombie entering the 2D trigger is killed only if its z lies strictly
 * between the two markers, which requires the passenger marker to end up at the smaller z.
 */
using UnityEngine;

public class VanZombieCollision : MonoBehaviour
{
    [Header("Marks the bottom of the van - used for sorting z depth")]
    public Transform m_vanBottom;

    [Header("Transform to mark the 'width' of the van")]
    public Transform m_vanTransformPassenger;
    public Transform m_vanTransformDriver;

    private VanZombieSpawner m_zombieSpawner;

    public void Initialize()
    {
        Vector3 position = transform.position;
        // The van's own depth comes from the y of m_vanBottom, not from its own y.
        position.z = LocationSystem.Instance.GetDepthPosition(m_vanBottom.position.y);

        transform.position = position;

        position = m_vanTransformPassenger.position;
        position.z = LocationSystem.Instance.GetDepthPosition(m_vanTransformPassenger.position.y);
        m_vanTransformPassenger.position = position;

        position = m_vanTransformDriver.position;
        position.z = LocationSystem.Instance.GetDepthPosition(m_vanTransformDriver.position.y);
        m_vanTransformDriver.position = position;

        if (m_zombieSpawner == null)
        {
            // Initialize must run before any trigger, because KillZombie is called through this
            // reference.
            m_zombieSpawner = GetComponent<VanZombieSpawner>();
        }
    }

    void OnTriggerEnter2D(Collider2D a_collision)
    {
        if (a_collision.CompareTag("zombie"))
        {
            bool zombieSmashable = a_collision.transform.position.z > m_vanTransformPassenger.position.z && a_collision.transform.position.z < m_vanTransformDriver.position.z;
            
            if (zombieSmashable == false)
            {
                return;
            }

            m_zombieSpawner.KillZombie(a_collision.gameObject);

            // play zombie groans only some of the time
            if (Random.value < 0.33f)
            {
                // Random.value falls below 0.33 about a third of the time, so the groan plays on
                // roughly one hit in three; the hit sound below plays every time.
                SoundManager.Instance.PlaySFX(SFXEvent.Gameplay_Zombie_Death);
            }

            SoundManager.Instance.PlaySFX(SFXEvent.Van_Zombie_Hit);
        }
    }
}

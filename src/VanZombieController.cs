/*
 * Moves a van-sequence zombie left at m_speed world units per second and picks its walk, crawl and
 * death animation triggers. OnSpawn rolls speed and gait from the VanZombieData given to
 * Initialize, so Initialize has to come first. OnEnable replays the gait trigger when the object
 * is re-enabled, and OnHit stops the zombie and plays the matching death trigger.
 */
using UnityEngine;

public class VanZombieController : MonoBehaviour
{
	public float m_speed;

    private Animator m_animator;

    public VanZombieData m_spawnData;

    public bool m_isCrawling;

    void OnEnable()
    {
        if (m_animator == null)
        {
            m_animator = gameObject.GetComponentInChildren<Animator>();
        }

        OnWalk();
    }

	void Update ()
    {
        Vector3 _pos = transform.position;
        // Movement is scaled by frame time, so a speed of 2 moves 2 units left per second at any
        // frame rate.
        _pos += new Vector3(-Time.deltaTime * m_speed, 0, 0);

        transform.position = _pos;
	}

    public void Initialize(VanZombieData a_zombieSpawnData)
    {
        m_spawnData = a_zombieSpawnData;
    }

    public void OnWalk()
    {
        if (m_animator != null)
        {
            // The crawl trigger is used only when the data reports crawl animations; otherwise the
            // walk trigger is used.
            if (m_isCrawling == true && m_spawnData.m_hasCrawlAnimations == true)
            {
                m_animator.SetTrigger("VanCrawl");
            }
            else
            {
                m_animator.SetTrigger("VanWalk");
            }
        }
    }

    public void OnSpawn()
    {
        // Walk speed is rolled first and replaced by a crawl-speed roll only if the zombie crawls;
        // e.g. m_chanceToCrawl 0.25 makes about one spawn in four a crawler.
        m_speed = Random.Range(m_spawnData.m_minWalkSpeed, m_spawnData.m_maxWalkSpeed);


        if (m_spawnData != null && m_spawnData.m_hasCrawlAnimations == true)
        {
            m_isCrawling = Random.value < m_spawnData.m_chanceToCrawl;

            if (m_isCrawling == true)
            {
                m_speed = Random.Range(m_spawnData.m_minCrawlSpeed, m_spawnData.m_maxCrawlSpeed);
            }
        }
        else
        {
            // Without crawl animations the zombie always walks.
            m_isCrawling = false;
        }

        if (m_animator != null)
        {
            if (m_isCrawling == true && m_spawnData.m_hasCrawlAnimations == true)
            {
                m_animator.SetTrigger("VanCrawl");
            }
            else
            {
                m_animator.SetTrigger("VanWalk");
            }
        }
    }

    public void OnHit()
    {
        // Zeroing the speed freezes the zombie in place for its death animation.
        m_speed = 0.0f;

        if (m_animator != null)
        {
            if (m_isCrawling == true && m_spawnData.m_hasCrawlAnimations == true)
            {
                m_animator.SetTrigger("VanCrawlDead");
            }
            else
            {
                m_animator.SetTrigger("VanDead");
            }
        }
    }
}

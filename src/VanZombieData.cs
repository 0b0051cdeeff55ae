/*
 * Describes one zombie type for the van sequence: its spawn weight, walk and crawl speed ranges,
 * crawl chance and the Animator trigger names. HasCrawlAnimations checks a puppet's Animator for
 * both crawl triggers and caches the result in m_hasCrawlAnimations, which VanZombieController
 * reads.
 */
using UnityEngine;

[System.Serializable]
public class VanZombieData
{
    public const string k_walkTrigger = "VanWalk";
    public const string k_deadTrigger = "VanDead";
    public const string k_crawlTrigger = "VanCrawl";
    public const string k_crawlDeadTrigger = "VanCrawlDead";

    /// <summary>
    /// Starts as a relative weight; VanZombieSpawnData.Initialize overwrites it with a cumulative
    /// threshold.
    /// </summary>
    [Range(0, 1)]
    public float m_chanceToSpawn;

    public string m_zombieType = "walker";

    public float m_minWalkSpeed = 0.5f;
    public float m_maxWalkSpeed = 2.5f;

    [Header("Runner Only")]
    [Range(0, 1)]
    public float m_chanceToCrawl;
    public float m_minCrawlSpeed = 0.5f;
    public float m_maxCrawlSpeed = 2.5f;

    public bool m_hasCrawlAnimations;

    public bool HasCrawlAnimations(GameObject a_puppet)
    {
        bool crawlTriggerFound = false;
        bool crawlDeadTriggerFound = false;

        if (a_puppet != null)
        {
            Animator animator = a_puppet.GetComponentInChildren<Animator>();
            foreach (AnimatorControllerParameter _param in animator.parameters)
            {
                if (_param.name == k_crawlTrigger)
                {
                    crawlTriggerFound = true;
                }

                if (_param.name == k_crawlDeadTrigger)
                {
                    crawlDeadTriggerFound = true;
                }
            }
        }

        // Both the crawl and crawl-death triggers must exist; a null puppet gives false.
        m_hasCrawlAnimations = crawlTriggerFound && crawlDeadTriggerFound;

        return m_hasCrawlAnimations;
    }
}

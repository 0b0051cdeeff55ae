/*
 * On the leg part's death, sets the zombie's speed to its crawl speed and fires the puppet's
 * "Crawl" animator trigger.
 */
using UnityEngine;

public class LegDeathScript : MonoBehaviour {

    public GameObject m_zombie;
    public GameObject m_puppet;


    public void OnDeath()
    {
        m_zombie.GetComponent<ZombieControl>().m_data.Speed = 
            m_zombie.GetComponent<ZombieControl>().m_data.CrawlSpeed;
        m_puppet.GetComponent<Animator>().SetTrigger("Crawl");
    }
}

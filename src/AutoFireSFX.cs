/*
 * Plays a randomly picked burst clip on the inherited audio source, then after a delay stops it
 * and plays a random tail clip, if any are set. Dry-fire calls are throttled so the base dry-fire
 * sound plays at most once per short gap.
 */
using System.Collections.Generic;
using UnityEngine;


public class AutoFireSFX : GunFireSFX
{

    public  List<AudioClip>    m_burst;
    public  List<AudioClip>    m_tail;

    public float m_delayDuration = 0.5f;

    private float m_lastEmptyPlayTime;
    private float k_emptyDelay = 0.21f;
    
    public override void PlaySFX()
    {
        if (m_burst == null || m_burst.Count == 0)
            return;

        if (m_audioSource == null )
        {
            return;
        }
        
        
        int r = Random.Range(0, m_burst.Count);
        StartCoroutine(LoopSFX(m_burst[r]));
    }

    System.Collections.IEnumerator LoopSFX (AudioClip a_audioClip  )
    {
       
        m_audioSource.clip = a_audioClip;
        m_audioSource.Play();
        
        yield return new WaitForSeconds(m_delayDuration);

        if (m_tail == null || m_tail.Count == 0)
            yield break;
        
        
        m_audioSource.Stop();
        int r = Random.Range(0, m_tail.Count);
        m_audioSource.clip = m_tail[r];
        m_audioSource.Play();
    }
    

    public override void PlayDryFireSFX()
    {
        // The base sound plays only once the gap has passed; with a 0.21 gap, a call at 1.0 plays
        // and a call at 1.1 is skipped.
        if (Time.time > m_lastEmptyPlayTime + k_emptyDelay)
        {
            m_lastEmptyPlayTime = Time.time;
            base.PlayDryFireSFX();
        }
    }
}

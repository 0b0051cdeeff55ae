/*
 * Plays ability popups as a coroutine that moves m_currentState from FadeIn through Intro and
 * FadeOut back to Idle. It spawns a copy of the given popup and waits until that copy is destroyed
 * or hidden, and IsActive reports whether a sequence is running.
 */
using UnityEngine;
using System.Collections;

public class ActiveAbilityPopupController : MonoBehaviour
{
    public AbilityPopupState m_currentState;
    
    public float m_maxTime = 3.5f;
    
    public GameObject m_currentPopup;
    
    public float m_fadeInDuration = 0.1f;
    
    public float m_fadeOutDuration = 0.1f;
    
    public bool IsActive
    {
        get
        {
            return m_currentState != AbilityPopupState.Idle;
        }
    }

    void Awake()
    {
    }
    
    // Update is called once per frame
    void Update()
    {

    }
    
    public void ShowPopup(GameObject a_popup)
    {
        // A popup already on screen makes new requests get dropped rather than queued.
        if (m_currentPopup == null)
        {
            StartCoroutine(StartPopupSequence(m_fadeInDuration, m_fadeOutDuration, a_popup));
        }
    }
    
    public void Finished()
    {
        m_currentPopup = null;
    }
    
    IEnumerator StartPopupSequence(float a_fadeInDuration, float a_fadeOutDuration, GameObject a_popup)
    {
        m_currentState =  AbilityPopupState.FadeIn;
        
        // Each fade wait runs only if the UI manager has a screen fade object, and it uses real
        // time, so it still elapses when the time scale is zero.
        if (UIManager.Instance.m_activeAbilityScreenFade != null)
        {
            float startTime = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - startTime < a_fadeInDuration)
            {
                yield return null;
            }
        }
        
        m_currentState = AbilityPopupState.Intro;
        
        // Instantiate the popup and show it.
        m_currentPopup = Instantiate(a_popup);
        m_currentPopup.SetActive(true);
            
        // The copy is destroyed after m_maxTime seconds, so at normal time scale with the defaults
        // and a fade object the sequence lasts about 0.1 + 3.5 + 0.1 = 3.7 seconds.
        Destroy(m_currentPopup, m_maxTime);
        
        // The loop ends early if something deactivates the popup or calls Finished, which clears
        // the reference.
        while(m_currentPopup != null && m_currentPopup.activeInHierarchy == true)
        {
            yield return null;
        }

        m_currentState = AbilityPopupState.FadeOut;
        
        if (UIManager.Instance.m_activeAbilityScreenFade != null)
        {
            float startTime = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - startTime < a_fadeOutDuration)
            {
                yield return null;
            }
        }
        
        m_currentPopup = null;
        m_currentState = AbilityPopupState.Idle;
    }
}

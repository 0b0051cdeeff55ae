/*
 * Drives a survivor's visuals by firing triggers on the puppet's Animator for reload, shoot, flee,
 * advance and idle. It also briefly shows a target marker at the aim point and plays an upgrade
 * effect, and for the group leader only it fills the reload button from the ammo count.
 */
using UnityEngine;

public class SurvivorView : MonoBehaviour
{
    public GameObject m_puppet;
    public GameObject m_gunDamageUpgradePfx;
    public float m_pfxTime = 2.0f;
    
    private GameObject m_target;
    public bool m_isTargetUIEnable = true;
    
    void Awake()
    {
        Transform targetTransform = transform.Find("target_ui");
        if (targetTransform)
        {
            m_target = targetTransform.gameObject;
        }
        // The implicit bool conversion overrides the inspector value, so the marker is disabled
        // when no "target_ui" child exists.
        m_isTargetUIEnable = targetTransform;
    }
    
    public virtual void OnReload(float a_timeToReload)
    {
        // Animation speed is the inverse of the reload time, so a 2 second reload plays at 0.5
        // speed.
        float rate = 1.0f / a_timeToReload;
        m_puppet.GetComponent<Animator>().SetFloat("reload_multiplier", rate);
        m_puppet.GetComponent<Animator>().SetTrigger("reload");
    }
    
    public virtual void OnShoot(Vector3 a_aimLocation, IBullet a_bullet)
    {
        m_puppet.GetComponent<Animator>().SetTrigger("shoot");
        
        // Show a target UI that drops off pretty quickly
        if (m_isTargetUIEnable && m_target)
        {
            m_target.SetActive(true);
            m_target.transform.position = a_aimLocation;            
            // Invoke finds the method by its name string, so renaming DeactivateTargetUI silently
            // stops the marker from hiding.
            Invoke("DeactivateTargetUI", 0.25f);
        }
    }
    
    /// <summary>
    /// Deactivates the target UI.
    /// For whatever reason, Unity doesn't support invoking inactive game objects with parameters.
    /// </summary>
    public void DeactivateTargetUI()
    {
        if (m_target)
        {
            m_target.SetActive(false);
        }
    }
    
    public virtual void OnFallBack()
    {
        m_puppet.GetComponent<Animator>().SetTrigger("flee");
    }
    
    public virtual void OnAdvance() 
    {
        m_puppet.GetComponent<Animator>().SetTrigger("advance");
    }
    
    public virtual void OnIdle()
    {
        m_puppet.GetComponent<Animator>().SetTrigger("idle");
    }
    
    public virtual void OnSurvivorUpgrade()
    {
        if (m_gunDamageUpgradePfx)
        {
            SurvivorUpgradePFX script = m_gunDamageUpgradePfx.GetComponent<SurvivorUpgradePFX>();
            script.m_lifetime = m_pfxTime;
            m_gunDamageUpgradePfx.SetActive(true);
        }
    }    
    
    /**
    * Updates the reload button for the leader's ammo.
    */
    public virtual void OnAmmoChange(int a_currentAmmo, int a_maxAmmo)
    {
        // only update the leader's ammo
        if (SurvivorGroupManager.Instance.Leader != null && gameObject == SurvivorGroupManager.Instance.Leader)
        {
            GameObject reloadButton = UIManager.Instance.m_reloadButton;
            if (reloadButton != null)
            {
                // The fill grows as ammo is spent: with 3 of 10 rounds left it is 1 - 0.3 = 0.7.
                reloadButton.GetComponent<UnityEngine.UI.Image>().fillAmount =  1.0f - (float)a_currentAmmo / (float)a_maxAmmo;
            }
        }
    }  
}

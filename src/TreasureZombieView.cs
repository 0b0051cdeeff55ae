/*
 * Presents a treasure zombie: the puppet's visibility and animator triggers, the hit splat, the
 * health slider and the hit sounds. Its public handlers have the shapes of the TreasureZombieData
 * visibility events and of the Health shot, death and health-change events. The slider appears
 * when the zombie is hit or appears already damaged, and is hidden when it hides or dies.
 */
using UnityEngine;

public class TreasureZombieView : MonoBehaviour
{
    public GameObject m_puppet;
    public GameObject m_splat;
    public HealthSlider m_healthUI;

    private void Awake()
    {
    }

    public void Init()
    {
        m_puppet.SetActive(false);
    }

    public GameObject GetPuppet()
    {
        return m_puppet;
    }

    public void OnAppear()
    {
        m_puppet.SetActive(true);
        // The animator plays from time 0 and is then updated once by the frame delta, so the
        // appear animation's first pose shows immediately rather than on the next frame.
        m_puppet.GetComponent<Animator>().Play("treasure_zombie_appear", 0, 0.0f);
        m_puppet.GetComponent<Animator>().Update(Time.deltaTime);
        // The slider shows on appearing only when the zombie has already been damaged.
        if (m_healthUI.value != 1)
        {
            m_healthUI.gameObject.SetActive(true);
        }
    }

    public void DeactivatePuppet()
    {
        m_puppet.SetActive(false);
    }

    public void OnHide()
    {
        if (m_puppet.GetComponent<Animator>().isInitialized)
        {
            m_puppet.GetComponent<Animator>().SetTrigger("Disappear");
        }
        // Invoke calls by method name, so renaming DeactivatePuppet breaks this call; the 1.5
        // second delay gives the Disappear animation time to play before the puppet is turned off.
        Invoke("DeactivatePuppet", 1.5f);
        m_healthUI.gameObject.SetActive(false);
    }

    public void OnShot(IBullet a_bullet)
    {
        m_splat.transform.position = a_bullet.HitLocation;
        // Emits the particle system's full maxParticles count in one burst at the hit point.
        m_splat.GetComponent<ParticleSystem>().Emit(m_splat.GetComponent<ParticleSystem>().maxParticles);
        m_puppet.GetComponent<Animator>().SetTrigger("Shot");
        m_healthUI.gameObject.SetActive(true);
        // Each hit plays a random groan, plus the critical-hit or normal-hit sound.
        SoundManager.Instance.PlayRandomSFX(SFXEvent.Gameplay_Zombie_Groan_N, 1.0f);
        if (a_bullet.CriticalHit)
        {
            SoundManager.Instance.PlaySFX(SFXEvent.Gameplay_Shot_Critical_Zombie);
        }
        else
        {
            SoundManager.Instance.PlaySFX(SFXEvent.Gameplay_Shot_Hit_Zombie);
        }
    }

    public void OnDeath(IBullet a_bullet)
    {
        m_splat.transform.position = a_bullet.HitLocation;
        m_splat.GetComponent<ParticleSystem>().Emit(m_splat.GetComponent<ParticleSystem>().maxParticles);
        m_puppet.GetComponent<Animator>().SetTrigger("Dead");
        m_healthUI.gameObject.SetActive(false);
        SoundManager.Instance.PlaySFX(SFXEvent.Gameplay_Zombie_Death);
    }

    public void UpdateHealthUI(float a_percentageOfRemainingHealth)
    {
        // Receives the health ratio from the Health setter unchanged, so values outside 0 to 1 are
        // not clamped here.
        m_healthUI.value = a_percentageOfRemainingHealth;
    }
}

/*
 * Tracks a barricade's health and reacts to zombie contact and damage. Zombie hits arrive through
 * HandleCollision and damage through DoDamage. DoDamage refreshes the slider, then plays a
 * throttled hit sound, spawns a particle effect, or deactivates the barrier once health reaches
 * zero. OnEnable restores full health whenever the barrier comes back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 108
public class BarrierControl : MonoBehaviour
{
    public int m_barrier_ID;

    public float Health01
    {
        get { return Mathf.Clamp01(CurrentHealth / MaxHealth); }
    }

    public float CurrentHealth { get; private set; }
    public float MaxHealth { get; private set; }

    HealthSlider m_health;

    public GameObject m_pfxPrefab;

    bool hitSFXAvail = true;

    void OnEnable()
    {
        // Coroutines stop when the object is deactivated, so a pending ReleaseHitSFX can be lost
        // when the barrier is destroyed; resetting the flag here keeps the hit sound from staying
        // muted.
        hitSFXAvail = true;

        if (m_health == null)
        {
            m_health = GetComponentInChildren<HealthSlider>();
        }

        CurrentHealth = LocalPlayer.Instance.GetMaxBarricadeHealth(m_barrier_ID);
        MaxHealth = LocalPlayer.Instance.GetMaxBarricadeHealth(m_barrier_ID);

        UpdateCurrentHealth();
    }

    public void UpdateCurrentHealth()
    {
        if (m_health != null)
        {
            float health01 = Health01;
            m_health.value = health01;
            // The slider hides at full health; for example, 70 of 100 gives 0.7 and shows it.
            m_health.gameObject.SetActive(health01 < 1);
        }
    }

    public void HandleCollision(Collider2D a_collision)
    {
        ZombieControl zombie = a_collision.GetComponentInParent<ZombieControl>();

        if (zombie != null)
        {
            ZombieManager.Instance.ZombieAttackingBarricade(zombie.gameObject);

            zombie.DoAttackBarrier(this);
        }
    }

    public void DoDamage(float a_damage, bool showExplosion=false)
    {
        // Health has no lower bound and can go negative; any value at or below zero destroys the
        // barrier.
        CurrentHealth -= a_damage;

        UpdateCurrentHealth();

        if (CurrentHealth <= 0)
        {
            DoDestroyBarrier();
        }
        else if (showExplosion && m_pfxPrefab != null)
        {
            GameObject pfx = Instantiate(m_pfxPrefab);
            ParticleSystem pfx_sys = pfx.GetComponent<ParticleSystem>();

            Destroy(pfx, pfx_sys.duration);
        }
        else
        {
            if (hitSFXAvail)
            {
                // At most one hit sound plays per 0.8 seconds, and further hits in that window are
                // silent.
                hitSFXAvail = false;
                SoundManager.Instance.PlaySFX(SFXEvent.Barricade_Hit);
                StartCoroutine(ReleaseHitSFX(0.8f));
            }
        }
    }

    IEnumerator ReleaseHitSFX(float time)
    {
        yield return new WaitForSeconds(time);
        hitSFXAvail = true;
    }

    void DoDestroyBarrier()
    {
        CameraManager.Instance.ShakeCamera(0.8f, 0.6f, 1.2f, 0.08f);

        SoundManager.Instance.PlaySFX(SFXEvent.Barricade_Destroyed);

        if (m_pfxPrefab != null)
        {
            GameObject pfx = Instantiate(m_pfxPrefab);
            ParticleSystem pfx_sys = pfx.GetComponent<ParticleSystem>();

            Destroy(pfx, pfx_sys.duration);
        }

        // The barrier is deactivated rather than destroyed, so OnEnable can reset it when it is
        // enabled again.
        gameObject.SetActive(false);
    }
}

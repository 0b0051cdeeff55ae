/*
 * Drives a zombie's visuals and sounds: the puppet's Animator, the splat particles, the dizzy
 * effect, the health bar, the crosshair and floating damage numbers. Gameplay events such as speed
 * changes, shots, explosions, attack state and death come in through the handlers. Each handler
 * passes these on to the Animator, the UIManager singleton and the SoundManager singleton. Init
 * resets the view to walking. OnDeath, unlike most of the other handlers, checks its references
 * for null before it uses them.
 */
using UnityEngine;

public class ZombieView : MonoBehaviour
{
    #region Property
    public HealthSlider healthUI;
    public GameObject m_puppet;
    public GameObject m_splat;
    public float m_animationDistance = 1.0f;
    public GameObject m_dizzyPFX;
    public GameObject m_crosshair;
    public Color m_damageTextColor = Color.red;
    public Color m_cirticalHitTextColor = Color.yellow;
    public Color m_defaultHitTextColor = Color.gray;

    #endregion

    #region Method
    protected float m_tStep = 0.25f;
    protected float m_tDamage = -1.0f;

    public virtual void Init()
    {
        // turn off dizzy effect
        m_dizzyPFX.SetActive(false);

        // call this to cause the healthUI to setup the materials etc.
        healthUI.gameObject.SetActive(true);
        healthUI.gameObject.SetActive(false);

        // reset out animation speeds
        m_puppet.GetComponent<Animator>().speed = 1;
        m_puppet.GetComponent<Animator>().SetTrigger("Walk");
    }

    public virtual void OnSpeedChange(float a_speed)
    {
        // Animation time is distance divided by speed. For example, distance 1 and speed 2 give an
        // anim_time of 0.5. A speed of 0 gives infinity, because float division by zero does not
        // throw.
        float animTime = m_animationDistance / a_speed;

        // sync the animation speed to the zombie
        m_puppet.GetComponent<Animator>().SetFloat("anim_time", animTime);
    }

    public void OnConfused(bool a_confused) 
    {
        // The effect is switched on in both cases. When a_confused is false, the disappear trigger
        // then plays and TurnOffDizzy hides the object 0.3 seconds later.
        m_dizzyPFX.SetActive(true);
        if (!a_confused)
        {
            // stop the particle system
            m_dizzyPFX.GetComponent<Animator>().SetTrigger("disappear");
            // some time in the future, depending on lifetime of particle system, turn off the object
            Invoke("TurnOffDizzy", 0.3f);
        }
    }

    /// <summary>
    /// OnConfused calls this by name through Invoke, so renaming it silently breaks the delayed
    /// turn-off.
    /// </summary>
    public void TurnOffDizzy()
    {
        m_dizzyPFX.SetActive(false);
    }

    public GameObject GetPuppet()
    {
        return m_puppet;
    }

    /// <summary>
    /// The number appears one unit above the zombie's position, with Vector3.up as its direction,
    /// in the default hit colour at half scale.
    /// </summary>
    public virtual void OnTakeDamage(int a_damage)
    {
        UIManager.Instance.ShowHitDamage(gameObject.transform.position + new Vector3(0, 1.0f, 0), a_damage, Vector3.up, m_defaultHitTextColor, new Vector3(0.5f, 0.5f, 0.5f));
    }

    public virtual void OnShot(IBullet a_bullet)
    {
        m_splat.transform.position = a_bullet.HitLocation;
        // The single splat system is moved to the hit point and emits a full burst of its
        // maxParticles at once.
        m_splat.GetComponent<ParticleSystem>().Emit(m_splat.GetComponent<ParticleSystem>().maxParticles);

        healthUI.gameObject.SetActive(true);                            // turn on health bar
        // m_tDamage starts at -1, so the first shot gives Repeat(-0.75, 1) = 0.25. Later shots
        // give 0.5, 0.75, then Repeat(1.0, 1) = 0, and the cycle starts again at 0.25.
        m_tDamage = Mathf.Repeat(m_tDamage + m_tStep, 1.0f);
        UIManager.Instance.ShowBulletDamage(a_bullet, m_tDamage);

        // A critical hit always plays its sound and the CriticalShot trigger. A normal hit plays
        // its sound only with the chance set in m_zombieSoundData, and uses the Shot trigger.
        if (a_bullet.CriticalHit)
        {
            SoundManager.Instance.PlaySFX(SFXEvent.Gameplay_Shot_Critical_Zombie);
            m_puppet.GetComponent<Animator>().SetTrigger("CriticalShot");
        }
        else
        {
            if (Random.value < SoundManager.Instance.m_zombieSoundData.m_chanceOfHitSFX)
                SoundManager.Instance.PlaySFX(SFXEvent.Gameplay_Shot_Hit_Zombie);

            m_puppet.GetComponent<Animator>().SetTrigger("Shot");
        }
    }

    public virtual void OnHitByExplosion(IExplosion a_exlosion)
    {
        // For an explosion, the splat is placed at the zombie's own position instead of a hit
        // point. A sound always plays, chosen through PlayRandomSFX.
        m_splat.transform.position = gameObject.transform.position;
        m_splat.GetComponent<ParticleSystem>().Emit(m_splat.GetComponent<ParticleSystem>().maxParticles);

        healthUI.gameObject.SetActive(true);
        UIManager.Instance.ShowExplosiveDamage(a_exlosion, gameObject.transform.position);

        m_puppet.GetComponent<Animator>().SetTrigger("Shot");

        if (a_exlosion.CriticalHit)
        {
            SoundManager.Instance.PlayRandomSFX(SFXEvent.Gameplay_Shot_Critical_Zombie, 1f);
        }
        else
        {
            SoundManager.Instance.PlayRandomSFX(SFXEvent.Gameplay_Shot_Hit_Zombie, 1f);
        }
    }

    public virtual void OnAttackingStateChange(bool a_isAttacking)
    {
        m_puppet.GetComponent<Animator>().SetBool("Attacking", a_isAttacking);
    }

    public virtual void OnDeath()
    {
        // turn off dizzy effect
        if (null != m_dizzyPFX)
            m_dizzyPFX.SetActive(false);

        // reset our animation speeds
        if (TutorialManager.Instance != null && TutorialManager.Instance.ReadyForInitialTutorial && m_puppet != null)
            m_puppet.GetComponent<Animator>().speed = 1;

        if (m_crosshair != null)
            m_crosshair.SetActive(false);

        // play the death animation
        if (m_puppet != null)
            m_puppet.GetComponent<Animator>().SetTrigger("Dead");

        if (healthUI != null)
            healthUI.gameObject.SetActive(false);

        SoundManager.Instance.PlayRandomSFX(SFXEvent.Gameplay_Zombie_Death, 1);

        float groanChance = Random.value;
        // Random.value lies between 0 and 1, so a groan follows the death sound about 40% of the
        // time.
        if (groanChance >= 0.6)
            SoundManager.Instance.PlayRandomSFX(SFXEvent.Gameplay_Zombie_Groan_N, 1);
    }

    public virtual void UpdateHealthUI(float a_percentageOfRemainingHealth)
    {
        // This only sets the bar's value. Whether the bar is shown is decided by Init, OnShot,
        // OnHitByExplosion and OnDeath.
        healthUI.value = a_percentageOfRemainingHealth;
    }

    public void ShowCrosshair(bool show)
    {
        // If no crosshair is assigned, the request is ignored.
        if (m_crosshair != null)
            m_crosshair.SetActive(show);
    }
    #endregion
}

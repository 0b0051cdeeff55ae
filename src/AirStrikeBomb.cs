/*
 * Runs one bomb or one flash on a spawned effect. An Initialize overload sets the mode and values,
 * and after the delay the animator's "start" trigger is set. TriggerExplosion, called through
 * TriggerAirStrikeDamage when an animator state exits, applies the effect. Bomb mode damages the
 * zombies inside a circle; flash mode passes the modifier and duration to ZombieManager.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Collections;

public class AirStrikeBomb : MonoBehaviour {

    public Animator m_animator;

    public float m_radius = 0f;

    private ActiveTargetablePFX.AirStrikeExplosion m_airStrikeExplosion;

    public bool m_flash = false;

    public float m_duration = 0f;
    public float m_modifier = 1f;

    private void Start() {
    }

    private void Update() {
    }

    public void Initialize(float a_delay, float a_radius, ActiveTargetablePFX.AirStrikeExplosion a_airStrikeExplosion) {
        m_animator = GetComponent<Animator>();
        m_radius = a_radius;
        m_airStrikeExplosion = a_airStrikeExplosion;

        // m_animator is taken from this object, so the object needs an Animator before the delay
        // ends.
        StartCoroutine(DelayedStart(a_delay));
    }

    public void Initialize(float a_delay, float a_modifier, float a_duration) {
        m_animator = GetComponent<Animator>();
        m_flash = true;
        m_duration = a_duration;
        m_modifier = a_modifier;
        StartCoroutine(DelayedStart(a_delay));
    }

    private IEnumerator DelayedStart(float a_delay) {
        yield return new WaitForSeconds(a_delay);

        m_animator.SetTrigger("start");
    }

    public void TriggerExplosion() {
        if (!m_flash) {
			List<ZombieControl> hitZombies = new List<ZombieControl>();

			// With a zero direction, the cast acts as a circle overlap at the bomb's position; the
			// named layer is masked out.
			RaycastHit2D[] hitTargets = Physics2D.CircleCastAll(transform.position, m_radius, Vector2.zero, Mathf.Infinity, ~(1 << LayerMask.NameToLayer("boomer_zombie_explosion")));
			foreach (RaycastHit2D target in hitTargets) {
				// Colliders tagged boomer_explosion are ignored.
				if (target.collider.CompareTag("boomer_explosion")) {
					continue;
				}
				
				ZombieControl zombie = target.collider.GetComponentInParent<ZombieControl>();
				if (zombie != null) {
					hitZombies.Add(zombie);
				}
			}

            CameraManager.Instance.ShakeCamera(0.7f, 0.9f, 1.2f, 0.08f);
            SoundManager.Instance.PlaySFX(SFXEvent.Active_Ability_Explosion);

            // Each hit zombie sees ground zero shifted by a further (0.2, −0.2) on the shared
            // explosion object: the first by (0.2, −0.2), the second by (0.4, −0.4).
            Vector3 hitOffset = Vector3.zero;
            Vector3 hitPattern = new Vector3(0.2f, -0.2f, 0.0f);

            foreach (ZombieControl hitZombie in hitZombies) {
                hitOffset = hitOffset + hitPattern;
                m_airStrikeExplosion.GroundZeroLocation = transform.position + hitOffset;
                hitZombie.HitByExplosion(m_airStrikeExplosion);
            }
        } else {
            ZombieManager.Instance.FlashBangZombies(m_modifier, m_duration);
            SoundManager.Instance.PlaySFX(SFXEvent.Active_Ability_Slow_Down);
            CameraManager.Instance.ShakeCamera(0.5f, 0.6f, 1f, 0.08f);
        }
    }
}

/*
 * Area-effect gun. A trigger pull finds the colliders tagged "zombie" that carry a ZombieControl
 * inside a circle of ExplosionRadius around the aim point. It rolls a critical for each zombie
 * separately and gives each one its own explosion record. It then tells OnShoot listeners, through
 * one reused bullet, whether any zombie got a critical.
 */
using UnityEngine;
using System.Collections.Generic;

public class AOEGun : Gun
{
	public float ExplosionRadius { get { return data.explosionRadius; } }

	public class SpecialExplosion : IExplosion
	{
		public int Damage { get; set; }

		public bool CriticalHit { get; set; }

		public Vector3 GroundZeroLocation { get; set; }
	}

	private SpecialBullet m_bullet;

	public AOEGun(SurvivorData a_owner) : base(a_owner)
	{ }

	public override void Init()
	{
		base.Init();

		m_bullet = new SpecialBullet();
	}

	/// <summary>
	/// After one shot this returns false until the trigger is released, because m_shotsInRowCount
	/// is only reset in DoRelaseTrigger.
	/// </summary>
	public override bool DoCheckFireAvailable()
	{
		if (m_ammo.IsEmpty() || m_shotsInRowCount >= 1)
		{
			return false;
		}

		return true;
	}

	public override void DoFireGun(Vector3 a_aimLocation, bool a_consumeAmmo = true)
	{
		if (m_ammo.IsEmpty() && a_consumeAmmo)
		{
			AttemptingToFireOnEmpty(a_aimLocation);
			return;
		}

		List<ZombieControl> detectedZombies = new List<ZombieControl>();
		// A zero direction makes the cast report only the colliders overlapping the starting
		// circle.
		foreach (RaycastHit2D currentHit in Physics2D.CircleCastAll(a_aimLocation, ExplosionRadius, Vector2.zero))
		{
			if (!currentHit.collider.CompareTag("zombie"))
			{
				continue;
			}

			ZombieControl zc = currentHit.collider.GetComponent<ZombieControl>();
			if (zc != null)
			{
				detectedZombies.Add(zc);
			}
		}

		int damage = m_owner.DoGetCurrentDamage();
		bool criticalHit = false;

		foreach (ZombieControl zombieControl in detectedZombies)
		{
			int modifiedDamage = damage;
			bool zombieCrit = false;

			float criticalChance = Mathf.Clamp(data.criticalChance, 0f, 1f);
			if (Random.value < criticalChance)
			{
				// For example, damage 10 with criticalMultiplier 1.5 gives 15 to this zombie,
				// while the others keep 10 unless they roll their own critical.
				modifiedDamage = (damage * data.criticalMultiplier).RoundAwayFromZeroToInt();
				zombieCrit = true;
				criticalHit = true;
			}

			DamageStatsManagerScript.Instance.AddDamageStat(m_owner.m_Id, modifiedDamage);

			SpecialExplosion _splash = new SpecialExplosion();
			_splash.Damage = modifiedDamage;
			_splash.CriticalHit = zombieCrit;
			_splash.GroundZeroLocation = a_aimLocation;
			if (zombieCrit)
			{
				ReloadManager.Instance.OnCritical(m_owner, a_aimLocation);
			}
			zombieControl.HitByExplosion(_splash);
		}

		// Ammo and the shot counter change once per pull, whether the blast reached many zombies
		// or none.
		if (a_consumeAmmo)
		{
			m_ammo.DecreaseAmmo();
		}

		m_shotsInRowCount++;

		m_bullet.CriticalHit = criticalHit;

		FiringGun(a_aimLocation, m_bullet);
	}

	public override void DoRelaseTrigger()
	{
		base.DoRelaseTrigger();
	}
}

/*
 * Shotgun. A trigger pull fires NumBulletsPerShot pellets, each at a random point within
 * SpreadRadius of the aim point. DoShot damages the first ITarget found at each pellet's point.
 * Ammo and the shot counter change by one per pull, whatever the pellet count. OnShoot gets a
 * reused bullet that is marked critical if any pellet got a critical.
 */
using UnityEngine;

public class SpreadShotGun : Gun
{
	public float SpreadRadius { get { return data.shotSpreadRadius; } }
	public int NumBulletsPerShot { get { return data.bulletsPerShot + m_shotBonus; } }

	int m_shotBonus;

	private SpecialBullet m_bullet;

	public SpreadShotGun(SurvivorData a_owner) : base(a_owner)
	{ }

	public override void Init()
	{
		base.Init();

		m_bullet = new SpecialBullet();

		m_shotBonus = VanArtifactManager.GetShotgunFireBonus();
	}

	public override bool DoCheckFireAvailable()
	{
		if (m_ammo.IsEmpty() || m_shotsInRowCount > 0)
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
		bool criticalHit = false;

		for (int i = 0; i < NumBulletsPerShot; ++i)
		{
			// insideUnitCircle returns a point within radius 1, so with a radius of 0.5 each
			// pellet lands within 0.5 units, with z left at 0.
			Vector3 _aimOffset = Random.insideUnitCircle * SpreadRadius;
			Vector3 _shotTarget = a_aimLocation + _aimOffset;

			if (DoShot(_shotTarget))
			{
				criticalHit = true;
			}
		}
		if (IsLeadersGun)
		{
			CameraManager.Instance.ShakeCamera(0.6f, 0.8f, 2f, 0.12f);
		}	
		// Unlike the base gun, ammo is spent even when every pellet misses.
		if (a_consumeAmmo)
		{
			m_ammo.DecreaseAmmo();
		}

		m_shotsInRowCount++;

		m_bullet.CriticalHit = criticalHit;

		FiringGun(a_aimLocation, m_bullet);
	}

	private bool DoShot(Vector3 a_aimLocation)
	{
		// Damage is read again for each pellet, and the target's DamageMultiplier is not applied
		// here.
		int damage = m_owner.DoGetCurrentDamage();
		int cnt = 0;
		bool criticalHit = false;

		foreach (var _hit in Physics2D.RaycastAll(a_aimLocation, Vector2.zero))
		{
			ITarget _target = _hit.collider.gameObject.GetComponent<ITarget>();

			if (_target == null)
			{
				continue;
			}

			// The stats record the damage before the critical multiplier.
			DamageStatsManagerScript.Instance.AddDamageStat(m_owner.m_Id, damage);

			bool _criticalHit = false;

			float _criticalChance = Mathf.Clamp(data.criticalChance * _target.CriticalChanceMulti, 0f, 1f);
			if (Random.value < _criticalChance)
			{
				damage = (damage * data.criticalMultiplier).RoundAwayFromZeroToInt();
				_criticalHit = true;
				criticalHit = true;
				ReloadManager.Instance.OnCritical(m_owner, a_aimLocation);
			}

			SpecialBullet bullet = new SpecialBullet();
			if (cnt == 0)
			{
				// CreateBullet's result replaces the plain bullet, so passive effects can apply to
				// each pellet that hits.
				bullet = CreateBullet(damage, _hit.collider.transform, a_aimLocation);
			}
			bullet.Damage = damage;
			bullet.CriticalHit = _criticalHit;
			bullet.HitLocation = a_aimLocation;
			bullet.IsFromLeader = IsLeadersGun;

			_target.OnShot(bullet);

			break;
		}
		// True only if this pellet hit a target and rolled a critical; a miss returns false.
		return criticalHit;
	}

	public override void DoRelaseTrigger()
	{
		base.DoRelaseTrigger();
	}
}

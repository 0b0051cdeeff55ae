/*
 * Base gun for every weapon kind. It owns the Ammo, counts shots since the last trigger release,
 * and reads its stats from the owner's gun data. Init must run before firing, because it creates
 * the Ammo. DoFireGun damages the first ITarget under the aim point and builds a bullet whose kind
 * depends on the owner's passive. It reports the shot through OnShoot, or through OnShootAmmoEmpty
 * when out of ammo. Subclasses override the availability check and the firing pattern.
 */
using UnityEngine;

public class Gun
{
	public delegate void ShootingAction(Vector3 a_aimLocation, IBullet a_bullet);

	public delegate void EmptyShootingAction(Vector3 a_aimLocation);

	public delegate void ReloadShootingAction(Vector3 a_aimLocation);

	/// <summary>
	/// Plain bullet. OnShot adds the explosive effect at HitLocation when that ability is on, and
	/// the derived bullets call it before applying their own effect.
	/// </summary>
	public class SpecialBullet : IBullet
	{
		public bool IsFromLeader { get; set; }

		public int Damage { get; set; }

		public bool CriticalHit { get; set; }

		public Vector3 HitLocation { get; set; }

		public virtual void OnShot(GameObject a_gameObject)
		{
			if (ActiveAbilitiesManager.Instance.IsExplosiveBulletEnabled)
			{
				var _obj = GunPfxManager.Instance.GetExplosivePfx();
				ExplosiveBulletPFX pfx = _obj.GetComponent<ExplosiveBulletPFX>();
				pfx.Init(HitLocation);
			}
		}
	}

	#region Events

	public event ShootingAction OnShoot;

	public event ShootingAction OnShootAmmoEmpty;

	public event ReloadShootingAction OnShootReload;

	#endregion

	public bool GunInUse { get; set; }

	/// <summary>
	/// Set in the constructor when the owner is LeaderData; it controls camera shake and the
	/// bullet's IsFromLeader flag.
	/// </summary>
	protected bool IsLeadersGun { get; set; }

	protected SurvivorData m_owner;

	public Ammo m_ammo;

	/// <summary>
	/// Shots since the last DoRelaseTrigger; each subclass compares it with its own limit per pull.
	/// </summary>
	protected int m_shotsInRowCount;

	protected GunData data
	{
		// Read from the owner on every access, so changes to the survivor's properties take effect
		// at once.
		get { return m_owner.survivorProperties.gunData; }
	}

	public Gun(SurvivorData a_owner)
	{
		m_owner = a_owner;
		IsLeadersGun = false;
		if (a_owner is LeaderData)
		{
			IsLeadersGun = true;
		}

		GunInUse = false;
	}

	public virtual void Init()
	{
		SurvivorInfo currentInfo = LocalPlayer.Instance.survivors[m_owner.m_Id];
		m_ammo = new Ammo();
		// Only MaxAmmo is set here; the current count starts at 0, so IsEmpty stays true until
		// Reload is called.
		m_ammo.MaxAmmo = VanArtifactManager.CalcAmmoCount(data.ammo, currentInfo.gunType);

		m_shotsInRowCount = 0;
	}

	public virtual bool DoCheckFireAvailable()
	{
		if (m_ammo.IsEmpty() || m_shotsInRowCount > 0)
		{
			return false;
		}

		return true;
	}

	public void AttemptingToFireOnEmpty(Vector3 a_aimLocation)
	{
		if (OnShootAmmoEmpty != null)
		{
			// The empty event reuses the ShootingAction signature, so null is passed as the
			// bullet.
			OnShootAmmoEmpty(a_aimLocation, null);
		}
	}

	protected void FiringGun(Vector3 a_aimLocation, IBullet a_bullet)
	{
		if (OnShoot != null)
		{
			OnShoot(a_aimLocation, a_bullet);
		}
	}

	public void ReloadingGun(Vector3 a_aimLocation)
	{
		if (OnShootReload != null)
		{
			OnShootReload(a_aimLocation);
		}
	}

	public virtual void DoFireGun(Vector3 a_aimLocation, bool a_consumeAmmo = true)
	{
		if (m_ammo.IsEmpty() && a_consumeAmmo)
		{
			AttemptingToFireOnEmpty(a_aimLocation);
			return;
		}
		int damage = m_owner.DoGetCurrentDamage();

		// A zero direction tests only the colliders at the point itself. The loop breaks after the
		// first hit that has an ITarget.
		foreach (var _hit in Physics2D.RaycastAll(a_aimLocation, Vector2.zero))
		{
			ITarget _target = _hit.collider.gameObject.GetComponent<ITarget>();

			if (_target == null)
			{
				continue;
			}

			// The target multiplier comes before the critical. For example, 10 × 2 = 20, then ×
			// 1.5 = 30 on a critical, while the stats line records the 20.
			damage = (damage * _target.DamageMultiplier).RoundAwayFromZeroToInt();

			DamageStatsManagerScript.Instance.AddDamageStat(m_owner.m_Id, damage);

			bool _criticalHit = false;

			float _criticalChance = Mathf.Clamp(data.criticalChance * _target.CriticalChanceMulti, 0f, 1f);
			if (Random.value < _criticalChance)
			{
				damage = (damage * data.criticalMultiplier).RoundAwayFromZeroToInt();
				_criticalHit = true;
				ReloadManager.Instance.OnCritical(m_owner, _target.GetPosition());
			}

			SpecialBullet bullet = CreateBullet(damage, _hit.collider.transform, a_aimLocation);
			bullet.Damage = damage;
			bullet.CriticalHit = _criticalHit;
			bullet.HitLocation = a_aimLocation;
			bullet.IsFromLeader = IsLeadersGun;
			if (IsLeadersGun)
			{
				CameraManager.Instance.ShakeCamera(0.4f, 1f, 1.2f, 0.1f);
			}
			// Ammo, the shot counter and OnShoot change only when a target was hit, so a miss uses
			// nothing.
			if (a_consumeAmmo)
			{
				m_ammo.DecreaseAmmo();
			}

			m_shotsInRowCount++;

			_target.OnShot(bullet);

			FiringGun(a_aimLocation, bullet);

			break;
		}
	}

	protected SpecialBullet CreateBullet(int a_damage, Transform a_target, Vector3 a_aimLocation)
	{
		// The bullet stays plain unless the passive is unlocked and the bullet type is Burn, Stun
		// or Weaken.
		SpecialBullet bullet = new SpecialBullet();

		SurvivorInfo info = LocalPlayer.Instance.survivors[m_owner.m_Id];

		if (info.passive.Unlocked)
		{
			if (data.bulletType == BulletType.Burn)
			{
				// The burn damage is the passive value times the shot's damage; for example, 0.2 ×
				// 30 = 6.
				bullet = new BurnBullet(info.passive.burnDuration, info.passive.burnInterval, (info.passive.CurrentValue * a_damage).RoundAwayFromZeroToInt());
			}
			else if (data.bulletType == BulletType.Stun)
			{
				bullet = new StunBullet(info.passive.slowdownEffect, info.passive.CurrentValue);
			}
			else if (data.bulletType == BulletType.Weaken)
			{
				bullet = new WeakenBullet(info.passive.weakenedShot, info.passive.CurrentValue);
			}
		}

		return bullet;
	}

	public virtual void Update()
	{

	}

	public virtual void DoRelaseTrigger()
	{
		m_shotsInRowCount = 0;
	}

	#region Aux Classes
	public class BurnBullet : SpecialBullet
	{
		public float m_duration;
		float m_interval;
		float m_damage;

		public BurnBullet(float a_duration, float a_interval, float a_damage)
		{
			m_duration = a_duration;
			m_interval = a_interval;
			m_damage = a_damage;
		}

		public override void OnShot(GameObject a_gameObject)
		{
			base.OnShot(a_gameObject);

			// An existing BurnScript on the hit object is reinitialised instead of a second one
			// being added.
			BurnScript burn = a_gameObject.GetComponent<BurnScript>();
			if (burn == null)
			{
				burn = a_gameObject.AddComponent<BurnScript>();
			}
			burn.Init(m_duration, m_interval, m_damage, HitLocation);
		}
	}

	public class StunBullet : SpecialBullet
	{
		private float m_duration;
		private float m_speedModifier;

		public StunBullet(float a_duration, float a_speedModifier)
		{
			m_duration = a_duration;
			m_speedModifier = a_speedModifier;
		}

		public override void OnShot(GameObject a_gameObject)
		{
			base.OnShot(a_gameObject);

			var _s = a_gameObject.GetComponent<SlowDownScript>();

			if (_s != null)
			{
				// An active slow is ended and started again, so a new hit restarts its duration
				// instead of stacking.
				_s.End();
				_s.Init(m_duration, m_speedModifier, HitLocation);
			}
			else
			{
				_s = a_gameObject.AddComponent<SlowDownScript>();
				_s.Init(m_duration, m_speedModifier, HitLocation);
			}
		}
	}

	public class WeakenBullet : SpecialBullet
	{
		public float m_duration;
		private float m_damageModifier;

		public WeakenBullet(float a_duration, float a_damageModifier)
		{
			m_duration = a_duration;
			// Stored as 1 plus the passive value; for example, 0.25 becomes 1.25.
			m_damageModifier = 1 + (a_damageModifier);
		}

		public override void OnShot(GameObject a_gameObject)
		{
			base.OnShot(a_gameObject);

			var _s = a_gameObject.GetComponent<WeakenScript>();
			if (_s != null)
			{
				_s.End();
				_s.Init(m_duration, m_damageModifier, HitLocation);
			}
			else
			{
				_s = a_gameObject.AddComponent<WeakenScript>();
				_s.Init(m_duration, m_damageModifier, HitLocation);
			}
		}
	}

	/// <summary>
	/// Every assignment to CurrentAmmo, including Reload and DecreaseAmmo, raises OnAmmoModified
	/// with the current and maximum counts.
	/// </summary>
	public class Ammo
	{
		public delegate void AmmoModified(int a_currentAmmo, int a_maxAmmo);
		public event AmmoModified OnAmmoModified;
		int m_currentAmmo;

		public int MaxAmmo { get; set; }
		public int CurrentAmmo 
		{
			get { return m_currentAmmo; }
			set
			{
				m_currentAmmo = value;
				if (OnAmmoModified != null)
				{
					OnAmmoModified(m_currentAmmo, MaxAmmo);
				}
			}
		}

		public void Reload()
		{
			CurrentAmmo = MaxAmmo;
		}

		public void DecreaseAmmo()
		{
			// Subtracts one with no bound of its own; the fire methods check IsEmpty before
			// calling it.
			CurrentAmmo--;
		}

		public bool IsFull()
		{
			return m_currentAmmo == MaxAmmo ? true : false;
		}

		public bool IsEmpty()
		{
			return m_currentAmmo == 0 ? true : false;
		}

		~Ammo() { OnAmmoModified = null; }
	}
	#endregion
}

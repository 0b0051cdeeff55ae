/*
 * Burst gun. DoFireGun fires the first round and sets GunInUse. Update then fires the rest of the
 * burst at FireRate spacing, at the stored aim point and without using ammo. After the burst,
 * Update waits until m_burstDelay reaches FireRate before it clears GunInUse. NumRoundsInBrust
 * adds the artifact bonus to bulletsPerShot.
 */
using UnityEngine;

public class BrustGun : Gun
{
	public float FireRate { get { return data.fireRate; } }
	public int NumRoundsInBrust { get { return data.bulletsPerShot + m_shotBonus; } }

	public float timeSinceFirstRound;

	private int m_shotBonus;

	private Vector3 m_aimLocation;

	private float m_skillDamageModifier;

	private float m_burstDelay;

	public BrustGun(SurvivorData a_owner) : base(a_owner)
	{ }

	public override void Init()
	{
		timeSinceFirstRound = 0f;
		m_shotBonus = VanArtifactManager.GetRifleBurstFireBonus();
		base.Init();
	}

	public override bool DoCheckFireAvailable()
	{
		// No new burst can start while one is running or once a full burst has been counted since
		// the last release.
		if (m_ammo.IsEmpty() || m_shotsInRowCount >= NumRoundsInBrust || GunInUse)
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
		if (!GunInUse)
		{
			timeSinceFirstRound = 0f;
			GunInUse = true;
			if (IsLeadersGun)
			{
				CameraManager.Instance.ShakeCamera(0.5f, 0.5f, 1.5f, 0.1f);
			}
			m_aimLocation = a_aimLocation;
			// Only this first round uses the default ammo consumption; the rounds fired from
			// Update pass false.
			base.DoFireGun(m_aimLocation);
		}
	}

	public override void Update()
	{
		timeSinceFirstRound += Time.deltaTime;
		int roundsToFire = Mathf.FloorToInt(timeSinceFirstRound / FireRate) + 1;
		// For example, with 3 rounds and FireRate 0.2, the due count reaches 4 at 0.6 s, which
		// ends the burst.
		bool _doneFiring = roundsToFire > NumRoundsInBrust;
		bool _gunIsFull = m_shotsInRowCount >= NumRoundsInBrust;

		// The base shot only counts a round when it hits an ITarget, so a missed round is tried
		// again on later frames until the due count passes the burst size.
		if (!_doneFiring && (roundsToFire - m_shotsInRowCount) > 0 && m_shotsInRowCount < NumRoundsInBrust)
		{
			base.DoFireGun(m_aimLocation, false);
		}
		else if (_gunIsFull || _doneFiring)
		{
			if (m_burstDelay >= FireRate)
			{
				GunInUse = false;
				m_burstDelay = 0f;
			}
			else
			{
				m_burstDelay += Time.deltaTime;
			}
		}
	}

	public override void DoRelaseTrigger()
	{
		timeSinceFirstRound = 0f;

		base.DoRelaseTrigger();
	}
}

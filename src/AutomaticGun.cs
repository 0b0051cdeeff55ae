/*
 * Full-auto gun meant to be fired on every frame the trigger is held. Held time builds up, and the
 * base single-target shot runs only when the elapsed time calls for another round. Releasing
 * resets the timer and the round counter.
 */
using UnityEngine;

public class AutomaticGun : Gun
{
	public float FireRate { get { return data.fireRate; } }

	public float timeSinceFirstRound;

	public AutomaticGun(SurvivorData a_owner) : base(a_owner)
	{ }

	public override void Init()
	{
		timeSinceFirstRound = 0f;

		base.Init();
	}

	public override bool DoCheckFireAvailable()
	{
		if (m_ammo.IsEmpty())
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

		timeSinceFirstRound += Time.deltaTime;
		// For example, with FireRate 0.1 and 0.25 s held, floor(2.5) + 1 = 3 rounds are due, so a
		// shot fires if fewer than 3 have landed.
		int roundsToFire = Mathf.FloorToInt(timeSinceFirstRound / FireRate) + 1;
		if (IsLeadersGun)
		{
			CameraManager.Instance.ShakeCamera(0.45f, 0.8f, 2f, 0.07f);
		}

		if (roundsToFire - m_shotsInRowCount > 0)
		{
			base.DoFireGun(a_aimLocation, a_consumeAmmo);
		}
	}

	public override void DoRelaseTrigger()
	{
		timeSinceFirstRound = 0f;

		base.DoRelaseTrigger();
	}
}

/*
 * Leader-specific survivor data that flags shots fired on an empty gun and works out the leader's
 * reload time.
 */
using UnityEngine;
using System;

[Serializable]
public class LeaderData : SurvivorData
{
	private AIController m_aiController;

	public LeaderData( int a_slot ) : base( a_slot )
	{
		m_gun.OnShootAmmoEmpty += OnShootAmmoEmpty;
		// An AIController must be in the scene when this runs, because ReloadTime reads it without
		// a null test.
		m_aiController = UnityEngine.Object.FindObjectOfType<AIController>();
	}

	public override float ReloadTime
	{
		get
		{
			if( ReloadManager.Instance.CheckForInstantReload() )
			{
				Debug.Log( "Instant Reload" );
				return ReloadManager.Instance.InstantReloadSpeed;
			}

			// Since Value is set to 1, missingAmmoReload is 0 and the result is (1 − modifier) ×
			// base, floored at InstantReloadSpeed. For example, a modifier of 0.2 and a base of 2
			// give 0.8 × 2 = 1.6, and a modifier of 1 or more is lifted to the floor.
			m_reloadTime.Value = 1.0f;
			float missingAmmoReload = 1.0f - m_reloadTime.Value;
			float reloadTime_mod = 1.0f - ( missingAmmoReload + ReloadManager.Instance.GetReloadModifier() );
			float baseReloadTime = (m_aiController.IsAIActive) ? survivorProperties.reloadTime : survivorProperties.leaderReloadTime;
			float missingAmmoReloadTime = reloadTime_mod * baseReloadTime;

			return Mathf.Max( missingAmmoReloadTime, ReloadManager.Instance.InstantReloadSpeed );
		}
	}

	public bool ShootingEmpty{ get; set; }

	public void OnShootAmmoEmpty( Vector3 a_aimLocation, IBullet a_bullet )
	{
		ShootingEmpty = true;
	}
}

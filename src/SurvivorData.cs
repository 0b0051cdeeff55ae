/*
 * Holds the combat state of one team slot. It reads that slot's stage properties from the local
 * player's team, picks a gun class from the gun data's type string, and works out damage, reload
 * time and upgrade amounts from those properties plus rank, level, passive and van bonuses. The
 * constructor builds the gun and registers the active ability. Init must then run with the scene
 * object before ReloadTime, ShotFrequency or DamageMod are read, because it creates the mutable
 * properties and the reload timer they use. Setting IsReloading, IsFallingBack or IsAdvancing
 * raises the matching events.
 */
using UnityEngine;


[System.Serializable]
public class SurvivorData
{

	/// <summary>
	/// Key into LocalPlayer.Instance.team; slot 0 is treated as the leader when the van bonus is
	/// computed in Init.
	/// </summary>
	private int m_teamSlot;

	/// <summary>
	/// The slot should already hold a team member here, since InitGun reads its gun data and
	/// InitActiveAbility registers its id.
	/// </summary>
	public SurvivorData(int a_slot)
	{
		m_teamSlot = a_slot;
		InitGun();
		InitActiveAbility();
	}

	/// <summary>
	/// Looked up on every access, so it follows team changes; returns null when the slot is empty.
	/// </summary>
	public SurvivorStageProperties survivorProperties
	{
		get
		{
			if(LocalPlayer.Instance.team.ContainsKey(m_teamSlot))
				return LocalPlayer.Instance.team[m_teamSlot];
			
			return null;
			
		}
	}
	protected MutableProperties<float> m_reloadTime;
	protected MutableProperties<float> m_shotFrequency;
	protected MutableProperties<float> m_damageMod;
	
	protected float m_vanBonusDamage;
	protected float m_survivorMod;
	
	public delegate void ReloadAction(float a_reloadTime);
	public delegate void AmmoFullReloadAction();
	public delegate void FallBackAction();
	public delegate void AdvanceAction();
	public delegate void IdleAction();
	
	public event ReloadAction OnReload;
	public event AmmoFullReloadAction OnReloadAmmoFull;
	public event FallBackAction OnFallBack;
	public event AdvanceAction OnAdvance;
	public event IdleAction OnIdle;
	
	public int Slot
	{
		get
		{
			return m_teamSlot;
		}
	}
	
	/// <summary>
	/// Empty string when the slot has no member.
	/// </summary>
	public string m_Id
	{
		get
		{
			return survivorProperties != null
				? survivorProperties.id
				: string.Empty;
		}
	}
	
	/// <summary>
	/// Instant reload skips all scaling. Otherwise, with a reload modifier of 0.2 and a base reload
	/// time of 2, reloadPercentage is 0.8 and the result is 1.6, floored at InstantReloadSpeed.
	/// </summary>
	public virtual float ReloadTime
	{
		get
		{
			if(ReloadManager.Instance.CheckForInstantReload())
			{
				Debug.Log("Instant Reload");
				return ReloadManager.Instance.InstantReloadSpeed;
			}
			
			// Value is written as 1 just before it is read, so existing is 1 minus that value and
			// the reload manager's modifier does the scaling.
			m_reloadTime.Value = 1f;
			
			float existing = 1f - m_reloadTime.Value;
			float reloadPercentage = 1f- (existing + ReloadManager.Instance.GetReloadModifier());
			float reloadTime = reloadPercentage * survivorProperties.reloadTime;
			
			return Mathf.Max(reloadTime, ReloadManager.Instance.InstantReloadSpeed);
		}
	}

	/// <summary>
	/// only for use with unity animator
	/// uses the speed multiplier to control animation speed, visual representation of the survivors for the animation can be eddited from here
	/// </summary>
	public float AnimatorShotSpeed
	{
		get
		{
			if(m_shotFrequency.Value == 0) // avoid the division for 0 exception
				return 1f;

			// Reads the value last written by the ShotFrequency getter; a frequency of 0.5 gives
			// an animator speed of 2.
			return (1f / m_shotFrequency.Value); 
		}
	}
	
	public float ShotFrequency
	{
		get
		{
			// Every read copies the survivor's current shot frequency into the mutable property
			// before returning it.
			m_shotFrequency.Value = survivorProperties.shotFrequency;
			return m_shotFrequency.Value;
		}
	}
	
	public float DamageMod
	{
		get
		{
			m_damageMod.Value = 1f;
			return m_damageMod.Value;
		}
	}
	
	~SurvivorData()
	{
	}
	
	/// <summary>
	/// Initialises the gun first, then creates the three team-grouped properties keyed by this
	/// object's instance ID. It then computes the van and survivor bonuses, which needs m_Id to be
	/// present in LocalPlayer.Instance.survivors.
	/// </summary>
	public void Init(GameObject a_gameObject)
	{
		m_gun.Init();
		
		m_reloadTime = new MutableProperties<float>(
			a_gameObject.GetInstanceID(),
			"reload_time");
		m_reloadTime.AddPropertyToGroup(ManagedProperties.PropertyGroups.K_TEAM);
		
		m_shotFrequency = new MutableProperties<float>(
			a_gameObject.GetInstanceID(),
			"shot_frequency");
		m_shotFrequency.AddPropertyToGroup(ManagedProperties.PropertyGroups.K_TEAM);
		
		m_damageMod = new MutableProperties<float>(
			a_gameObject.GetInstanceID(),
			"damage_mod");
		m_damageMod.AddPropertyToGroup(ManagedProperties.PropertyGroups.K_TEAM);
		
		//Calculate our bonus modifer 
		//get both the stats and start building
		
		
		SurvivorInfo info = LocalPlayer.Instance.survivors[m_Id];
		SurvivorTuning t = info.tuning;
		
		bool leader = m_teamSlot == 0;
		
		m_vanBonusDamage = VanArtifactManager.GetSurvivorBonusDamage(t.gunType, leader);
		
		// Rank 1 adds nothing. With rankDamageMod 0.1 at rank 3 (0.2) and levelDamageMod 0.05 at
		// level 4 (0.2), m_survivorMod becomes 0.4; Mathf.Max keeps each term from going negative.
		float rankMod = 
			Mathf.Max(0,t.rankDamageMod * (info.rankStats.currentLvl-1));
		float levelMod = 
			Mathf.Max(0,t.levelDamageMod * info.level.currentLvl);
		
		m_survivorMod = rankMod+levelMod;
		
		// The child is optional; without it m_targetableArea keeps its previous value.
		Transform targetArea = a_gameObject.transform.Find("targetable_region");
		if(targetArea != null)
			m_targetableArea = targetArea.GetComponent<BoxCollider2D>();
		
		ReloadTimer = new UtilTimer();
		
	}
	
	/// <summary>
	/// With currentDamage 10 and a gun level value of 5, a survivor mod of 0.4, a passive bonus of
	/// 0.1 and no van bonus, the product is 15 × 1.4 × 1.1 × 1 = 23.1 before rounding to an int.
	/// </summary>
	public int DoGetCurrentDamage()
	{
		return MathExtensions.RoundAwayFromZeroToInt(
			(survivorProperties.currentDamage + survivorProperties.gunLevel.currentValue)
				*  (1+m_survivorMod)
				*  (1+SurvivorGroupManager.Instance.m_passiveBonus + m_vanBonusDamage )
			* DamageMod);
	}

	public int GunLevel()
	{
		return survivorProperties.gunLevel.currentLvl;
	}
	
	/// <summary>
	/// The gun's upgrade step is scaled by the same rank and level modifier as damage.
	/// </summary>
	public int UpgradeAmount()
	{
		return  MathExtensions.RoundAwayFromZeroToInt(
			survivorProperties.gunLevel.upgradeAmount * (1+m_survivorMod));
	}
	
	public long UpgradeCost()
	{

		return survivorProperties.gunLevel.upgradeCost;
	}
	
	
	#region Active Abilities
	
	private void InitActiveAbility()
	{
		ActiveAbilitiesManager.Instance.AddActiveAbility(
			m_Id, this.Slot);
	}
	
	
	#endregion
	
	/// <summary>
	/// Matches the type string exactly against five names; any other type leaves m_gun unassigned.
	/// </summary>
	private void InitGun()
	{	
		GunData gunData = survivorProperties.gunData;
		if ( gunData.type.Equals("single"))
		{
			m_gun = new Gun(this);
		}
		else if (gunData.type.Equals("burst"))
		{
			m_gun = new BrustGun(this);
		}
		else if (gunData.type.Equals("auto"))
		{
			m_gun = new AutomaticGun(this);
		}
		else if (gunData.type.Equals("spread"))
		{
			m_gun = new SpreadShotGun(this);
		}
		else if (gunData.type.Equals("aoe"))
		{
			m_gun = new AOEGun(this);
		}
	}
	
	/// <summary>
	/// Recomputes only the rank and level modifier with the same formula as Init; the van bonus
	/// stays as set in Init.
	/// </summary>
	public void UpdateSurvivor()
	{
		SurvivorInfo info = LocalPlayer.Instance.survivors[m_Id];
		SurvivorTuning t = info.tuning;
		
		float rankMod = 
			Mathf.Max(0,t.rankDamageMod * (info.rankStats.currentLvl-1));
		float levelMod = 
			Mathf.Max(0,t.levelDamageMod * info.level.currentLvl);
		
		m_survivorMod = rankMod+levelMod;
	}
	
	private bool m_isRelaoding	= false;
	public UtilTimer ReloadTimer;
	
	public bool IsReloading
	{
		get
		{
			return m_isRelaoding;
		}
		// Setting true with full ammo raises OnReloadAmmoFull and clears the flag again, so no
		// reload starts. Otherwise OnReload gets the current ReloadTime. Setting false raises
		// nothing.
		set
		{
			m_isRelaoding = value;
			
			if(m_isRelaoding)
			{
				//test ammo full
				if(m_gun.m_ammo.IsFull())
				{
					if(OnReloadAmmoFull != null)
					{
						OnReloadAmmoFull();
					}
					m_isRelaoding = false;
				}
				else
				{
					if(OnReload != null)
					{
						OnReload(ReloadTime);
					}
				}
			}
			
		}
	}
	
	public bool IsShooting
	{
		get;
		set;
	}
	
	public GameObject CurrentTarget
	{
		get;
		set;
	}
	
	public bool HasTarget
	{
		get;
		set;
	}
	
	public Vector3 CurrentAimLocation
	{
		get;
		set;
	}
	
	
	public BoxCollider2D m_targetableArea;
	private bool m_isFallingBack;
	public bool IsFallingBack
	{
		get
		{
			return m_isFallingBack;
		}
		// Only a true value raises OnFallBack.
		set
		{
			m_isFallingBack = value;

			if(m_isFallingBack && OnFallBack != null)
			{
				OnFallBack();
			}
		}
	}
	
	public float m_fallbackSpeed = 2.5f;
	public Vector3 m_shootingPosition
	{
		get;
		set;
	}
	
	private bool m_isAdvancing;
	public bool IsAdvancing
	{
		get
		{
			return m_isAdvancing;
		}
		// True raises OnAdvance; false raises OnIdle.
		set
		{
			m_isAdvancing= value;
			
			if(m_isAdvancing)
			{
				if(OnAdvance != null)
				{
					OnAdvance();
				}
			}
			else if(OnIdle != null)
			{
				OnIdle();
			}
			
		}
	}
	
	
	
	
	public Gun m_gun;
}

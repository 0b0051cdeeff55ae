/*
 * Presents the leader on screen with ammo icons, hit particles, reload animation and out-of-ammo
 * cues, driven by handlers that LeaderControl subscribes to the data and gun events. InitAmmoCount
 * switches on the icons for the magazine size, and OnAmmoChange later restyles only the active
 * ones. Both loops skip the last child of m_ammo. Timed hiding uses MonoBehaviour.Invoke with
 * method names, so those names must match the methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderView : SurvivorView
{
	public GameObject reloadCircle;

	private FillReloadCircle m_fillReloadCircle;

	private Vector3 m_reloadOffset = new Vector3( -2.0f, 2.0f, 0.0f );

	public bool proportionalToAmmo = false;
	
	public Text AmmoCountTextUI;
	
	public GameObject m_ammo;

	public GameObject m_emptyAmmoUI;
	public GameObject m_bulletHitParticle;
	public GameObject m_criticalHitParticle;
	public Material m_ammoSpentMat;

	private void Awake()
	{
		// The FillReloadCircle is added only once and starts disabled.
		if( reloadCircle && m_fillReloadCircle == null )
		{
			m_fillReloadCircle = reloadCircle.AddComponent<FillReloadCircle>();
			m_fillReloadCircle.enabled = false;
		}
	}

	/// <summary>
	/// With 6 children and a_ammoCount 3, children 0 to 2 are switched on and children 3 and 4 off,
	/// while child 5 is never touched.
	/// </summary>
	public void InitAmmoCount( int a_ammoCount )
	{
		Transform ammoTransform = m_ammo.transform;
		
		for( int i = 0;  i < ammoTransform.childCount - 1; ++i )
		{
			if( i < a_ammoCount )
			{
				ammoTransform.GetChild( i ).gameObject.SetActive( true );
			}
			else
			{
				ammoTransform.GetChild( i ).gameObject.SetActive( false );
			}
		}
		
		AmmoCountTextUI.text = string.Format( "{0}", a_ammoCount );
	}

	public override void OnReload(float a_timeToReload)
	{
		// Calculate reload animation speed.
		float reloadAnimationSpeed = 1.0f / (a_timeToReload);

		m_puppet.GetComponent<Animator>().SetFloat( "reload_multiplier", reloadAnimationSpeed );
		m_puppet.GetComponent<Animator>().SetTrigger( "reload" );

		if( m_fillReloadCircle )
		{
			m_fillReloadCircle.Init( false );
		}
	}

	public override void OnShoot(Vector3 a_aimLocation, IBullet a_bullet)
	{
		m_bulletHitParticle.transform.position = a_aimLocation;

		// Exactly one particle is shown, the critical one when the bullet is a critical hit and
		// the normal one otherwise.
		m_bulletHitParticle.SetActive( !a_bullet.CriticalHit );

		m_criticalHitParticle.transform.position = a_aimLocation;
		
		m_criticalHitParticle.SetActive( a_bullet.CriticalHit );
		
		m_puppet.GetComponent<Animator>().SetTrigger( "shoot" );
	}

	public void OnReloadAmmoFull()
	{
		// Invoke finds HideReload by name after 0.5 seconds.
		Invoke( "HideReload", 0.5f );
	}

	private void HideReload()
	{
	}

	public void OnShootAmmoEmpty( Vector3 a_aimLocation, IBullet a_bullet )
	{
		m_emptyAmmoUI.SetActive( true );
		// The cue is offset by m_reloadOffset from the aim point and hidden again by
		// DeactivateOutOfAmmoUI after 0.25 seconds.
		m_emptyAmmoUI.transform.position = a_aimLocation + m_reloadOffset;

		Invoke( "DeactivateOutOfAmmoUI", 0.25f );
		UIManager.Instance.m_reloadFlash.FadeOut( UIManager.Instance.m_reloadFlashTime );
		SurvivorSFX.Instance.PlaySurvivorDryFireSFX(gameObject.GetInstanceID());
	}

	public void DeactivateOutOfAmmoUI()
	{
		m_emptyAmmoUI.SetActive( false );
	}

	/// <summary>
	/// Trace with max 6: at 1 round, icon 0 gets a white-to-grey ColourAffector while icons 1 to 5
	/// take the spent material. At 0 rounds, every active icon gets a red-to-grey affector. At 6
	/// rounds, all icons are plain white again and their affectors are destroyed.
	/// </summary>
	public override void OnAmmoChange(int a_currentAmmo, int a_maxAmmo)
	{
		base.OnAmmoChange(a_currentAmmo, a_maxAmmo);

		Transform ammoTransform = m_ammo.transform;

		//Handles the ammo UI of each bullet
		for(int i = 0; i < ammoTransform.childCount - 1; i++)
		{
			if(ammoTransform.GetChild(i).gameObject.activeSelf == false)
			{
				continue;
			}

			if(a_currentAmmo == 0)//empty
			{
				if(i == 0)
				{
					if(!ammoTransform.GetChild(i).gameObject.GetComponent<ColourAffector>())
					{
						ammoTransform.GetChild(i).gameObject.AddComponent<ColourAffector>();
					}
					else
					{
						ammoTransform.GetChild(i).gameObject.GetComponent<ColourAffector>().Reset();
					}

					ammoTransform.GetChild(i).gameObject.GetComponent<ColourAffector>().Init(new Color(1.0f,0.0f,0.0f,0.5f), new Color(0.2f, 0.2f, 0.2f,0.5f), null, m_ammoSpentMat);
				}
				else
				{
					ammoTransform.GetChild(i).gameObject.AddComponent<ColourAffector>();
					ammoTransform.GetChild(i).gameObject.GetComponent<ColourAffector>().Init(new Color(1.0f,0.0f,0.0f,0.5f), new Color(0.2f, 0.2f, 0.2f,0.5f), null, m_ammoSpentMat);
				}
			}
			else if(i < a_maxAmmo)
			{
				// This case needs at least two slots, so a single-round gun gets no last-round
				// cue.
				if(i == 0 && a_currentAmmo == 1 && a_maxAmmo != 1)
				{
					if(ammoTransform.GetChild(i).gameObject.GetComponent<ColourAffector>() == null)
					{
						ammoTransform.GetChild(i).gameObject.AddComponent<ColourAffector>();
					}

					ammoTransform.GetChild(i).gameObject.GetComponent<ColourAffector>().Init(new Color(1.0f,1.0f,1.0f,1.0f), new Color(0.5f, 0.5f, 0.5f,0.5f), null, m_ammoSpentMat);
				}
				else if(i < a_currentAmmo)//this ammo is filled
				{
					ammoTransform.GetChild(i).GetComponent<Image>().color = new Color(1.0f,1.0f,1.0f,1.0f);
					ammoTransform.GetChild(i).GetComponent<Image>().material = null;
				}
				else//this ammo is spent
				{
					ammoTransform.GetChild(i).GetComponent<Image>().material = m_ammoSpentMat;
				}

				// An affector is kept only in the last-round case, when one round is left of a
				// larger magazine.
				if((a_currentAmmo != 1 || a_maxAmmo == 1) && ammoTransform.GetChild(i).gameObject.GetComponent<ColourAffector>())
				{
					Object.Destroy(ammoTransform.GetChild(i).gameObject.GetComponent<ColourAffector>());
				}
			}
			else
			{
				// Icons at or past the magazine size end the loop.
				break;
			}
		}

		// A full magazine shows the done flash and stops the reload text flashing, and an empty
		// one starts it.
		if( a_currentAmmo == a_maxAmmo )
		{
			UIManager.Instance.m_reloadDoneFlash.FadeOut( UIManager.Instance.m_reloadDoneFlashTime );
			UIManager.Instance.m_reloadTextFlasher.m_shouldFlash = false;
		}

		if ( a_currentAmmo == 0 )
		{
			UIManager.Instance.m_reloadTextFlasher.m_shouldFlash = true;	
		}
	}

	public void Show()
	{
	}

	public void Hide()
	{
	}
}

/*
 * Drives a rank-up panel that shows a survivor's gun at its current level. ShowUpgrade turns the
 * panel on, starts its animations and asks the puppet loader for the survivor's puppet. LoadGun
 * runs as the loader's callback and places a copy of that puppet's gun under the "guns" child.
 * WaitForTap then lets Update listen for a click or touch, which hides the panel and calls
 * FinishUpgrade to turn the camera effect back on and play the stat effects. Initialize must run
 * before ShowUpgrade, because it fetches both animators and leaves the panel inactive.
 */
using UnityEngine;

public class SurvivorStarUpgradeController : MonoBehaviour
{
	// state machine
	private enum State
	{
		Init,
		Ready,
		Intro,
		Wait,
		Idle,
	}

    // ============================================================
	// UPGRADE ANIMATIONS
    // ============================================================
    private Animator m_animator;
    private Animator m_bgAnimator;

    // ============================================================
	// STAT UPGRADE PFX
    // ============================================================
    private SurvivorStatManager m_statManager;

    // ============================================================
	// STATE
    // ============================================================
	private bool m_isWaitingForTap;
	/// <summary>
	/// Starts at Init, the enum's default value, until Initialize sets Ready; IsInitialized reads
	/// nothing else.
	/// </summary>
	private State m_state;

	void Awake()
    {
		// Initialize ends by deactivating this object, so the panel stays hidden until ShowUpgrade
		// turns it on again.
		Initialize();
    }

    void OnDisable()
    {
        // reset 
        m_isWaitingForTap = false;

        // clear triggers
        if (m_animator.isInitialized) 
        {
            m_animator.SetTrigger("reset");
        }

        // turn off all guns
        foreach(Transform _gun in transform.Find("guns"))
        {
            // Hides every gun child, including any copy LoadGun placed; the next LoadGun replaces
            // or destroys these.
            _gun.gameObject.SetActive(false);
        }
    }

    public bool IsInitialized 
    {
        get { return m_state != State.Init; }
    }

    public void Initialize()
    {
        // animations
        m_animator = GetComponent<Animator>();
		
		Transform _bg = transform.Find("bg");
		// The background animator sits on the child named "bg"; if that child is missing, Find
		// returns null and GetComponent throws.
		m_bgAnimator = _bg.GetComponent<Animator>();

        m_state = State.Ready;
		
		// deactivate do default
		gameObject.SetActive(false);
    }

    [ContextMenu("test")]
    void Test()
    {
        ShowUpgrade("tie_girl", GunType.Spread, 4);
    }

    public void ShowUpgrade(string id, GunType gunType, int gunLevel)
    {
        gameObject.SetActive(true);

        // disable pfx until we are done panning.
        // we turn it back on in FinishUpgrade
        CameraManager.Instance.SetSurvivorRankUpgradeActive(false); 

        // Assign guns

        // get puppet
        GameAppStateManager.Instance.m_puppetLoader.GetPuppet(
            id,
            new PuppetLoader.PuppetReady(LoadGun)
        );

        // The puppet arrives through a callback, so LoadGun may run now or later; clearing the
        // flag here cancels any earlier WaitForTap for this showing.
        m_isWaitingForTap = false;

        // play animations
        m_animator.SetTrigger("show");
		// The panel plays show while the background animator gets reset, so both sequences restart
		// for this upgrade.
		m_bgAnimator.SetTrigger("reset");
    }

    /// <summary>
    /// Callback for the puppet loader. It uses the first UpgradableGun directly under the puppet's
    /// right hand bone as a template, or, if there is none, the GunLoader prefab for the survivor's
    /// gun type. Either way it leaves a copy under "guns" set to the survivor's current rank level.
    /// </summary>
    void LoadGun(string id, GameObject prefab)
    {
        // get gun from hierarchy
        // use is as template for our own gun
        Transform _righthand = prefab.transform.Find("pelvis/spine/spine1/spine2/Rarm/Rforearm/Rhand");

        UpgradableGun _currentGun = null;

        foreach (Transform child in _righthand)
        {
            _currentGun = child.GetComponent<UpgradableGun>();
            if (_currentGun)
            {
                // Only direct children of the hand are checked, and the first one with an
                // UpgradableGun wins.
                break;
            }
        }

        // get stats
        SurvivorInfo _info = LocalPlayer.Instance.survivors[id];

        // load gun
        // get gun for each survivor
        Transform _guns = transform.Find("guns");

        // if we use the target gun prefab, rather than clone, we would not have to rearrange the gun

        if(_currentGun!= null)
        {
            // instantiate
            GameObject _gun = GameObject.Instantiate(_currentGun.gameObject);
            // Assigning parent keeps the world pose the copy was instantiated with, so this branch
            // applies no local offset, rotation or scale.
            _gun.transform.parent = _guns;

            // reset
            UpgradableGun _upgrade = _gun.GetComponent<UpgradableGun>();
            _upgrade.SetLevel(_info.rankStats.currentLvl);

            // destroy hi-res version
            foreach (Transform _child in _guns)
            {
                if (_child != _gun.transform)
                {
                    // Every other child of guns is removed so only this copy remains. Destroy is
                    // deferred to the end of the frame, so deleting inside the loop does not
                    // disturb the iteration.
                    GameObject.Destroy(_child.gameObject);
                }
            }

            // support backwards
            switch (_info.gunType)
            {
                case GunType.Auto:
                    _gun.name = "uzi";
                    break;
                case GunType.Burst:
                    _gun.name = "uncommon_machine_gun";
                    break;
                case GunType.Single:
                    _gun.name = "uncommon_pistol_0";
                    break;
                case GunType.Spread:
                    _gun.name = "shotgun";
                    break;
            }
        }
        else
        {
            // instantiate
            GunLoader _loader = GameObject.FindObjectOfType<GunLoader>();
            GameObject _template = _loader.GetGunByGunDamageType(_info.gunType);
            GameObject _gun = GameObject.Instantiate(_template);

            // Instantiate appends "(Clone)" to the name. Stripping it gives the prefab's name,
            // which is used to find and destroy an earlier copy of the same gun so repeated shows
            // do not stack duplicates.
            string name = _gun.name.Replace("(Clone)", string.Empty);

            Transform t = _guns.Find(name);
            if(t)
            {
                GameObject.Destroy(t.gameObject);
            }

            // get name from prefab
            _gun.name = name;
            // This copy gets an explicit local pose: x and y cancel the guns node's own local
            // offset, z is 0, rotation is cleared and scale is 650.
            _gun.transform.parent = _guns;

            // position
            _gun.transform.localPosition = new Vector3(-_guns.localPosition.x, -_guns.localPosition.y, 0.0f);
            _gun.transform.localRotation = Quaternion.identity;
            _gun.transform.localScale = Vector3.one * 650.0f;

            _gun.transform.SetAsFirstSibling();

            // reset
            UpgradableGun _upgrade = _gun.GetComponent<UpgradableGun>();
            // Both branches set the level from the survivor's stored rankStats.currentLvl.
            _upgrade.SetLevel(_info.rankStats.currentLvl);
        }
    }
    
    public void WaitForTap()
    {
        Debug.Log("wait for tap");

        // wait for tap
        m_isWaitingForTap = true;
    }

    public void FinishUpgrade()
    {
        // turn pfx back on 
        CameraManager.Instance.SetSurvivorRankUpgradeActive(true);

		// do pfx
		SurvivorStatManager _statManager = GameObject.FindObjectOfType<SurvivorStatManager>();
        // The stat effects play only if a SurvivorStatManager exists in the scene; without one
        // this step is skipped.
        if (_statManager)
        {
			// play animations
			_statManager.ShowUpgradePFX();
        }

        // deactivate show upgrade panel
        gameObject.SetActive(false);
    }

	void Update()
    {
        if (m_isWaitingForTap)
        {
            // touchCount > 0 is true on every frame a finger is down, not only the first, so a
            // held touch also ends the wait.
            if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
            {
                // Clearing the flag ends the wait before the panel is hidden and FinishUpgrade
                // runs.
                m_isWaitingForTap = false;

				gameObject.SetActive(false);
                FinishUpgrade();
            }
        }
	}
}

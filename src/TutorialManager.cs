/*
 * Runs the scripted tutorial for a player's early runs as one persistent singleton. Game code
 * calls its hooks, such as stage start and fail, the upgrade screen, purchases, front-end setup,
 * ammo changes and zombie events. Each hook reads progress from LocalPlayer (runsCompleted,
 * currentStage, highestStage, startingStage and tutorial flags) to decide which step applies. A
 * step either toggles named UI objects found by path under "UI" or the stage view, or spawns a
 * child GameObject carrying a sub-tutorial component, whose field reference keeps it from being
 * created twice. Screens that need setup time are opened through Invoke after input is disabled,
 * and the delayed method turns input back on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour {

    /// <summary>
    /// When false, the progress properties return their "already done" values and GetDayNumber
    /// returns -1, so every day-based comparison fails and the day steps never start.
    /// </summary>
    public bool m_enabled = true;

    private static TutorialManager _instance;
    /// <summary>
    /// Lazy lookup: while nothing is registered it searches the scene with FindObjectOfType, and it
    /// can still return null if no manager exists.
    /// </summary>
    public static TutorialManager Instance
    {
        get
        {
            if (_instance == null)
            {                
                _instance = FindObjectOfType<TutorialManager>();
            }

            return _instance;
        }
    }

    private void Awake()
    {
        // The `_instance == this` case covers the getter having already found this object before
        // its Awake ran. Only the claiming instance subscribes to front-end events and survives
        // scene loads. A later duplicate destroys its whole GameObject, so just one subscription
        // exists.
        if (_instance == null || _instance == this)
        {
            _instance = this;
            Initialize();
            DontDestroyOnLoad(this);
        }
        else if (this != _instance)
        {
            Destroy(gameObject);
        }
    }

	/// <summary>
	/// Unhooks every subscription this object made so no event calls into a destroyed manager, and
	/// hides the reload overlay so it does not outlive the tutorial.
	/// </summary>
	private void OnDestroy() {        
        if(m_tutorialZombies != null)
        {
            foreach(ZombieControl zombieControl in m_tutorialZombies)
            {
                // Unity's overloaded bool check skips zombies that were already destroyed before
                // their m_data is touched.
                if(zombieControl)
                {
                    zombieControl.m_data.m_health.OnDead -= OnTutorialZombieKilled;
                }                
            }

            m_tutorialZombies.Clear();
        }

        if(StageManager.Instance)
        {
            StageView stageView = StageManager.Instance.GetStageView();
            
            if(stageView && stageView.m_reloadTutorialOverlay)
            {
                stageView.m_reloadTutorialOverlay.SetActive(false);
            }
        }

        if(GameAppStateManager.Instance)
        {
            GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenuChanged -= OnFrontEndMenu;
        }

		// Only clears the static when it points here, so a destroyed duplicate leaves the live
		// instance registered.
		if (_instance == this)
		{
			_instance = null;
		}
	}

    private void Initialize()
    {
        if(GameAppStateManager.Instance)
        {
            GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenuChanged += OnFrontEndMenu;  
        }        
    }

    private void FixedUpdate() 
    {
        // Time.deltaTime inside FixedUpdate returns the fixed timestep. Subtracting one 2π period
        // keeps the value between 0 and about 6.28. For example, 6.30 becomes 6.30 - 6.283 ≈
        // 0.017.
        m_accumulator += Time.deltaTime;
        
        if(m_accumulator > (Mathf.PI * 2))
        {
            m_accumulator -= (Mathf.PI * 2);
        }
    }

    /// <summary>
    /// Destroying the GameObject also destroys every sub-tutorial child parented under it. Clearing
    /// the static makes the next Instance access search the scene again.
    /// </summary>
    public void ResetInstance()
    {
        GameplayStateManager.Instance.RequestResume(); // If this is called while paused we want to resume otherwise input remains disabled
        OpenFrontEndScreen.Instance.DismissTutorialScreen();
        _instance = null;
        Destroy(gameObject);
    }

    public bool IsOnFirstRun
    {
        get
        {
            if(!m_enabled)
            {
                return false;
            }
            else
            {
                // True only in the middle of the very first run, meaning no runs are completed and
                // one is in progress.
                return LocalPlayer.Instance.runsCompleted == 0 && LocalPlayer.Instance.isOnRun;
            }
        }
    }

    public int GetDayNumber
    {
        get
        {
            if(!m_enabled)
            {
                return -1;
            }
            else
            {
                // Converts the zero-based stage into a one-based day, so stage 0 is day 1 and
                // stage 5 is day 6.
                return LocalPlayer.Instance.currentStage + 1;
            }
        }
    }

    public bool IsActiveAbilityDay2Tutorial
    {
        get
        {
            // No m_enabled check is needed here because a disabled manager reports day -1, which
            // never equals 2.
            return LocalPlayer.Instance.runsCompleted == 0 && GetDayNumber == 2;
        }
    }

    public bool FinishedTutorial
    {
        get
        {
            if(!m_enabled)
            {
                return true;
            }
            else
            {
                return LocalPlayer.Instance.tutorialDone;
            }            
        }
    }

    public bool PrestigeDone
    {
        get
        {
            if(!m_enabled)
            {
                return true;
            }
            else 
            {
                // Completing any run counts as having prestiged.
                return LocalPlayer.Instance.runsCompleted > 0;
            }            
        }
    }

    public int PrestigeDay
    {
        get
        {
            // EnablePrestigeButton compares currentStage against PrestigeDay - 1, so day 6 means
            // stage 5.
            return 6;
        }
    }

    public bool ShouldShowPrestigeButton
    {
        get
        {
            // Hide the outter ring if player just started playing, so it can be hidden until announcement below day 6 ends
            return PrestigeDone || LocalPlayer.Instance.runsCompleted > 0 || (LocalPlayer.Instance.runsCompleted == 0 && LocalPlayer.Instance.currentStage > 3);
        }
    }

    public bool EnablePrestigeButton
    {
        get
        {
            // The outter ring of the prestige button will be disabled until the player reaches a specific day or completes the prestige tutorial
            return PrestigeDone || LocalPlayer.Instance.runsCompleted > 0 || (LocalPlayer.Instance.runsCompleted == 0 && LocalPlayer.Instance.currentStage >= (PrestigeDay - 1));
        }
    }

    public bool CrateDone
    {
        get
        {
            if(!m_enabled)
            {
                return true;
            }
            else 
            {
                return LocalPlayer.Instance.tutorialCrateDone;
            }            
        }
    }

    public int CrateDay
    {
        get
        {
            // OnShowUpgrades starts the store tutorial on this day of the first run.
            return 4;
        }
    }

    public bool CrateStarted
    {
        get
        {
            // Because the field holds a component, Unity's equality treats a destroyed helper as
            // null. CrateStarted then turns false and OnShowUpgrades may create a new one.
            return m_storeTutorial != null;
        }
    }

    public void PreStageStarted()
    {
        // Reset gun bullets for day 1, to prevent half loaded gun bug
        if(ReadyForInitialTutorial)
        {
            SurvivorGroupManager.Instance.Leader.GetComponent<SurvivorControl>().m_data.m_gun.m_ammo.CurrentAmmo = 0;
        }
    }

    public bool HasCompletedPrestigeTutorial
    {
        get
        {
            // Same test as PrestigeDone but ignores m_enabled.
            return LocalPlayer.Instance.runsCompleted > 0;
        }
    }

    public bool ReadyForGunUpgradeTutorial
    {
        get
        {
            // Requires day 2 of the first run, the slot-0 survivor's gun still at level 0, and
            // enough coins for its upgrade. For example, a cost of 50 with 60 coins qualifies, but
            // 40 coins does not.
            return LocalPlayer.Instance.runsCompleted == 0 && GetDayNumber == 2 && LocalPlayer.Instance.team[0].gunLevel.currentLvl == 0 && LocalPlayer.Instance.team[0].gunLevel.upgradeCost <= LocalPlayer.Instance.coins;
        }
    }

    public bool ShouldShowDay3UpgradeTutorial
    {
        get
        {
            // m_gunUpgrade exists only after OnShowUpgrades ran on a first run, so this is false
            // before the upgrade screen was first shown.
            return LocalPlayer.Instance.runsCompleted == 0 && GetDayNumber == 3 && m_gunUpgrade != null && m_gunUpgrade.CheckUpgrade(false);
        }        
    }

    public bool ShouldHideContinueButton
    {
        get
        {
            // While either upgrade step is pending this is true. UpgradePurchased brings the
            // continue control back: the continue screen on day 2, SetContinueButtonEnabled on day
            // 3.
            return ReadyForGunUpgradeTutorial || ShouldShowDay3UpgradeTutorial;
        }
    }

    public void OnShowUpgrades()
    {
        // Each visit on the first run re-initializes and shows the single gun-upgrade helper,
        // creating it only the first time.
        if(LocalPlayer.Instance.runsCompleted == 0)
        {
            if(m_gunUpgrade == null)
            {
            	GameObject gunUpgradeTutorial = new GameObject("gun_upgrade_tutorial");
            	gunUpgradeTutorial.transform.parent = transform;
            	m_gunUpgrade = gunUpgradeTutorial.AddComponent<TutorialGunUpgrade>();
            }
            m_gunUpgrade.Initialize();
            m_gunUpgrade.ShowUpgrade();
        }

        // Branches are exclusive, so at most one of the upgrade, prestige, store or day 5
        // tutorials starts per visit, in that priority order.
        if (ReadyForGunUpgradeTutorial)
        {
            ShowUpgradeTutorialScreen();
        }
        else if (!PrestigeDone && GetDayNumber >= PrestigeDay)
        {
			if(m_prestigeTutorial == null)
			{
				// Input is disabled only when the prestige helper is first created, not on later
				// visits while it still exists.
				GameAppStateManager.Instance.m_input.SetInputEnabled(false);
				GameObject prestigeTutorial = new GameObject( "prestige_tutorial" );
			    prestigeTutorial.transform.parent = transform;
			    m_prestigeTutorial = prestigeTutorial.AddComponent<TutorialPrestige>();
			}
        }
        else if (!CrateDone && LocalPlayer.Instance.runsCompleted == 0 && GetDayNumber == CrateDay)
        {
			if(m_storeTutorial == null)
			{
	            GameObject storeTutorial = new GameObject( "store_tutorial" );
	            storeTutorial.transform.parent = transform;
	            m_storeTutorial = storeTutorial.AddComponent<TutorialStore>();
			}
        }
        else if (LocalPlayer.Instance.runsCompleted == 0 && GetDayNumber == 5 && m_day5Tutorial == null)
        {
            GameObject day5Tutorial = new GameObject( "day5_tutorial" );
            day5Tutorial.transform.parent = transform;
            m_day5Tutorial = day5Tutorial.AddComponent<TutorialDay5>();
        }

        // If first run, flash new objects in each menu
        if(m_firstRun == null && IsOnFirstRun)
        {
            GameObject firstRun = new GameObject( "first_run" );
            firstRun.transform.parent = transform;
            m_firstRun = firstRun.AddComponent<TutorialFirstRun>();
        }

        // If day 1, ready the team sans the leader...
        // We want this in the upgrade screen since it's a good way to spread the work load of readying the team
        if(m_willReadyTeam)
        {
            ReadyTeam();
        }
    }
    
    public void ShowNotificationRequest()
    {
        // Once a popup has been shown, m_requestPopup stays set, so later calls return here
        // without doing anything.
        if(m_requestPopup != null)
        {
            return;
        }
    
        string heading;
        string message;
        string button;

        // If popup data exists, read it data from text table
        heading = TextTableManager.Instance.GetText("$notification_heading", string.Empty);
        message = TextTableManager.Instance.GetText("$notification_message", string.Empty);
        button = TextTableManager.Instance.GetText("$notification_button", string.Empty);

        if(string.IsNullOrEmpty(heading) || string.IsNullOrEmpty(message) || string.IsNullOrEmpty(button))
        {
            // No popup, show native dialog instead
            RequestNotificationPermission();
            return;
        }

        FrontEndModal modal = FindObjectOfType<FrontEndModal>();
        modal.DismissOnReconnect = true;        

        Transform popup = modal.transform.Find("Screen_Popup");
        m_requestPopup = popup.GetComponent<FrontEndPopup>();
        m_requestPopup.SetOverlay(true);
        // The popup's button callback starts Wait, which holds the native prompt until the popup
        // is gone.
        m_requestPopup.ShowPopup(heading, message, button, DoRequestNotificationPermission);
    }

    void DoRequestNotificationPermission()
    {
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        // Polls each frame until the popup is inactive in the hierarchy, so the native prompt
        // never overlaps it.
        while(m_requestPopup.gameObject.activeInHierarchy)
        {
            yield return null;
        }

        RequestNotificationPermission();
    }

    private void RequestNotificationPermission()
    {        
        StartCoroutine(DelayedRequest());
    }

    IEnumerator DelayedRequest()
    {
        // Yields one frame, then sets HasRequestedPermission before RequestPermission runs.
        yield return null;

        NotificationManager.Instance.HasRequestedPermission = true;
        NotificationManager.Instance.RequestPermission();
    }

    public void StageStarted()
    {
        // Clears guidance left from the upgrade screen: the continue arrow, the upgrade arrows and
        // the continue screen, whose reference is dropped.
        StageManager.Instance.GetStageView().ShowContinueArrow(false);
        ShowUpgradeArrows(false);
        
        if(continueScreen != null)
        {
            continueScreen.gameObject.SetActive(false);
            continueScreen = null;
        }
        
        // Day 2 Active Ability tip
        if(IsActiveAbilityDay2Tutorial && m_day2ActiveTutorial == null)
        {
            GameObject activeAbilityTutorial = new GameObject( "day2_active_tutorial" );
            activeAbilityTutorial.transform.parent = transform;
            m_day2ActiveTutorial = activeAbilityTutorial.AddComponent<TutorialDay2Ability>();             
        }
    }

    public void StageFailed()
    {
        // Remove day 2 active ability arrow so it's not around when player objects
        if(IsActiveAbilityDay2Tutorial && m_day2ActiveTutorial != null)
        {
            // Destroys only the component. Unity's equality then makes the field compare equal to
            // null, so the next StageStarted on day 2 recreates it.
            Destroy(m_day2ActiveTutorial);
        }
    }

    public void SkipNightTime()
    {
        // Only on day 1 of the first run, and at most once. The pending flag is never reset in
        // this class, so later calls do nothing.
        if (m_isStartStageRequestPending == false && ReadyForInitialTutorial)
        {
            AIManager.Instance.ResetToPlayer();
            m_isStartStageRequestPending = true;
            StageManager.Instance.StartNextStage();
        }      
    }

    public bool ReadyForInitialTutorial
    {
        get
        {         
            // False whenever the manager is disabled, because the day is then -1.
            return LocalPlayer.Instance.runsCompleted == 0 && GetDayNumber == 1;
        }
    }

	public void ShowReloadScreen()
	{
		// Do the pause in a separate invoke since it takes a while before the crosshair is setup and things look odd when paused while the ammo panel is switching to numerical view
		Invoke("DoOpenReloadScreen", m_reloadScreenTimer);
	}

	public void ShowCurrencyAndProgressPanels()
    {        
        // The 6f is passed straight to the stage view. OnAmmoChangeForFirstReload stays subscribed
        // until a full reload removes it.
        StageManager.Instance.GetStageView().ShowCurrencyAndProgressPanels(6f);

        // Hide the reload tutorial overlay immediately, because we have enough ammo at this point to continue
        StageManager.Instance.GetStageView().m_reloadTutorialOverlay.SetActive(false);

        // Remove previous subscription to prevent the same test running multiple times
        SurvivorGroupManager.Instance.Leader.GetComponent<SurvivorControl>().m_data.m_gun.m_ammo.OnAmmoModified -= OnAmmoChange;
    }    

	public void DismissReloadScreen()
	{
		// The handlers are removed before being added again. Removing an absent delegate is a
		// no-op, so repeated dismissals never stack duplicate subscriptions.
		GameplayStateManager.Instance.RequestResume();
		OpenFrontEndScreen.Instance.DismissTutorialScreen();
        StageManager.Instance.GetStageView().m_reloadTutorialOverlay.SetActive(true);

        // Remove previous subscription to prevent the same test running multiple times
        SurvivorGroupManager.Instance.Leader.GetComponent<SurvivorControl>().m_data.m_gun.m_ammo.OnAmmoModified -= OnAmmoChange;
        SurvivorGroupManager.Instance.Leader.GetComponent<SurvivorControl>().m_data.m_gun.m_ammo.OnAmmoModified -= OnAmmoChangeForFirstReload;

        SurvivorGroupManager.Instance.Leader.GetComponent<SurvivorControl>().m_data.m_gun.m_ammo.OnAmmoModified += OnAmmoChange;
        SurvivorGroupManager.Instance.Leader.GetComponent<SurvivorControl>().m_data.m_gun.m_ammo.OnAmmoModified += OnAmmoChangeForFirstReload;

        Dictionary<string, object> scriptAttributes = new Dictionary<string, object>();
        scriptAttributes.Add("step", "reload_got_it");
        AnalyticsManager.Instance.CustomEvent("tutorial", scriptAttributes);
    }

    public void OnTutorialZombieCreate(GameObject a_zombie)
    {
        // The list is created lazily. Every tracked zombie is frozen at speed 0 and watched for
        // death.
        if(m_tutorialZombies == null)
        {
            m_tutorialZombies = new List<ZombieControl>();
        }

        ZombieControl zombieControl = a_zombie.GetComponent<ZombieControl>();
        m_tutorialZombies.Add(zombieControl);
        zombieControl.m_data.Speed = 0;
        zombieControl.m_data.m_health.OnDead += OnTutorialZombieKilled;            
    }

    private void OnTutorialZombieKilled()
    {
        // The first death among tracked zombies unsubscribes all of them, so first_kill is logged
        // once per batch. Zombies created later get new subscriptions.
        foreach(ZombieControl zombieControl in m_tutorialZombies)
        {
            zombieControl.m_data.m_health.OnDead -= OnTutorialZombieKilled;                
        }

        m_tutorialZombies.Clear();

        Dictionary<string, object> scriptAttributes = new Dictionary<string, object>();
        scriptAttributes.Add("step", "first_kill");
        AnalyticsManager.Instance.CustomEvent("tutorial", scriptAttributes);
    }

	private void DoOpenReloadScreen()
	{
		GameplayStateManager.Instance.RequestPause();
		OpenFrontEndScreen.Instance.OpenReloadTutorialScreen();
		// Input is turned on here so the paused player can dismiss the reload screen.
		GameAppStateManager.Instance.m_input.SetInputEnabled(true);
	}

    private void OnAmmoChangeForFirstReload(int a_currentAmmo, int a_maxAmmo)
    {
        // Fires only on a full magazine. For example, 6 of 6 logs first_reload and removes the
        // handler, while 3 of 6 does nothing.
        if(a_currentAmmo == a_maxAmmo)
        {            
            Dictionary<string, object> scriptAttributes = new Dictionary<string, object>();
            scriptAttributes.Add("step", "first_reload");
            AnalyticsManager.Instance.CustomEvent("tutorial", scriptAttributes);

            // Remove non 2nd time ammo changes listener
            SurvivorGroupManager.Instance.Leader.GetComponent<SurvivorControl>().m_data.m_gun.m_ammo.OnAmmoModified -= OnAmmoChangeForFirstReload;
        }
    }

    public void OnAmmoChange(int a_currentAmmo, int a_maxAmmo)
    {
        // For example, 0 of 6 shows the overlay and hides crosshairs, while 1 of 6 does the
        // opposite.
        StageManager.Instance.GetStageView().m_reloadTutorialOverlay.SetActive(a_currentAmmo == 0);
        ZombieManager.Instance.ShowAllCrosshairs(!(a_currentAmmo == 0));
    }

    public void ShowUpgradeTutorialScreen()
    {
        GameAppStateManager.Instance.m_input.SetInputEnabled(false); // Because of a timing issue (want to show upgrade screen asap to prevent back press and the like, we do the actual screen setup a little later to faffle with the computation and UI relaying out
        // DoOpenUpgradeScreen turns input back on after m_upgradeTutorialDelay seconds, 1 by
        // default.
        Invoke("DoOpenUpgradeScreen", m_upgradeTutorialDelay);
    }

    public void UpgradePurchased()
    {
        int totalUpgradeLevel = 0;
        foreach(KeyValuePair<int, SurvivorStageProperties> member in LocalPlayer.Instance.team)
        {
            totalUpgradeLevel += member.Value.gunLevel.currentLvl;
        }

        // upgradeScreen is set to null below, so only the first day-2 purchase while the screen is
        // open swaps it for the continue screen.
        if(GetDayNumber == 2 && LocalPlayer.Instance.runsCompleted == 0 && upgradeScreen != null)
        {
            // Remove upgrade screen
            upgradeScreen.gameObject.SetActive(false);
            upgradeScreen = null;
            ShowUpgradeArrows(false);

            // Show final screen
            ShowContinueTutorialScreen();
        }
        else if(GetDayNumber == 3 && LocalPlayer.Instance.runsCompleted == 0)
        {
            // Day 3 purchases re-enable the continue button that ShouldHideContinueButton kept
            // hidden.
            SetContinueButtonEnabled(true);
        }
    }

    public void ShowContinueTutorialScreen()
    {        
        // Invoke and the input disable happen in the same frame, so DoOpenContinueScreen always
        // runs after input is off.
        Invoke("DoOpenContinueScreen", m_continueTutorialDelay);
        GameAppStateManager.Instance.m_input.SetInputEnabled(false); // Because of a timing issue (want to show upgrade screen asap to prevent back press and the like, we do the actual screen setup a little later to faffle with the computation and UI relaying out
    }

    private void DoOpenUpgradeScreen()
    {
        // The same "Screen_TutorialUpgrade" object serves as both the upgrade and the continue
        // screen; only the message text differs.
        upgradeScreen = StageManager.Instance.GetStageView().m_upgradeHUD.transform.Find("Screen_TutorialUpgrade");
        upgradeScreen.gameObject.SetActive(true);
        upgradeScreen.Find("Main Panel/MessageText").GetComponent<Text>().text = TextTableManager.Instance.GetText("$upgrade_day2_message", string.Empty);
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
        ShowUpgradeArrows(true);
    }

    private void DoOpenContinueScreen()
    {
        // UpgradePurchased deactivates this object just before this reactivates it, so
        // upgradeScreen and continueScreen can reference one transform.
        continueScreen = StageManager.Instance.GetStageView().m_upgradeHUD.transform.Find("Screen_TutorialUpgrade");
        continueScreen.gameObject.SetActive(true);
        continueScreen.Find("Main Panel/MessageText").GetComponent<Text>().text = TextTableManager.Instance.GetText("$continue_day2_message", string.Empty);
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);

        StageManager.Instance.GetStageView().ShowContinueArrow(true);
        StageManager.Instance.GetStageView().SetContinueButtonVisible(true);
    }

    public bool ShouldShowAbilityArrow(int slotID)
    {
        // After prestige no arrows show. Before it, only slot 0 on stage 1 (day 2) can show one,
        // and only if the day 2 helper exists and agrees.
        if(PrestigeDone)
        {
            return false;
        }

        if(slotID == 0)
        {
            return LocalPlayer.Instance.currentStage == 1 && m_day2ActiveTutorial && m_day2ActiveTutorial.ShouldShowArrow();
        }

        return false;
    }

    public void SetContinueButtonEnabled(bool enabled)
    {
        // Keeps the ButtonDisable state and the glow in step.
        StageManager.Instance.GetStageView().m_continueButton.GetComponent<ButtonDisable>().SetEnabled(enabled);
        StageManager.Instance.GetStageView().m_continueButtonGlow.SetActive(enabled);
    }

    public void OnSurvivorAddedToTeam(GameObject a_puppet, int a_slot, string a_id)
    {
        // Day 2 has a interlaced tutorial popup, so we hide the other survivors in the mean time with the knowledge that we will unhide them when the upgrade screen is opened
        m_willReadyTeam = true;
        a_puppet.transform.localPosition = new Vector3(0, -1000, 0);
    }

    public void ReadyTeam()
    {
        if(SurvivorGroupManager.Instance == null)
        {
            return;
        }

        // The tagged leader is skipped. Any survivor without a Puppet2D_GlobalControl child is
        // left where it is.
        foreach(Transform survivorTransform in SurvivorGroupManager.Instance.transform)
        {
            if(survivorTransform.CompareTag("Leader"))
            {
                continue;
            }
            
            Puppet2D_GlobalControl puppet2d = survivorTransform.GetComponentInChildren<Puppet2D_GlobalControl>();

            if(puppet2d == null)
            {
                continue;
            }

            puppet2d.transform.localPosition = new Vector3(0, 0, 0);
        }

        m_willReadyTeam = false;
    }

    public void PrestigeCompleted()
    {
        Dictionary<string, object> scriptAttributes = new Dictionary<string, object>();
        scriptAttributes.Add("context", "tutorialPrestigeCompleted");
        scriptAttributes.Add("step", "prestigeDone");
        AnalyticsManager.Instance.CustomEvent("tutorialStepAccomplished", scriptAttributes);
        
        // Schedule notification for free crate
        Dictionary<string, DailyRewardTuning> dailyRewardTuning = TuningManager.Instance.dailyRewardTuning;
        // Dictionary keys are unique, so the free crate notification is scheduled at most once,
        // using that entry's firstTimer.
        foreach(KeyValuePair<string, DailyRewardTuning> pair in dailyRewardTuning)
        {
            if(pair.Key == "free_crate")
            {
                NotificationManager.Instance.ScheduleFreeCrateMessage(pair.Value.firstTimer);
            }
        }
    }

    private void SetMessageText(GameObject a_frontEndScreen, string a_text)
    {
        // A null screen, empty text or a missing MessageText path leaves the screen unchanged. The
        // text is shown upper-cased.
        if(a_frontEndScreen == null || string.IsNullOrEmpty(a_text))
        {
            return;
        }

        Transform messageText = a_frontEndScreen.transform.Find("Main Panel/MessageText");
        if(messageText)
        {
            Text textComponent = messageText.GetComponent<UnityEngine.UI.Text>();
            if(textComponent)
            {
                textComponent.text = a_text.ToUpper();    
            }
        }
    }

    private bool ShouldStartBookTutorial
    {
        get
        {
            // True only after exactly one completed run, while the book tutorial is unfinished.
            return LocalPlayer.Instance.runsCompleted == 1 && (!TutorialSurvivorBook.HasFinishedBookTutorial());
        }
    }

    public bool ShouldStartTeamSelectTutorial
    {
        get
        {
            // The book state is not checked here; IsTeamSelectTutorial adds that check.
            return LocalPlayer.Instance.runsCompleted == 1 && !LocalPlayer.Instance.isOnRun;
        }
    }

    public bool IsTeamSelectTutorial
    {
        get
        {
            return LocalPlayer.Instance.runsCompleted == 1 && TutorialSurvivorBook.HasFinishedBookTutorial() && !LocalPlayer.Instance.isOnRun;
        }
    }

    public string TeamSelectLeader
    {
        get
        {
            return "scientist";
        }
    }

    public bool ShouldStartVanTutorial
    {
        get
        {
            // highestStage is zero-based, so >= 9 means day 10 has been reached. It also requires
            // startingStage still 0 and the base screen showing.
            return LocalPlayer.Instance.highestStage >= 9 && !HasCompletedVanTutorial && ScreenUtils.IsScreen("base_screen");
        }
    }

    public bool IsVanTutorialActive
    {
        get
        {
            // Mirrors ShouldStartVanTutorial, so it is true whenever the van tutorial would start,
            // whether or not the TutorialVan helper exists yet.
            return ShouldStartVanTutorial;
        }
    }

    public bool HasCompletedVanTutorial
    {
        get
        {            
            // A starting stage above 0 is what marks the van tutorial as complete.
            return LocalPlayer.Instance.startingStage > 0;
        }
    }

    public TutorialVan VanTutorial
    {
        get
        {
            return m_tutorialVan;
        }
    }

    // This tutorial coordinations the introduction and subsequent progression of battlefront features since I have to insert battlefront at frontend. Ideally, when there is time, the tutorial shouldn't be coordinating buttons and such.
    public void SetupFrontEnd()
    {                
        // Only the first matching branch runs, in this priority: book, van, team select, fallback.
        // Book and van create their helper once. Team select and the fallback re-apply buttons on
        // every call, with arguments (survivor, van, start).
        if(FinishedTutorial)
        {
            return;
        }

        if(ShouldStartBookTutorial && ScreenUtils.IsScreen("base_screen"))
        {
            if(m_tutorialBook == null)
            {
                SetUpFrontEndButtons(true, false, false);

                GameObject bookTutorial = new GameObject( "book_tutorial" );
                bookTutorial.transform.parent = transform;
                m_tutorialBook = bookTutorial.AddComponent<TutorialSurvivorBook>();
            }
        }
        else if(ShouldStartVanTutorial)
        {
            if(m_tutorialVan == null)
            {
                SetUpFrontEndButtons(false, true, false);

                GameObject vanTutorial = new GameObject( "van_tutorial" );
                vanTutorial.transform.parent = transform;
                m_tutorialVan = vanTutorial.AddComponent<TutorialVan>();
            }
        }
        else if(ShouldStartTeamSelectTutorial && ScreenUtils.IsScreen("base_screen"))
        {
            GameObject frontEnd = SetUpFrontEndButtons(true, false, true);
            Transform bookCompleteScreen = frontEnd.transform.Find("ContextualContentPanel/Screen_TutorialEnd");
            if(bookCompleteScreen != null)
            {
                bookCompleteScreen.gameObject.SetActive(true);
            }
        }
        else if(LocalPlayer.Instance.highestStage < 10 && !HasCompletedVanTutorial && ScreenUtils.IsScreen("base_screen"))
        {
            SetUpFrontEndButtons(true, false, true); // Ensure survivor button is visible
        }
    }

    public void OnVanTutorialCompleted()
    {
        // Enables survivor upgrades, van upgrades and start before checking for the UI root.
        SetUpFrontEndButtons(true, true, true);
        
        GameObject frontEnd = GameObject.Find("UI");
        if(frontEnd == null)
        {
            return;
        }

        // now we have to show HUD buttons since they are hidden when camp overlay is active
        Transform mainPanel = frontEnd.transform.Find(@"ControlPanelFrame/ControlPanel/Panel");
        if(mainPanel != null)
        {
            mainPanel.Find("SettingsButton").gameObject.SetActive(true);
            mainPanel.Find("AchievementsButton").gameObject.SetActive(true);
            mainPanel.Find("CratesButton").gameObject.SetActive(true);
            mainPanel.Find("crate_text").gameObject.SetActive(true);
        }
    }

    public GameObject SetUpFrontEndButtons(bool survivor, bool van, bool start)
    {
        // Returns the "UI" root so callers can look up more under it, or null if it is absent. A
        // missing panel is skipped, but the children inside a found panel are used without checks.
        GameObject frontEnd = GameObject.Find("UI");

        if(frontEnd == null)
        {
            return null;
        }

        // Start Button
        Transform runPanel = frontEnd.transform.Find(@"RunPanelFrame");
        if(runPanel != null)
        {
            runPanel.Find("RunPanel/ContinueButton").GetComponent<ButtonDisable>().SetEnabled(start);
            runPanel.Find("RunPanel/ContinueButton_glow").gameObject.SetActive(start);
        }

        // Van / Survivor upgrade buttons
        Transform subPanel = frontEnd.transform.Find(@"ContextualContentPanel");
        if(subPanel != null)
        {
            subPanel.Find("SurvivorUpgrades").gameObject.SetActive(survivor);            
            subPanel.Find("VanUpgrades").gameObject.SetActive(van);            
        }

        return frontEnd;
    }

    public void BookOpened(SurvivorStatManager a_statManager)
    {
        // Acts only while a book tutorial child exists, storing the stat manager that
        // DismissBookScreen needs later.
        TutorialSurvivorBook bookTutorial = GetComponentInChildren<TutorialSurvivorBook>();
        if(bookTutorial)
        {
            m_statManager = a_statManager;
            m_statManager.SetupForTutorial();
        }
    }

    public void UpgradePurchased(SurvivorStatManager a_statManager)
    {
        TutorialSurvivorBook bookTutorial = GetComponentInChildren<TutorialSurvivorBook>();
        // This overload serves the book tutorial and logs first_level on every purchase while that
        // helper exists.
        if(bookTutorial)
        {
            m_statManager = a_statManager;
            
            Dictionary<string, object> scriptAttributes = new Dictionary<string, object>();
            scriptAttributes.Add("step", "first_level");
            AnalyticsManager.Instance.CustomEvent("tutorial", scriptAttributes);
        }
    }

    public void ShowUpgradeArrows(bool a_show)
    {
        GameObject frontEnd = GameObject.Find("UI");

        Transform layout = frontEnd.transform.Find("InfoPanel/SurvivorUpgradePanel/Layout");
        // Slot 0 maps to UpgradeFrame1, up to slot 4 and UpgradeFrame5. Frames not showing a
        // survivor, or slots missing from the team, are skipped.
        for(int slot = 0; slot < 5; slot++)
        {
            string stringFrame = string.Format("Panel/UpgradeFrame{0}", slot + 1);

            if(!layout.transform.Find(stringFrame+"/has_survivor").gameObject.activeInHierarchy)
            {
                continue;
            }

            if(!LocalPlayer.Instance.team.ContainsKey(slot))
            {
                continue;
            }

            // An arrow shows only when requested and affordable. For example, a cost of 100 with
            // 80 coins keeps it hidden. The PositionAffector is reset either way.
            bool showArrow = (LocalPlayer.Instance.team[slot].gunLevel.upgradeCost <= LocalPlayer.Instance.coins);
            GameObject arrow = layout.transform.Find(stringFrame+"/Arrow").gameObject;
            arrow.SetActive(a_show && showArrow);
            arrow.GetComponent<PositionAffector>().Reset();
        }
    }

    public void DismissBookScreen()
    {
        OpenFrontEndScreen.Instance.DismissTutorialScreen();
        // m_statManager comes from BookOpened or the book UpgradePurchased, so one of those must
        // have run first.
        m_statManager.ShowBackArrow(true);
    }

    private void OnFrontEndMenu(GameEvent.FEScreen menu, bool open)
    {
        // Opening any front-end menu hides the visible modal children, and closing one restores
        // them.
        if(open)
        {
            HideTutorialPopups();
        }
        else
        {
            ShowTutorialPopups();
        }
    }

    private void ShowTutorialPopups()
    {
        // Re-activates exactly the children recorded by HideTutorialPopups, then forgets them.
        foreach(Transform transform in m_restore)
        {
            transform.gameObject.SetActive(true);
        }

        m_restore.Clear();
    }

    private void HideTutorialPopups()
    {
        GameObject modal = GameObject.Find("UI_FrontEndModal");

        foreach(Transform child in modal.transform)
        {
            // Only active children are recorded, so children that were already hidden stay hidden
            // on restore. A second open before a close adds nothing.
            if(child.gameObject.activeSelf == true)
            {
                m_restore.Add(child);
                child.gameObject.SetActive(false);
            }
        }
    }

    public void GemsStoreOpened()
    {
        // Forwards only while the store helper exists, the same test as CrateStarted.
        if(m_storeTutorial != null)
        {
            m_storeTutorial.GemsStoreOpened();
        }
    }
    
    /// <summary>
    /// Day 4 store helper created in OnShowUpgrades.
    /// </summary>
    private TutorialStore m_storeTutorial;
    
    // Vars
    public List<Vector3> m_tutorialZombieLocations;
    /// <summary>
    /// Tracked until the first of them dies or the manager is destroyed.
    /// </summary>
    private List<ZombieControl> m_tutorialZombies;
    /// <summary>
    /// Set when a survivor joins and is parked off screen; ReadyTeam clears it.
    /// </summary>
    private bool m_willReadyTeam;
    public bool m_crateActive;
    /// <summary>
    /// Seconds before the reload tutorial screen opens.
    /// </summary>
    public float m_reloadScreenTimer = 3f;
    /// <summary>
    /// Seconds between disabling input and opening the upgrade or continue screen.
    /// </summary>
    public float m_upgradeTutorialDelay = 1f;
    public float m_continueTutorialDelay = 1f;
    public float m_abilitiesTutorialDelay = 1f;
    public float m_upgradesOverlayDelay = 1f;
    public float m_arrowOnCrateDelay = 2f;

    // Sub tutorials
    private FrontEndPopup m_requestPopup;
    /// <summary>
    /// Set by the book events and read by DismissBookScreen.
    /// </summary>
    private SurvivorStatManager m_statManager;        

    /// <summary>
    /// Wrapped into one 2π period by FixedUpdate.
    /// </summary>
    public float m_accumulator;

    private TutorialFirstRun m_firstRun;
    private TutorialGunUpgrade m_gunUpgrade;    
    private TutorialDay5 m_day5Tutorial;    
    
    private TutorialDay2Ability m_day2ActiveTutorial;    
    
    
    /// <summary>
    /// Set by SkipNightTime and never cleared in this class.
    /// </summary>
    public bool m_isStartStageRequestPending = false;
    
    /// <summary>
    /// Can reference the same transform as continueScreen.
    /// </summary>
    private Transform upgradeScreen = null;
    private Transform continueScreen = null;

    public bool m_shouldShowAbilityArrow = false;



    private TutorialPrestige m_prestigeTutorial;


    private TutorialSurvivorBook m_tutorialBook;

    private TutorialVan m_tutorialVan;

    /// <summary>
    /// Modal children hidden on menu open, waiting to be re-activated on close.
    /// </summary>
    public List<Transform> m_restore = new List<Transform>();    
}

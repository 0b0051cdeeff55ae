/*
 * Runs the front-end UI as one persistent object that opens and closes its child screens by name.
 * m_popups works as a stack. OpenPopup finds a child by name or reuses its open entry, then moves
 * it to the end of the list and to the top of the draw order. When the first popup opens it hides
 * the main screen, and it asks CameraManager for blur. The Dismiss methods pop the last entry and
 * use the flags stored with it to undo the blur and the main-screen hiding. Most Open methods play
 * a UI sound, some check CanUseFrontEnd or another open screen, then they call OpenPopup and set
 * up the screen's component or the Android back button.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class OpenFrontEndScreen : MonoBehaviour
{
    /// <summary>
    /// One entry of the popup stack: the screen object plus the choices made when it opened, which
    /// the Dismiss methods read back. Because this is a struct, a List.Find that matches nothing
    /// returns a default value whose m_popup is null, and OpenPopup uses that to tell a found entry
    /// from a missing one.
    /// </summary>
    private struct PopupStatus
    {
        public GameObject m_popup;
        public bool       m_hideMain;
        /// <summary>
        /// Set to false when the camera was already blurred at opening. Closing a popup stacked
        /// over another blurred one then does not clear the lower one's blur.
        /// </summary>
        public bool       m_blurOn;
    }

    private static OpenFrontEndScreen _instance;
    public StoreScreen                m_crateStore;
    public CrateInfoScreen            m_crateInfo;
    public SurvivorStatManager        m_statManager;
    public VanUpgradeScreen           m_vanUpgrade;

    public SceneFader sceneFader;
    /// <summary>
    /// Every use checks this for null except PrestigeCancelled.
    /// </summary>
    public MainScreen m_mainScreen;
    public CrateScreen m_crateScreen;
    /// <summary>
    /// While this holder is active in the hierarchy, dismissing the last popup leaves the Android
    /// back button as it was.
    /// </summary>
    public GameObject m_crateHolder;

    /// <summary>
    /// Open popups in opening order. The last entry is the topmost one, and dismissing removes from
    /// the end.
    /// </summary>
    private List<PopupStatus> m_popups = new List<PopupStatus>();

    public Material greyscaleMat;

    /// <summary>
    /// Searches the scene the first time it is read before Awake has set _instance. If no such
    /// object exists it logs an error and still returns null.
    /// </summary>
    public static OpenFrontEndScreen Instance
    {
        get
        {
            if ( _instance == null )
            {
                _instance = GameObject.FindObjectOfType<OpenFrontEndScreen>();

                if ( _instance == null )
                    Debug.LogError( "Missing OpenFrontEndScreen gameobject" );
            }

            return _instance;
        }
    }

    private SurvivorStarUpgradeController m_star;

    /// <summary>
    /// Keeps the first instance alive across scene loads and destroys the GameObject of any later
    /// duplicate, such as the copy placed in a newly loaded scene.
    /// </summary>
    private void Awake()
    {
        if(_instance == null || _instance == this)
        {
            _instance = this;
            GameObject.DontDestroyOnLoad(this);

            // Remove Camera for UI so we don't use custom shaders
            GetComponent<Canvas>().worldCamera = null;
            // Searches the whole loaded scene, so the controller may sit on a different object.
            m_star = GameObject.FindObjectOfType<SurvivorStarUpgradeController>();
        }
        else if (this != _instance)
        {
            GameObject.Destroy(gameObject);
        }
    }

    public bool HasActivePopup
    {
        get { return m_popups.Count > 0; }
    }

    public SurvivorStarUpgradeController StarController
    {
        get
        {
            // If the scene search found nothing, or the found controller has since been destroyed,
            // the property looks for one on this object instead. It retries on each read while the
            // result is still null.
            if(m_star == null)
            {
                m_star = GetComponent<SurvivorStarUpgradeController>();
            }
            return m_star;
        }
    }

    /// <summary>
    /// Matches on the GameObject names of entries in the stack, so a screen that is active but was
    /// not opened through OpenPopup is not reported.
    /// </summary>
    public bool IsScreenOpen(string a_name)
    {
        foreach ( PopupStatus i in m_popups )
        {
            if ( i.m_popup.name == a_name )
                return true;
        }

        return false;
    }

    /// <summary>
    /// OpenPopup closes an open sub-menu before it opens one of these names, so sub-menus replace
    /// each other instead of stacking.
    /// </summary>
    private bool IsSubMenu(string a_name)
    {
        return a_name == "Screen_CrateStore" ||
               a_name == "Screen_Settings" ||
               a_name == "Screen_Achievements" ||
               a_name == "Screen_VanUpgrades" ||
               a_name == "Screen_Leaderboards" ||
               a_name == "Screen_Announcements" ||
               a_name == "Screen_Daily" ||
               a_name == "Screen_TournamentRewards" ||
               a_name == "Screen_TournamentLeaderboards" ||
               a_name == "Screen_TournamentResults";
    }

    /// <summary>
    /// This list differs from the sub-menu list: Screen_Prestige is included here and the
    /// tournament screens are not.
    /// </summary>
    private bool IsContinueScreen(string a_name)
    {
        return a_name == "Screen_CrateStore" ||
                a_name == "Screen_Settings" ||
                a_name == "Screen_Achievements" ||
                a_name == "Screen_VanUpgrades" ||
                a_name == "Screen_Prestige" ||
                a_name == "Screen_Leaderboards" ||
                a_name == "Screen_Announcements" ||
                a_name == "Screen_Daily";
    }

    /// <summary>
    /// Looks at every entry in the stack, not only the top one.
    /// </summary>
    public bool HasContinueScreen()
    {
        foreach ( PopupStatus i in m_popups )
        {
            if ( IsContinueScreen( i.m_popup.name ) )
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the GameObject of the top entry, which is the requested screen. Example: with the
    /// stack [Screen_Achievements], opening Screen_Settings first removes and hides
    /// Screen_Achievements, since both are sub-menus, and turns blur off. It then finds no entry
    /// for Screen_Settings, builds one and leaves the stack as [Screen_Settings].
    /// </summary>
    public GameObject OpenPopup( string a_name, bool a_hideMain = true, bool a_bBlurOn = true )
    {
        // The main screen is hidden only for the first popup of a stack, and not while the crate
        // holds survivors.
        if ( m_popups.Count == 0 && m_mainScreen && a_hideMain && !GameAppStateManager.Instance.m_crate.HasSurvivors )
        {
            m_mainScreen.Hide();
        }

        if(a_name.Contains("Tutorial"))
        {
            SoundManager.Instance.PlaySfxUI( SfxUIEvent.Tutorial_PopUp );
        }

        if ( IsSubMenu( a_name ) )
        {
            // Reopening a sub-menu that is already open also lands here. Its entry is removed,
            // then rebuilt below instead of being moved to the top.
            PopupStatus currentPopup = m_popups.Find( x => IsSubMenu( x.m_popup.name ) );

            if ( currentPopup.m_popup != null )
            {
                m_popups.Remove( currentPopup );
            
                currentPopup.m_popup.SetActive( false );
                CameraManager.Instance.BlurOff( 0 );
            }
        }

        PopupStatus popup = m_popups.Find( x => x.m_popup.name == a_name );

        // For a screen already open, Remove and Add move the entry to the end of the stack with
        // its original hideMain and blur flags. SetAsLastSibling then draws it above the other
        // children.
        if ( popup.m_popup != null )
        {
            m_popups.Remove( popup );
            m_popups.Add( popup );

            popup.m_popup.SetActive( true );
            popup.m_popup.transform.SetAsLastSibling();
            
        }
        else
        {
            // The screen must be a child of this object with this name. If it is missing, Find
            // returns null and the .gameObject access throws.
            popup.m_popup  = transform.Find( a_name ).gameObject;
            popup.m_hideMain = a_hideMain;
            // Records blur as off when the camera is already blurred, and otherwise keeps
            // a_bBlurOn. With no CameraManager the argument is kept, though the BlurOn call below
            // then does nothing.
            popup.m_blurOn = CameraManager.Instance != null ? CameraManager.Instance.IsBlurred() ? false : a_bBlurOn : a_bBlurOn;
            m_popups.Add( popup );
            
            m_popups[m_popups.Count - 1].m_popup.SetActive( true );
            m_popups[m_popups.Count - 1].m_popup.transform.SetAsLastSibling();
        }

        // For a reopened entry this uses the flag stored when it was first opened, not a_bBlurOn.
        if ( CameraManager.Instance && popup.m_blurOn )
        {
            CameraManager.Instance.BlurOn( 0 );
        }

        return m_popups[m_popups.Count - 1].m_popup;
    }

    public void OpenAdReturnPopUp( string a_name, bool a_hideMain = true, bool a_bBlurOn = true )
    {
        OpenPopup( a_name, a_hideMain, a_bBlurOn );
    }

    /// <summary>
    /// Pops the top popup and reverses what opening it did, using the flags saved in its entry. It
    /// does nothing when the stack is empty. Whenever the popped entry had turned blur on, every
    /// branch below turns it off again. The branches differ only in the main screen: it is never
    /// shown while a stage is playing, and otherwise it is shown only when the stack is empty or
    /// holds just Screen_TutorialEnd, the popped popup had hidden it, and the crate has no
    /// survivors.
    /// </summary>
    public void DismissScreen()
    {
        if ( HasActivePopup )
        {
            SoundManager.Instance.PlaySfxUI( SfxUIEvent.Main_Menu_DismissScreen_ButtonPress);

            // The flags are read before RemoveAt because the entry is gone afterwards.
            bool hideMain = m_popups[m_popups.Count - 1].m_hideMain;
            bool blur = m_popups[m_popups.Count - 1].m_blurOn;

            m_popups[m_popups.Count - 1].m_popup.SetActive( false );
            m_popups.RemoveAt( m_popups.Count - 1 );

            if (m_popups.Count == 0 && TutorialManager.Instance != null)      
            {
                TutorialManager.Instance.SetupFrontEnd();
            }

            // True when no popups remain, or when only
            // Screen_TutorialEnd remains.
            bool noPopupsLeft = this.m_popups.Count == 0 || (this.m_popups.Count == 1 && this.m_popups[ 0 ].m_popup.name == "Screen_TutorialEnd");

            if ( StageManager.Instance != null && StageManager.Instance.m_data.IsStagePlaying )
            {
                if ( CameraManager.Instance && blur )
                {
                    CameraManager.Instance.BlurOff( 0 );
                }
            }
            else if ( noPopupsLeft && m_mainScreen && hideMain )
            {
                if ( CameraManager.Instance && blur )
                {
                    CameraManager.Instance.BlurOff( 0 );
                }

                if ( !GameAppStateManager.Instance.m_crate.HasSurvivors )
                    m_mainScreen.Show();
            }
            else if ( CameraManager.Instance && blur )
            {
                CameraManager.Instance.BlurOff( 0 );
            }

            // Once the stack is empty and the crate holder is hidden, the back button is set as
            // follows: the flashing prompt while the van tutorial is active, pause during a
            // playing stage, and the exit prompt otherwise.
            if ( m_popups.Count == 0 && !m_crateHolder.activeInHierarchy )
            {
                // A missing TutorialManager is treated as no van tutorial being active.
                if ( TutorialManager.Instance == null || !TutorialManager.Instance.IsVanTutorialActive )
                {
                    // Hack for tutorial android back
                    if ( StageManager.Instance && StageManager.Instance.m_data.IsStagePlaying )
                    { 
                        AndroidBackButton.Instance.Register_Pause();
                    }
                    else
                    {
                        AndroidBackButton.Instance.Register_ShowExitGamePrompt(); 
                    }
                }
                else
                {
                    AndroidBackButton.Instance.Register_Flashing_Prompt();
                }
            }
        }
    }

    /// <summary>
    /// Pops the top popup in the same way as DismissScreen, but calls GameplayShow instead of Show.
    /// It ignores stage and survivor state, always applies the blur flag, and leaves the Android
    /// back button unchanged.
    /// </summary>
    public void DismissInGameScreen(bool tutorialSFX = false)
    {
        if ( HasActivePopup )
        {
            SoundManager.Instance.PlaySfxUI( tutorialSFX ? SfxUIEvent.Tutorial_PopUpExit : SfxUIEvent.Main_Menu_Buttonpress);

            bool hideMain = m_popups[m_popups.Count - 1].m_hideMain;
            bool blur = m_popups[m_popups.Count - 1].m_blurOn;

            m_popups[m_popups.Count - 1].m_popup.SetActive( false );
            m_popups.RemoveAt( m_popups.Count - 1 );

            // As in DismissScreen, SetupFrontEnd is called only when TutorialManager.Instance
            // exists.
            if (m_popups.Count == 0 && TutorialManager.Instance != null)      
            {
                TutorialManager.Instance.SetupFrontEnd();
            }

            bool noPopupsLeft = this.m_popups.Count == 0 || (this.m_popups.Count == 1 && this.m_popups[0].m_popup.name == "Screen_TutorialEnd");

            if ( noPopupsLeft && m_mainScreen && hideMain )
            {
                m_mainScreen.GameplayShow();
            }

            if ( CameraManager.Instance && blur )
            {
                CameraManager.Instance.BlurOff( 0 );
            }
        }
    }

    public void DismissTutorialScreen()
    {
        DismissInGameScreen(true);
    }

    /// <summary>
    /// Empties the stack with no sound, main-screen restore, tutorial setup or back-button change.
    /// It turns blur off whether or not any entry had turned it on.
    /// </summary>
    public void DismissAllScreens()
    {
        while ( HasActivePopup )
        {
            m_popups[m_popups.Count - 1].m_popup.SetActive( false );
            m_popups.RemoveAt( m_popups.Count - 1 );
        }

        if ( CameraManager.Instance )
        {
            CameraManager.Instance.BlurOff( 0 );
        }
    }

    /// <summary>
    /// Checks only the direct children of this object that are active in the hierarchy and tagged
    /// modal_prompt, whether or not they were opened through OpenPopup.
    /// </summary>
    public bool HasActiveModalPrompt()
    {
        foreach ( Transform i in transform )
        {
            GameObject child = i.gameObject;
            if(((child.activeInHierarchy) == true) && (child.CompareTag("modal_prompt") == true)) { return true; }
        }

        return false;
    }

    /// <summary>
    /// This call is refused while the survivor upgrades screen is open, and
    /// OpenSurvivorUpgradesScreen is refused while this screen is open, so these two calls never
    /// stack the two screens.
    /// </summary>
    public void OpenVanUpgradesScreen()
    {
        if(Instance.IsScreenOpen("Screen_SurvivorUpgrades")) { return; }
        SoundManager.Instance.PlaySfxUI( SfxUIEvent.Van_Screen_ButtonPress);
        OpenPopup( "Screen_VanUpgrades" );
    }

    /// <summary>
    /// The survivor is selected even when the screen is already active, in which case OpenPopup is
    /// skipped. An empty name is passed to SelectSurvivor as it is.
    /// </summary>
    public void OpenSurvivorUpgradesScreen(string survivor = "")
    {
        if(!GameAppStateManager.Instance.CanUseFrontEnd) { return; }

        if(Instance.IsScreenOpen("Screen_VanUpgrades")) { return;  }

        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Survivor_Screen_ButtonPress);

        GameObject statsObj = transform.Find("Screen_SurvivorUpgrades").gameObject;
        statsObj.GetComponentInChildren<SurvivorStatManager>().SelectSurvivor(survivor, true); 

        if(false == statsObj.activeInHierarchy)
        {
            OpenPopup( "Screen_SurvivorUpgrades" );
        }
        
    }

    public void OpenCrateScreen()
    {
		// Cannot exit main if we are in tutorial and we click on crate screen
        if ( !GameAppStateManager.Instance.CanUseFrontEnd )
            return; 

		// During the tutorial's crate step, the current top popup is dismissed and the crate
		// button press is reported before the store opens.
		if ( TutorialManager.Instance && TutorialManager.Instance.CrateStarted )
		{
			DismissScreen();
			MessengerManager.OnCrateButtonPressed(true);
		}

        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress); 
        
        // The returned store is switched to its crate view after it becomes the top popup.
        GameObject crateStore = OpenPopup( "Screen_CrateStore" );

        if ( crateStore != null )
        {
            StoreScreen store = crateStore.GetComponent<StoreScreen>();
            if ( store != null )
            {
                store.SetCrateView();
            }
        }
    }

    /// <summary>
    /// Works through the serialized m_crateStore rather than the object OpenPopup returns. Nothing
    /// opens when that reference or its StoreScreen is missing, or when the gems view is already
    /// open, and the premium view is set only after the popup is active.
    /// </summary>
    public void OpenDiamondScreen()
    {
        if ( m_crateStore != null )
        {
            StoreScreen store = m_crateStore.GetComponent<StoreScreen>();
            if ( store != null )
            {
                if ( !store.IsGemsStoreOpen() )
                {
                    SoundManager.Instance.PlaySfxUI( SfxUIEvent.Main_Menu_Buttonpress ); 
                    GameObject crateStore = OpenPopup( "Screen_CrateStore" );
                    store.SetPremiumView();
                }
            }
        }
    }

    public void OpenAchievementsScreen()
    {
        if (!GameAppStateManager.Instance.CanUseFrontEnd) return;

        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress); 
        OpenPopup( "Screen_Achievements" );
    }

    public void OpenTournamentRewardsScreen()
    {
        if (!GameAppStateManager.Instance.CanUseFrontEnd) return;

        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        OpenPopup( "Screen_TournamentRewards" );
    }

    public void OpenCrateUpsellPrompt(string item)
    {
        SoundManager.Instance.PlaySfxUI( SfxUIEvent.Main_Menu_Buttonpress);
        // The prompt is opened before m_upsellItem is set on its UpsellPromptScreen component.
        GameObject go = OpenPopup( "Screen_UpsellCratePrompt" );
        UpsellPromptScreen upsellScreen = go.GetComponent<UpsellPromptScreen>();

        upsellScreen.m_upsellItem = item;
    }


    public void OpenPrestigeUpsellPrompt()
    {
        SoundManager.Instance.PlaySfxUI( SfxUIEvent.Main_Menu_Buttonpress);
        OpenPopup("Screen_UpsellPrestigePrompt");
    }

    public void OpenVanUpsellPrompt()
    {
        OpenPopup("Screen_UpsellVanPrompt");
    }

    public void OpenTreasureZombieUpsellPrompt(int currency = -1)
    {
        SoundManager.Instance.PlaySfxUI( SfxUIEvent.Main_Menu_Buttonpress);
        // Opened without blur. The default currency of -1 is passed to SetCoinRewardText
        // unchanged, and only when the screen has that component.
        GameObject go = OpenPopup("Screen_UpsellTreasureZombiePrompt", true, false);

        if (go != null && go.GetComponent<UpsellTreasureZombiePromptScreen>() !=  null)
        {
            go.GetComponent<UpsellTreasureZombiePromptScreen>().SetCoinRewardText(currency);
        }
    }

    public void OpenTreasureZombieAdReturnPrompt()
    {
        SoundManager.Instance.PlaySfxUI( SfxUIEvent.Main_Menu_Buttonpress);
        // The ad-return wrapper only forwards to OpenPopup, and afterwards the back button is
        // pointed at dismissing the reward.
        OpenAdReturnPopUp("Screen_UpsellTreasureZombieResume", true, false);
        AndroidBackButton.Instance.Register_DismissTreasureZombieReward();
    }

    public void OpenAutoPlayPlusPopup()
    {
        SoundManager.Instance.PlaySfxUI( SfxUIEvent.Main_Menu_Buttonpress);
        // This popup and the unlocked one below neither hide the main screen nor blur, and they
        // make the back button dismiss the screen.
        OpenPopup("Screen_AutoPlayPlus", false, false);
        SubscribeDismissScreen();
    }

    public void OpenAutoPlayPlusUnlockedPopup()
    {
        SoundManager.Instance.PlaySfxUI( SfxUIEvent.Main_Menu_Buttonpress);
        OpenPopup("Screen_AutoPlayPlusUnlocked", false, false);
        SubscribeDismissScreen();
    }

    public void OpenSettingsScreen()
    {
        if ( !GameAppStateManager.Instance.CanUseFrontEnd )
            return;
           
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress); 
        OpenPopup("Screen_Settings");
        SubscribeDismissScreen();
    }

    public void OpenPrestigeScreen()
    {
        if (!GameAppStateManager.Instance.CanUseFrontEnd) return;

        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        OpenPopup("Screen_Prestige");    
    }

    public void OpenReloadTutorialScreen()
    {
        SoundManager.Instance.PlaySfxUI( SfxUIEvent.Tutorial_PopUp);
        OpenPopup("Screen_TutorialReload", false, true);
    }

    public void OpenPauseScreen()
    {
        SoundManager.Instance.PlaySfxUI( SfxUIEvent.Gameplay_Pause);
        OpenPopup( "Screen_Pause", false, true );
        // The back button resumes the game rather than dismissing the popup.
        AndroidBackButton.Instance.Register_Resume();
    }

    public void OpenErrorScreen( string a_heading, string a_message )
    {
        // Both texts are shown upper-cased, and a pause is requested only after the popup exists
        // and only when a gameplay state manager is present.
        GameObject errorPopup = OpenPopup( "Screen_Error", false, true );
        if (errorPopup)
        {
            ErrorPopup ep = errorPopup.GetComponent<ErrorPopup>();
            ep.ShowPopup( a_heading.ToUpper(), a_message.ToUpper() );

            // request pause
            if (GameplayStateManager.Instance != null)
            {
                GameplayStateManager.Instance.RequestIngamePause();
            }
        }
    }

    public void OpenAnnounceScreen( string a_heading, string a_message )
    {
        // Reuses the ErrorPopup component on a separate screen, with the same upper-casing and
        // pause request.
        GameObject announcePopup = OpenPopup( "Screen_Announce", false, true );
        if(announcePopup)
        {
            ErrorPopup ep = announcePopup.GetComponent<ErrorPopup>();
            ep.ShowPopup( a_heading.ToUpper(), a_message.ToUpper() );

            // request pause
            if (GameplayStateManager.Instance != null)
            {
                GameplayStateManager.Instance.RequestIngamePause();
            }
        }
    }

    public void OpenRatePrompt()
    {
        OpenPopup("Screen_RatePrompt");
    }

    /// <summary>
    /// Both prompt overloads open the same Screen_Prompt object, so a second prompt moves and
    /// reconfigures the first instead of stacking a new copy. Callers get the object back as a
    /// handle to it.
    /// </summary>
    public GameObject OpenPromptScreen( string a_heading, string a_message, string a_button1, ButtonPressedHandler a_del1, string a_button2, ButtonPressedHandler a_del2 )
    {
        GameObject promptScreen = OpenPopup( "Screen_Prompt", false, true );
        if(promptScreen)
        {
            PromptScreen prompt = promptScreen.GetComponent<PromptScreen>();
            prompt.ShowPrompt(a_heading,a_message,a_button1,a_del1,a_button2,a_del2);
        }

        return promptScreen;
    }

    public GameObject OpenPromptScreen( string a_heading, string a_message, string a_button1, ButtonPressedHandler a_del1 )
    {
        GameObject promptScreen = OpenPopup( "Screen_Prompt", false, true );
        if(promptScreen)
        {
            PromptScreen prompt = promptScreen.GetComponent<PromptScreen>();
            prompt.ShowPrompt(a_heading,a_message,a_button1,a_del1);
        }

        return promptScreen;
    }

    public GameObject m_teamSelectScreen;
    public void OpenTeamSelectScreen()
    {
        SoundManager.Instance.PlaySfxUI( SfxUIEvent.Main_Menu_Buttonpress); 
    }

    public void OpenCrateInfoScreen()
    {
        SoundManager.Instance.PlaySfxUI( SfxUIEvent.Main_Menu_Buttonpress);
        OpenPopup("Screen_CrateInfo");
    }

    /// <summary>
    /// With no popup open, the main screen is hidden and then shown again, which runs both
    /// transitions in turn.
    /// </summary>
    public void PrestigeCancelled()
    {
        // THERE IS NO OTHER SCREENS, do some stuff
        if(m_popups.Count == 0)
        {
            Instance.m_mainScreen.Hide();
            Instance.m_mainScreen.Show();
        }
    }

    public void OpenLeaderboardsScreen()
    {
        if (!GameAppStateManager.Instance.CanUseFrontEnd) return;

        SoundManager.Instance.PlaySfxUI( SfxUIEvent.Main_Menu_Buttonpress); 
        OpenPopup("Screen_Leaderboards");
    }

    public void OpenTournamentLeaderboards()
    {
        if (!GameAppStateManager.Instance.CanUseFrontEnd) return;

        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        OpenPopup("Screen_TournamentLeaderboards");
    }

    public void OpenTournamentResults()
    {
        if (!GameAppStateManager.Instance.CanUseFrontEnd) return;

        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        OpenPopup("Screen_TournamentResults");
    }

    public void OpenAnnouncements()
    {
        if (!GameAppStateManager.Instance.CanUseFrontEnd) return;

        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        OpenPopup("Screen_Announcements");
    }

    public void OpenDaily()
    {
        if (!GameAppStateManager.Instance.CanUseFrontEnd) return;

        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        OpenPopup("Screen_Daily");
    }

    /// <summary>
    /// Shared by the screens whose back button should simply dismiss the top popup.
    /// </summary>
    private void SubscribeDismissScreen()
    {
        AndroidBackButton.Instance.Register_DismissScreen();
    }
}

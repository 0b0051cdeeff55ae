using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/**
 * @brief Manages all the visual elements of the stage state.
 */
public class StageView : MonoBehaviour
{
  public struct HideShowTransition
  {
    public UITransitionBetweenPoints m_hide;
    public UITransitionBetweenPoints m_show;
  };

  /** 
   * @brief The game object with all the info panels on it.
   */
  [Header( "HUD Sections" )]
  public GameObject m_infoPanel;

  /**
   * @brief The game object containing everything the player sees when in game.
   */
  public GameObject m_inGameHUD;
  private FooterSlideAnim m_inGameBottomBarAnim;
  private GameObject m_stageInfoPanel;
  private ScaleIn m_dayProgressAnim;
  private List<ScaleIn> m_currencyAnims;

  /**
   * @brief The game object holding everything associated with the pre-stage.
   */
  public GameObject m_preStageHUD;

  /** 
   * @brief Game object containing everything associated with the header.
   **/
  public GameObject m_headerHUD;

  /** 
   * @brief The game object holding data associated with the upgrade hud.
   **/
  public GameObject m_upgradeHUD;
  private List<BounceIn> m_bounce;

  /**
   * @brief The game object containing all the buttons to control the game.
   */
  public GameObject m_controlHUD;
  private FooterSlideAnim m_controlHUDAnim;

  /**
   * @brief The prestige button holder object. The reference used is a fallback for the tutorial.
   */
  [Header( "Flee Button" )]
  public GameObject m_fleeHolder;

  /**
   * @brief The flee button
   */
  public Button m_fleeButton;

  /**
   * @brief The overlay text to tell the player when the flee button comes available
   */
  public Text m_fleeButtonOverlayText;

  /** 
   * @brief Tutorial overlay to tell the user where to reload
   **/
  [Header( "Tutorial Overlays" )]
  public GameObject m_reloadTutorialOverlay;

  /** 
   * @brief Tutorial overlay to explain upgrades
   **/
  public GameObject m_upgradesTutorialOverlay;

  /**
   * @brief Tutorial overlay to explain prestige
   */
  public GameObject m_prestigeTutorialOverlay;

  /** 
   * @brief Overlay to explain the store tutoral.
   **/
  public GameObject m_storeTutorialOverlay;

  /**
   * @brief Top overlay used during tutorials.
   */
  public GameObject m_topOverlay;

  /** 
   * @brief Holds all visible elements used during tutorials.
   */
  public GameObject m_fullOverlay;


  /**
   * @brief Top element of the overlay for the front end screen.
   */
  public GameObject m_abilitiesTopOverlay;

  /**
   * @brief Bottom element of the overlay for the front end screen.
   *
   */
  public GameObject m_abilitiesBottomOverlay;

  // CONTINUE BUTON
  [Header( "Other Buttons" )]
  public GameObject m_continueButton;
  /**
   * @brief The glow animation object for the continue button
   */
  public GameObject m_continueButtonGlow;

  public GameObject m_cratesButton;
  public GameObject m_settingsButton;
  public GameObject m_achievementsButton;
  public GameObject m_leaderboardsButton;
  public GameObject m_announcementsButton;
  public GameObject m_dailyButton;
  [Header( "" )]
  public GameObject m_autoPlayButtonInGame;
  public GameObject m_autoPlayPlusButtonInGame;

  /// Upgrades
  public GameObject m_upgradesPanel;

  public Text m_prestigeEarned;

  private FrontEndModal m_frontEndModal;

  /**
   * @brief Called on initialisation
   */
  void Awake()
  {
    // Find all the panels
    m_stageInfoPanel = m_inGameHUD.transform.Find( "StageInfoPanel" ).gameObject;
    // Awake relies on these child names. If one is renamed, Find returns null and the .gameObject
    // access throws.
    GameObject abiltyBar = m_inGameHUD.transform.Find( "Abilities Bar" ).gameObject;

    GameObject dayProgress = m_inGameHUD.transform.Find( "DayProgressPanel" ).gameObject;
    GameObject currency = m_inGameHUD.transform.Find( "CurrencyPanel" ).gameObject;

    // Add the FooterSlideAnim component to the panels that we need
    m_inGameBottomBarAnim = abiltyBar.AddComponent<FooterSlideAnim>();
      
    // The animation components are added at runtime and are not expected on the prefab.
    m_dayProgressAnim = dayProgress.AddComponent<ScaleIn>();
    m_currencyAnims = new List<ScaleIn>();
    for( int i = 0; i < currency.transform.childCount; i++ )
    {
      // Adds one ScaleIn per direct child of CurrencyPanel present at Awake. Children added later
      // are not animated.
      m_currencyAnims.Add( currency.transform.GetChild( i ).gameObject.AddComponent<ScaleIn>() );
    }

    // Ref
    m_controlHUDAnim = m_controlHUD.GetComponent<FooterSlideAnim>();

    // Just hide everything
    m_controlHUDAnim.Hide();

    m_bounce = new List<BounceIn>();
    // FindObjectsOfType only finds active objects, so a BounceIn that is inactive at Awake is
    // never shown or hidden by this view.
    m_bounce.AddRange( FindObjectsOfType<BounceIn>() );
    foreach( var bounce in m_bounce )
    {
      bounce.SetFrame();
    }

    m_frontEndModal = FindObjectOfType<FrontEndModal>();

    // The screen starts black. OnRunBegin fades it out, and during the initial tutorial
    // FadeInTutorialIntro does so instead.
    UIManager.Instance.m_screenFade.gameObject.GetComponent<RawImage>().color = Color.black;
  }

  /**
   * @brief Runs on destruction.
   */
  void OnDestroy()
  {
  }

  /**
   * @brief Function to run when a run is about to begin
   */
  public void OnRunBegin( float a_transitionTime )
  {
    m_inGameHUD.SetActive( false );

    // When the initial tutorial is ready, every HUD stays hidden and the screen stays black.
    bool fadeIn = TutorialManager.Instance? TutorialManager.Instance.ReadyForInitialTutorial : false;

    m_preStageHUD.SetActive( !fadeIn );
    m_upgradeHUD.SetActive( !fadeIn );
    m_controlHUD.SetActive( !fadeIn );
    m_headerHUD.SetActive( !fadeIn );

    if( !fadeIn ) UIManager.Instance.m_screenFade.FadeOut( a_transitionTime );

    // A duration of 0 applies the vignette at once.
    UIManager.Instance.m_vignetteFade.FadeIn( 0f );
  } // End of OnRunBegin()

  public void OnRunFinish( float a_transitionTime )
  {
    UIManager.Instance.m_screenFade.FadeIn( a_transitionTime );
  }

  public void OnRunReset( float a_transitionTime )
  {
    UIManager.Instance.m_screenFade.FadeIn( a_transitionTime );
  }

  /** 
   * @brief Function to run when the prestage is about to be entered
   */
  public void OnEnterPreStage( float a_transitionTime )
  {
    // Nothing is shown during the initial tutorial.
    if( TutorialManager.Instance != null && TutorialManager.Instance.ReadyForInitialTutorial )
      return;

    if( !m_preStageHUD.activeInHierarchy )
    {
      m_preStageHUD.SetActive( true );
    }

    if( !m_headerHUD.activeInHierarchy )
    {
      m_headerHUD.SetActive( true );
    }

    if( !m_controlHUD.activeInHierarchy )
    {
      m_controlHUD.SetActive( true );
    }
  } // End of OnEnterPreStage()

  /**
   * @brief Function to run when the prestage has been exited and the stage is about to be entered.
   */
  public void OnExitPreStage( float a_transitionTime )
  {
    if( TutorialManager.Instance.ReadyForInitialTutorial )
      return;

    m_preStageHUD.SetActive( false );
    m_headerHUD.SetActive( false );
    // The control HUD slides out instead of being deactivated.
    m_controlHUDAnim.Hide();

    // The coroutine runs on this MonoBehaviour, so disabling the view stops it before the upgrade
    // HUD is turned off.
    StartCoroutine( HideUpgrades( a_transitionTime ) );
  }

  public void OnStagePreReset( float a_transitionTime )
  {
    m_inGameBottomBarAnim.Hide();
  }

  public void OnStageReset( float a_transitionTime )
  {
    UIManager.Instance.m_screenFade.FadeIn( a_transitionTime );
  }

  public void OnStageResetFinish( float a_transitionTime )
  {
    m_inGameHUD.SetActive( false );
    if ( !TutorialManager.Instance.ReadyForInitialTutorial )
    {
      m_preStageHUD.SetActive( true );
      m_controlHUD.SetActive( true );
      m_headerHUD.SetActive( true );
      m_upgradeHUD.SetActive( true );
      m_upgradeHUD.GetComponentInChildren<SurvivorUpgradeHUD>().EnableHUDForActiveSurvivors();
      CameraManager.Instance.BlurOn( a_transitionTime );
      foreach ( var bounce in m_bounce )
      {
        bounce.Show();
      }
      // The animation is created only to read its final key time.
      Transition< Vector2 >.Keyframe< Vector2 >[] footerEnterAnim = TransistionEditor.Instance.CreateFooterEnterAnim( Vector2.one, 0f );
      // The footer waits 0.2 s per team member plus the enter animation. With 3 members and a last
      // key at 0.5 s, that is 0.6 + 0.5 = 1.1 s.
      float footerWaitTime = ( LocalPlayer.Instance.team.Count * 0.2f ) + footerEnterAnim[ footerEnterAnim.Length - 1 ].m_time;
      m_controlHUDAnim.m_delayTime = footerWaitTime;
      m_controlHUDAnim.Show();
    }

    UIManager.Instance.m_screenFade.FadeOut( a_transitionTime );
    UIManager.Instance.m_vignetteFade.FadeIn( 0f );
  }

  public void OnShowUpgrades( float a_transitionTime )
  {
    TutorialManager.Instance.OnShowUpgrades();

    SetContinueButtonVisible( !TutorialManager.Instance.ShouldHideContinueButton );
    ShowPrestigeButton( TutorialManager.Instance.ShouldShowPrestigeButton );
    UpdateAutoButton();
    UpdateFleeButton();

    // Calculate prestige
    int prestigeLevelReward = MathExtensions.RoundAwayFromZeroToInt( LocalPlayer.Instance.prestigeLevelReward * VanArtifactManager.GetPrestigeLevelBonus() );
    int prestigeBossReward = MathExtensions.RoundAwayFromZeroToInt( LocalPlayer.Instance.prestigeBossReward * VanArtifactManager.GetPrestigeBossBonus() );
    string prestigeAmount = TuningManager.Instance.currencyTuning.Convert(LocalPlayer.Instance.prestigeBossReward +
                      LocalPlayer.Instance.prestigeLevelReward +
                      prestigeLevelReward +
                      prestigeBossReward
                      );
    // The earned text is set even during the tutorial, before the early return.
    m_prestigeEarned.text = string.Format( "(+{0})", prestigeAmount );

    // In the tutorial we only want to access the gameobjects that we need.
    if( TutorialManager.Instance.ReadyForInitialTutorial )
      return;

    m_upgradeHUD.SetActive( true );
    m_upgradeHUD.GetComponentInChildren< SurvivorUpgradeHUD >().EnableHUDForActiveSurvivors();
    CameraManager.Instance.BlurOn( a_transitionTime );
    foreach ( var bounce in m_bounce )
    {
      bounce.Show();
    }

    if( !m_headerHUD.activeInHierarchy )
    {
      m_headerHUD.SetActive( true );
    }

    if( !m_preStageHUD.activeInHierarchy )
    {
      m_preStageHUD.SetActive( true );
    }

    Transition< Vector2 >.Keyframe< Vector2 >[] footerEnterAnim = TransistionEditor.Instance.CreateFooterEnterAnim( Vector2.one, 0f );
    float footerWaitTime = ( LocalPlayer.Instance.team.Count * 0.2f ) + footerEnterAnim[ footerEnterAnim.Length - 1 ].m_time;

    if( !m_controlHUD.activeInHierarchy )
    {
      m_controlHUD.SetActive( true );
    }
    m_controlHUDAnim.m_delayTime = footerWaitTime;
    m_controlHUDAnim.Show();


    if( TutorialManager.Instance.PrestigeDone )
    {
      // Passing true disables the continue button. It is disabled only after the prestige tutorial
      // and while auto play plus is active.
      SetEnableContinueButton( AIManager.Instance.AutoPlayPlusActive );
    }

    if( ! AIManager.Instance.AutoPlayPlusActive )
    {
      // The failure popup shows only when the last stage played was not won and no wave was
      // beaten.
      if( ( StageManager.Instance.m_data.m_lastStagePlayed != StageManager.Instance.m_data.m_lastStageWon )
          && !StageManager.Instance.m_data.m_beatWave )
      {
        string messageText = TutorialManager.Instance.HasCompletedPrestigeTutorial ? "$fail_day_message_pool" : "$fail_day_tutorial_message_pool";
        string buttonText = TutorialManager.Instance.HasCompletedPrestigeTutorial ? "$fail_day_button_pool" : "$fail_day_tutorial_button_pool";


        // Each pool is a '|' separated list. The integer Random.Range excludes its maximum, so the
        // index stays in range.
        string[] messagePool = TextTableManager.Instance.GetText( messageText, string.Empty ).Split( '|' );
        string[] buttonPool = TextTableManager.Instance.GetText( buttonText, string.Empty ).Split( '|' );
        string title = string.Empty;
        string message = messagePool[ Random.Range( 0, messagePool.Length ) ];
        string button = buttonPool[ Random.Range( 0, buttonPool.Length ) ];
        m_frontEndModal.DismissOnReconnect = true;
        FrontEndPopup popup = m_frontEndModal.transform.Find( "Screen_Popup" ).GetComponent<FrontEndPopup>();
        popup.ShowPopup( title, message, button, null );
        popup.SetOverlay( true );
        popup.Register_BackButton();
      }
    }
  } // End of OnShowUpgrades

  /// @brief Hides the upgrades
  IEnumerator HideUpgrades( float a_transitionTime )
  {
    CameraManager.Instance.BlurOff( a_transitionTime );
    foreach ( var bounce in m_bounce )
    {
      bounce.Hide();
    }

    // The HUD is deactivated only after the transition time, so the blur and bounce hide
    // animations can finish.
    yield return new WaitForSeconds( a_transitionTime );
    m_upgradeHUD.SetActive( false );
  }

  /**
   * @brief Function to run when the prestige screen is about to be shown
   */
  public void OnPrestige( float a_transitionTime )
  {
    OpenFrontEndScreen.Instance.OpenPrestigeScreen();

    m_inGameHUD.SetActive( false );
    m_preStageHUD.SetActive( false );
    m_headerHUD.SetActive( false );
    m_upgradeHUD.SetActive( false );
  } // End of OnPrestige()

  /// @brief Function to run when exiting pretige
  public void OnPrestigeExit( float a_transitionTime )
  {
    OpenFrontEndScreen.Instance.PrestigeCancelled();
    m_inGameHUD.SetActive( false );
    m_preStageHUD.SetActive( true );
    m_headerHUD.SetActive( true );
    m_upgradeHUD.SetActive( true );

  } // End of OnPostrigeExit()


  /**
   * @brief Function to run when the stage is about to be entered.
   */
  public void OnEnterStage( float a_transitionTime )
  {
    m_inGameHUD.SetActive( true );

    // The tutorial path shows the stage info and bottom bar, while the reload tutorial setup hides
    // the day progress and currency panels.
    if ( TutorialManager.Instance.ReadyForInitialTutorial )
    {
      m_stageInfoPanel.SetActive( true );
      m_inGameBottomBarAnim.Show();
      UpdateAutoButton();

      SetupForReloadTutorial();
    }
    else
    {
      if ( TutorialManager.Instance.IsActiveAbilityDay2Tutorial )
      {
        SetupForAbilityTutorial();
      }

      m_stageInfoPanel.SetActive( true );
      m_inGameBottomBarAnim.Show();
      m_dayProgressAnim.Show();
      foreach( var anim in m_currencyAnims )
      {
        anim.Show();
      }
    }

    UIManager.Instance.m_vignetteFade.FadeOut( a_transitionTime );

  }

  /** 
   * @brief Function to run when the stage has been exited and the front screen is shown 
   */
  public void OnExitStage( float a_transitionTime )
  {
    m_stageInfoPanel.SetActive( false );
    m_inGameBottomBarAnim.Hide();
    m_dayProgressAnim.Hide();
    foreach( var anim in m_currencyAnims )
    {
      anim.Hide();
    }

    UIManager.Instance.m_vignetteFade.FadeIn( a_transitionTime );
  } // End of OnExitStage()


  public void FadeInTutorialIntro( float a_time )
  {
    UIManager.Instance.m_screenFade.FadeOut( a_time );
  } // End of FadeInTutorialIntro()

  public void ShowCurrencyAndProgressPanels( float a_transitionTime )
  {
    m_dayProgressAnim.Show();
    foreach( var anim in m_currencyAnims )
    {
      anim.Show();
    }
  }

  /**
   * @brief Sets up the view for the reload tutorial
   */
  private void SetupForReloadTutorial()
  {
    m_inGameHUD.transform.Find( "Abilities Bar/AbilityBar" ).gameObject.SetActive( false );
    m_dayProgressAnim.Hide();
    foreach( var anim in m_currencyAnims )
    {
      anim.Hide();
    }
  }

  /**
   * @brief Sets up the view for the ability tutorial
   */
  private void SetupForAbilityTutorial()
  {
    m_inGameHUD.transform.Find( "Abilities Bar/AbilityBar" ).gameObject.SetActive( true );
  }

  private void UpdateAutoButton()
  {
    bool autoUnlocked = LocalPlayer.Instance.autoUnlocked;
    // Visible from the first completed run. It is interactable only once unlocked, and UnlockText
    // shows while it is locked.
    m_autoPlayButtonInGame.SetActive( LocalPlayer.Instance.runsCompleted > 0 );
    m_autoPlayButtonInGame.transform.Find( "UnlockText" ).gameObject.SetActive( !autoUnlocked );

    // Auto play plus shows only when auto is unlocked and the player is not in a tournament. Its
    // enabled look follows autoPlusUnlocked.
    m_autoPlayPlusButtonInGame.SetActive( LocalPlayer.Instance.runsCompleted > 0 && autoUnlocked && !LocalPlayer.Instance.ActiveInTournament );

    m_autoPlayPlusButtonInGame.GetComponent<ButtonDisable>().SetEnabled( LocalPlayer.Instance.autoPlusUnlocked );

    m_autoPlayButtonInGame.GetComponent<Button>().interactable = autoUnlocked;
    ButtonDisable disableButton = m_autoPlayButtonInGame.GetComponent<ButtonDisable>();
    if( disableButton )
    {
      disableButton.SetEnabled( autoUnlocked );
    }
  } // End UpdateAutoButton()

  private void UpdateFleeButton()
  {
    bool canPrestige = TutorialManager.Instance.EnablePrestigeButton;
    bool autoPlusInactive = ! AIManager.Instance.AutoPlayPlusActive;

    m_fleeButton.interactable = canPrestige && autoPlusInactive;
    m_fleeButton.GetComponent<ButtonDisable>().SetEnabled( canPrestige && autoPlusInactive );
    // The glow is a sibling found by name.
    m_fleeButton.transform.parent.Find( "FleeButton_glow" ).gameObject.SetActive( canPrestige && autoPlusInactive );

    // The availability text shows while prestige is locked.
    m_fleeButtonOverlayText.gameObject.SetActive( !canPrestige );
    m_fleeButtonOverlayText.text = "AVAILABLE ON DAY " + TutorialManager.Instance.PrestigeDay;

  } // End UpdateFleeButton()

  public void SetContinueButtonVisible( bool a_visible )
  {
    m_continueButton.GetComponent<ButtonDisable>().SetEnabled( a_visible );
    m_continueButtonGlow.SetActive( a_visible );
  } // End of SetContinueButtonVisible()

  public void ShowPrestigeButton( bool a_show )
  {
    // Toggles the holder two levels above the flee button.
    m_fleeButton.transform.parent.parent.gameObject.SetActive( a_show );
  }

  public void ShowContinueArrow( bool a_show )
  {
    m_continueButton.transform.Find( "Arrow" ).gameObject.SetActive( a_show );
  }

  public void ShowPrestigeArrow( bool a_show )
  {
    m_fleeButton.transform.Find( "Arrow" ).gameObject.SetActive( a_show );
  }

  private void SetEnableContinueButton( bool a_disable )
  {
    // True disables the buttons.
    m_controlHUD.GetComponent<BottomBar>().SetEnableButtons( !a_disable, TutorialManager.Instance.EnablePrestigeButton );

    // The continue button is changed only while it is active.
    if ( m_continueButton && m_continueButton.activeSelf )
    {
      m_continueButton.GetComponent<Button>().interactable = !a_disable;

      if( m_continueButton.GetComponent< ButtonDisable >() )
      {
        m_continueButton.GetComponent< ButtonDisable >().SetEnabled( !a_disable );
      }

      if( m_continueButtonGlow )
      {
        m_continueButtonGlow.SetActive( !a_disable );
      }
    }
  }
} // End of class StageView

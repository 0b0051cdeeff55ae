/*
 * Drives the prestige screen. OnEnable recomputes the survivor and artifact bonuses, fills the day
 * and reward texts, and animates the panel, the flee button and the background in. It then decides
 * from tournament and tutorial state whether the bottom panel and the cancel button appear,
 * relying on the children and transition components set up in Awake. The flee buttons lead,
 * through a zero-reward prompt or an upsell, to StartFlee, which fades the scene and then calls
 * Flee to dismiss the screen and start the prestige. The close button instead clears the
 * prestige-screen flag and dismisses.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PrestigeScreen : MonoBehaviour
{
	private Text m_dayText;

	public GameObject m_prestigePanelObj;
	private GameObject m_prestigeInfoPanel;
	private Vector3Transition m_prestigeInfoPanelTransisition;

	private Transform m_prestigeButton;
	private Vector2Transition m_prestigeButtonTransistion;

	private GameObject m_bgPanel;
	private ColorTransition m_bgTrannsition;

	public GameObject m_bottomPanel;
	public Vector2Transition m_bottomPanelTransisition;
	private Vector2 m_bottomPanelPosition;

	private Text m_hint;

	public GameObject m_cancelButton;
	public GameObject m_fleeButton;
	public GameObject m_watchFleeButton;

	public Text m_survivalValueText;
	public Text m_bossValueText;
	public Text m_totalText;

	public Text m_bonusValueText;
	public Text m_bonusVanSurvivalText;
	public Text m_bonusVanBossText;

	public GameObject m_wizard;
	public GameObject m_footballer;

	public GameObject m_vanBonusSurvival;
	public GameObject m_vanBonusBoss;

	private float m_bonusValue;

	void Awake()
	{
		// Clears the listeners added in code and leaves only this close handler: it plays the
		// dismiss sound, clears the prestige-screen flag through CancelFlee, then dismisses the
		// screen.
		Button closeButton = m_cancelButton.GetComponent<Button>();
		closeButton.onClick.RemoveAllListeners();
		closeButton.onClick.AddListener(() =>
			{
				SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_DismissScreen_ButtonPress);
				CancelFlee();
				OpenFrontEndScreen.Instance.DismissScreen();
			});

		m_dayText = transform.Find("PrestigeScreen/DayValue").GetComponent<Text>();

		m_prestigeInfoPanel = transform.Find("PrestigeScreen").gameObject;
		m_prestigeInfoPanelTransisition = m_prestigeInfoPanel.AddComponent<Vector3Transition>();

		m_prestigeButton = m_fleeButton.transform;
		m_prestigeButtonTransistion = m_prestigeButton.gameObject.AddComponent<Vector2Transition>();

		// The inspector value of m_bottomPanel is replaced by the BottomPanel child found here.
		m_bottomPanel = transform.Find("BottomPanel").gameObject;
		m_bottomPanelTransisition = m_bottomPanel.gameObject.AddComponent<Vector2Transition>();
		// This anchored position is captured once and is the resting point the footer enter
		// animation is built from on every opening.
		m_bottomPanelPosition = m_bottomPanel.GetComponent<RectTransform>().anchoredPosition;

		// The hint label is optional; if the path is missing, m_hint stays null and no text is
		// set.
		Transform hint = m_bottomPanel.transform.Find("PrestigeOptions/ExplanationLabel");
		if (hint) {
			m_hint = hint.GetComponent<Text>();
			m_hint.text = TextTableManager.Instance.GetText("$prestige_hint");
		}

		m_bgPanel = transform.Find("PrestigeScreen/bg_panel").gameObject;
	}

	void OnDisable ()
	{
		// Reports the prestige screen as closed; OnEnable sends the matching open event.
		GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu (GameEvent.FEScreen.Prestige, false);

		// Returns the flee button to unit scale wherever its enter animation had reached.
		RectTransform rect = m_prestigeButton.GetComponent<RectTransform> ();
		rect.localScale = Vector3.one;
	}

	void OnEnable()
	{
		// Must run before the totals below, which read the m_bonusValue it recomputes.
		UpdateBonusDisplay ();

		GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu (GameEvent.FEScreen.Prestige, true);

		StageManager.Instance.PrestigeScreenOpened ();

		// Setup the text
		m_dayText.text = string.Format("DAY {0}", LocalPlayer.Instance.currentStage + 1);


		// Setup transition to animate the prestige panel in
		m_prestigeInfoPanelTransisition.keyframes = new Vector3Transition.Keyframe<Vector3>[ 2 ];
		// The panel scale grows from half size at time 0 to full size at m_prestigeAnimTime.
		m_prestigeInfoPanelTransisition.keyframes[ 0 ] = new Vector3Transition.Keyframe<Vector3>( 0.5f * Vector3.one, 0 );
		m_prestigeInfoPanelTransisition.keyframes[ 1 ] = new Vector3Transition.Keyframe<Vector3>( Vector3.one, TransistionEditor.Instance.m_prestigeAnimTime );
		m_prestigeInfoPanelTransisition.DoStartTransition( delegate( Vector3 value ) {
			m_prestigeInfoPanel.GetComponent<RectTransform>().localScale = value;
		} );



		// The flee button animation starts from the button's current local scale and runs for the
		// same time as the panel.
		m_prestigeButtonTransistion.keyframes = TransistionEditor.Instance.CreateUIElementAnim( m_prestigeButton.gameObject.GetComponent<RectTransform>().localScale, TransistionEditor.Instance.m_prestigeAnimTime );
		m_prestigeButtonTransistion.DoStartTransition( delegate( Vector2 value ) {
			m_prestigeButton.GetComponent<RectTransform>().localScale = value;
		} );

		// Only the keyframes are set here; the footer animation starts below once the prestige
		// tutorial is done, or later through ShowBottomBar.
		m_bottomPanelTransisition.keyframes = TransistionEditor.Instance.CreateFooterEnterAnim (m_bottomPanelPosition);

		Image[] sceneElements = m_bgPanel.GetComponentsInChildren<Image>();
		foreach (Image se in sceneElements)
		{
			// Each Image under bg_panel gets a new FadeImageIn on every opening, run with the fade
			// time and the prestige animation time.
			FadeImageIn fadeSE = se.gameObject.AddComponent<FadeImageIn> ();
			fadeSE.FadeIn (TransistionEditor.Instance.m_fadeAnimTime, TransistionEditor.Instance.m_prestigeAnimTime);
		}

		// Setup totals
		int adjustedSurvivalVal = (LocalPlayer.Instance.prestigeLevelReward * VanArtifactManager.GetPrestigeLevelBonus()).RoundAwayFromZeroToInt();
		// The artifact bonus is shown as an extra amount: a survival reward of 200 with a level
		// bonus of 0.25 gives 50, shown as the converted 200 followed by (+50).
		m_survivalValueText.text = GetPrestigeRewardText ( LocalPlayer.Instance.prestigeLevelReward, adjustedSurvivalVal );

		int adjustedBossVal = (LocalPlayer.Instance.prestigeBossReward * VanArtifactManager.GetPrestigeBossBonus()).RoundAwayFromZeroToInt();
		m_bossValueText.text = GetPrestigeRewardText ( LocalPlayer.Instance.prestigeBossReward, adjustedBossVal );

		// Survivor bonus multiplies the combined base before rounding: with a base of 300
		// and m_bonusValue 1.5, it adds 450.
		m_totalText.text = GetPrestigeRewardText ( 
			(LocalPlayer.Instance.prestigeLevelReward + LocalPlayer.Instance.prestigeBossReward), 
			adjustedSurvivalVal + adjustedBossVal + (m_bonusValue * (LocalPlayer.Instance.prestigeLevelReward + LocalPlayer.Instance.prestigeBossReward)).RoundAwayFromZeroToInt());

		//We don't want the completed prestige panel to show for the player until they complete the tutorial
		if (TournamentsManager.Instance.Exiting) {
			// Leaving a tournament hides the cancel button; the bottom panel is neither animated
			// nor hidden here.
			m_cancelButton.SetActive(false);
		}
		else if (TutorialManager.Instance.HasCompletedPrestigeTutorial)
		{
			// After the prestige tutorial, the footer slides in using the keyframes set above and
			// the player may cancel.
			m_bottomPanelTransisition.DoStartTransition( delegate( Vector2 value ) {
				m_bottomPanel.GetComponent<RectTransform>().anchoredPosition = value;
			} );
			m_cancelButton.SetActive(true);
		}
		else
		{
			// Before the tutorial is done, cancelling is allowed only while currentStage is below
			// 4, that is up to DAY 4; the bottom panel stays hidden until ShowBottomBar.
			if (LocalPlayer.Instance.currentStage >= 4) {
				m_cancelButton.SetActive (false);
			} else {
				m_cancelButton.SetActive (true);
			}
			m_bottomPanel.SetActive(false);
		}

		// The arrow starts hidden on each opening; ShowPrestigeArrow turns it on.
		m_fleeButton.transform.Find("Arrow").gameObject.SetActive( false );

		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Prestige_Screen_Prestige_Press);

		// Prepare ad for prestige reset here.
		if (!AdsManager.Instance.IsAdPrepared("prestige_reset")) {
			AdsManager.Instance.PrepareAd("prestige_reset");
		}
	}

	/// <summary>
	/// Int rewards are widened to long. The bracketed part appears only when the bonus is positive,
	/// so a zero or negative bonus shows the base reward alone.
	/// </summary>
	private string GetPrestigeRewardText ( long reward, long bonus ) {
		if( bonus > 0 ) {
			return string.Format(
				"{0} (+{1})",
				TuningManager.Instance.currencyTuning.Convert( reward ),
				TuningManager.Instance.currencyTuning.Convert( bonus ) );
		}
		return string.Format(
			"{0}",
			TuningManager.Instance.currencyTuning.Convert( reward ) );
	}

	public void OnFleeClick()
	{
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);

		// Sum of the two base rewards before any artifact or survivor bonus.
		int totalPrestiges = LocalPlayer.Instance.prestigeLevelReward + LocalPlayer.Instance.prestigeBossReward;
		// if we're exiting a tournament and nothing has been earned for prestiging, just go ahead
		if (totalPrestiges == 0 && TournamentsManager.Instance.Exiting) 
		{
			StartFlee ();
		}
		//Let's confirm with the player first
		else if (totalPrestiges == 0)
		{
			string heading = TextTableManager.Instance.GetText ("$zero_prestige_heading");
			string message = TextTableManager.Instance.GetText ("$zero_prestige_message");
			string yesButton = TextTableManager.Instance.GetText ("$zero_prestige_yes");
			string noButton = TextTableManager.Instance.GetText ("$zero_prestige_no");

			AndroidBackButton.Instance.Register_PrestigeWarningNoBtn ();
			// The Android back button is registered for this warning's No choice first. Yes runs
			// StartFlee; No passes a null callback, so no flee follows.
			OpenFrontEndScreen.Instance.OpenPromptScreen (heading, message, yesButton, StartFlee, noButton, null);
		}
		else
		{
			// With a nonzero base reward, the upsell prompt opens and no flee starts from this
			// method.
			OpenFrontEndScreen.Instance.OpenPrestigeUpsellPrompt();
		}
	}

	// Run when a Flee is cancelled
	private void CancelFlee()
	{
		StageManager.Instance.m_data.IsPrestigeScreen = false;
	}

	public void StartFlee()
	{
		// Backstop resetting back to Super Play mode if somehow that happened.
		if (TournamentsManager.Instance.Exiting && TournamentsManager.Instance.existingResetPlayMode && AIManager.Instance.AutoPlayPlusActive) 
		{
			// Reset play mode to Super Play.
			TournamentsManager.Instance.existingResetPlayMode = false;
			AIManager.Instance.ChangeToNextMode();
		}
		// Flee runs as the callback of a one-second scene fade rather than at once.
		OpenFrontEndScreen.Instance.sceneFader.FadeIn (1f, Flee, true);
	}

	public void Flee()
	{
		// The flag is set before the screen is dismissed, so the prestige transition is already
		// marked when dismissal runs.
		GameAppStateManager.Instance.m_data.ShowingPrestigeTransition = true;
		OpenFrontEndScreen.Instance.DismissScreen ();

		Dictionary<string, object> e = new Dictionary<string, object> ();
		e.Add("adWatched", GameAppStateManager.Instance.m_data.UserWatchedPrestigeAd);

		AnalyticsManager.Instance.CustomEvent ("prestige_reset", null);

		if (StageManager.Instance != null)
			StageManager.Instance.StartPrestige();
	}

	public void OnFleeWatchClick()
	{
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
		
		// Unlike OnFleeClick, this goes straight to StartFlee with no zero-reward prompt or
		// upsell.
		StartFlee();
	}

	public void ShowBottomBar(float a_time)
	{
		// Reactivates the panel that OnEnable hid and plays the footer animation whose keyframes
		// OnEnable set.
		m_bottomPanel.SetActive(true);
		m_bottomPanelTransisition.DoStartTransition( delegate( Vector2 value ) {
			m_bottomPanel.GetComponent<RectTransform>().anchoredPosition = value;
		} );
	}

	public void ShowPrestigeArrow()
	{
		m_fleeButton.transform.Find("Arrow").gameObject.SetActive(true);
	}

	/// Method to calc the number of survivors and van artifacts for prestige bonus. 
	private void UpdateBonusDisplay () {
		// Hide all first.
		m_wizard.SetActive (false);
		m_footballer.SetActive (false);
		m_vanBonusSurvival.SetActive (false);
		m_vanBonusBoss.SetActive (false);
		m_bonusVanSurvivalText.gameObject.SetActive (false);
		m_bonusVanBossText.gameObject.SetActive (false);
		m_bonusValueText.gameObject.SetActive (false);

		// Reset as a precaution.
		m_bonusValue = 0;

		// Loop through the team
		foreach( KeyValuePair<int, SurvivorStageProperties> kvp in LocalPlayer.Instance.team )
		{
			// Track down the survior info.
			SurvivorInfo survivor = LocalPlayer.Instance.survivors[ kvp.Value.id ];
			// Every team survivor with the prestige_bonus passive adds its CurrentValue, so two at
			// 0.2 give 0.4. The value counts whether or not the passive is unlocked; unlocking
			// only controls the wizard and footballer icons.
			if (survivor.passive.id == "prestige_bonus") {
				m_bonusValue += survivor.passive.CurrentValue;
								
				if (survivor.id == "wizard" && survivor.unlockedPassiveAbility)
					m_wizard.SetActive (true);

				if (survivor.id == "footballer" && survivor.unlockedPassiveAbility)
					m_footballer.SetActive (true);
			}
		}

		// Show survivor's prestige bonus if non-zero.
		if (m_bonusValue > 0)	
			m_bonusValueText.gameObject.SetActive (true);

		// The texts are filled even when their objects stay hidden.
		m_bonusValueText.text = GetPercentageString(m_bonusValue);
		m_bonusVanSurvivalText.text = GetPercentageString(VanArtifactManager.GetPrestigeLevelBonus () );
		m_bonusVanBossText.text = GetPercentageString (VanArtifactManager.GetPrestigeBossBonus () );

		// Show box and numbers if artifactbonus is non-zero.
		if (VanArtifactManager.GetPrestigeLevelBonus() > 0) {
			m_vanBonusSurvival.SetActive (true);
			m_bonusVanSurvivalText.gameObject.SetActive (true);
		}
		if (VanArtifactManager.GetPrestigeBossBonus () > 0) {
			m_vanBonusBoss.SetActive (true);
			m_bonusVanBossText.gameObject.SetActive (true);
		}
	}

	private string GetPercentageString ( float p_val ) {
		// The value is scaled, then rounded away from zero: 0.125 becomes 12.5, then 13, shown as
		// +13%.
		int percentage = (100.0f * p_val).RoundAwayFromZeroToInt ();
		return "+" + percentage.ToString () + "%";
	}
}

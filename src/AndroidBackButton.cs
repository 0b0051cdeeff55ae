/*
 * Routes the Android back key (Escape) to one of three events. Each press picks the event from
 * tutorial state, open upsell prompts, the active scene name and whether a stage is playing. Each
 * Register_ method nulls one event and then adds a single handler, so after the call only that
 * handler is bound. Many handlers re-register a different one after running, forming toggles such
 * as pause, then resume, then pause. Start caches child screen objects and binds the exit-game
 * prompt to the lobby and between-days events. A static instance gives other code access to the
 * Register_ and Clear_ methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TheNextFlow.UnityPlugins;

public class AndroidBackButton : MonoBehaviour {

	/// <summary>
	/// Set by the first Awake to run; any later copy destroys its own GameObject instead.
	/// </summary>
	private static 		AndroidBackButton 	_instance;
	public static  AndroidBackButton Instance		{ get { return _instance; } }

	/// <summary>
	/// Assigned outside this code and hidden by BackButton_DismissRestartPrompt.
	/// </summary>
	public 				GameObject 			m_confirmPrompt;
	GameObject 			m_ratePromptNoButton;
	/// <summary>
	/// Captured once in Awake from OpenFrontEndScreen.Instance and never refreshed, so it holds
	/// whatever that instance was at that moment.
	/// </summary>
	private 			OpenFrontEndScreen 	m_fe;
	private				GameObject			m_treasureZombieRewardButton;
	/// <summary>
	/// The tutorial back button prompt.
	/// </summary>
	private 			GameObject 			tutorialBackButtonPrompt;
	/// <summary>
	/// These cached objects are found by path under this transform in Start, so each path must
	/// exist there when Start runs.
	/// </summary>
	private 			GameObject 			exitGamePrompt;
	private 			GameObject 			prestige_backbutton;
	private 			GameObject 			ads_timeout_button;
	private 			GameObject 			prestige_button;
	private 			GameObject 			prestige_warning_no_button;


	/// <summary>
	/// The delegates take no arguments, so handlers carry no context and read scene and stage state
	/// themselves.
	/// </summary>
	public delegate void ClickBackButton_OnPlaying();
	public delegate void ClickBackButton_BetweenDays();
	public delegate void ClickBackButton_BaseScreen();

	/// <summary>
	/// Update fires at most one of these per press, and a null event means the press does nothing
	/// in that state.
	/// </summary>
	public event ClickBackButton_OnPlaying BackButtonClicked_OnPlaying;
	public event ClickBackButton_BetweenDays BackButtonClicked_BetweenDays;
	public event ClickBackButton_BaseScreen BackButtonClicked_BaseScreen;


	void Awake() {
		// A duplicate still runs the rest of Awake this frame, because Destroy takes effect later.
		if ( _instance != null && _instance != this ) {
				Destroy ( gameObject );
		} else {
			_instance = this;
 		}

		m_fe = OpenFrontEndScreen.Instance;
	}

	void Start() {
		tutorialBackButtonPrompt	= transform.Find("Screen_TutorialBackButton").gameObject;
		exitGamePrompt				= transform.Find("Screen_ExitGamePrompt").gameObject;
		prestige_backbutton			= transform.Find ("Screen_Prestige/TopPanel/back_button").gameObject;
		ads_timeout_button 			= transform.Find ("Screen_Ad_Timeout/background_panel/navigation_panel/Button").gameObject;
		prestige_button 			= transform.Find ("Screen_Prestige/BottomPanel/PrestigeOptions/PrestigeButton").gameObject;
		prestige_warning_no_button 	= transform.Find ("Screen_Prompt/background_panel/navigation_panel/right_button").gameObject;
		// Binding after the lookups lets the exit-prompt handler use the exitGamePrompt object
		// found just above.
		Init_RegisterShowExitGamePrompt();
	}

	private void Update() {
		// GetKeyDown is true only on the frame the key goes down, so holding Escape dispatches
		// once.
		if(Input.GetKeyDown(KeyCode.Escape)) {

			// With a local player, the tutorial gate is checked first; without one, the same
			// upsell, scene and stage checks run directly.
			if(LocalPlayer.Instance != null)
			{
				// Any unfinished tutorial step blocks all three events. It shows a toast only if
				// the tutorial prompt child was found in Start.
				if(!TutorialSurvivorBook.HasFinishedBookTutorial() ||
				   TutorialManager.Instance.ShouldStartTeamSelectTutorial||TutorialManager.Instance.IsTeamSelectTutorial ||
				   TutorialManager.Instance.ShouldStartVanTutorial||TutorialManager.Instance.IsVanTutorialActive )
				{
					if(tutorialBackButtonPrompt) FlashingPrompt();
				}
				else{
					// Order matters: an open upsell or the van_transport scene wins over the scene
					// checks, which win over stage state. Example: in base_screen with the crate
					// upsell open, the toast shows and BackButtonClicked_BaseScreen does not fire.
					if(IsUpsellOn() || SceneManager.GetActiveScene().name =="van_transport" )
					{
						FlashingPrompt_Unavailable();
					}
					else if(SceneManager.GetActiveScene().name == "base_screen" || SceneManager.GetActiveScene().name == "team_select" ||SceneManager.GetActiveScene().name =="tournaments_screen")
					{
						if(BackButtonClicked_BaseScreen != null) BackButtonClicked_BaseScreen();
					}
					else if(StageManager.Instance.m_data.IsStagePlaying){
						if(BackButtonClicked_OnPlaying != null) BackButtonClicked_OnPlaying();
					}
					else if(!StageManager.Instance.m_data.IsStagePlaying){
						if(BackButtonClicked_BetweenDays != null) BackButtonClicked_BetweenDays();
					}
				}
			}
			else if(IsUpsellOn() || SceneManager.GetActiveScene().name =="van_transport" )
			{
				FlashingPrompt_Unavailable();
			}
			else if(SceneManager.GetActiveScene().name == "base_screen" || SceneManager.GetActiveScene().name == "team_select" ||SceneManager.GetActiveScene().name =="tournaments_screen")
			{
				if(BackButtonClicked_BaseScreen != null) BackButtonClicked_BaseScreen();
			}
			else if(StageManager.Instance.m_data.IsStagePlaying){
				if(BackButtonClicked_OnPlaying != null) BackButtonClicked_OnPlaying();
			}
			else if(!StageManager.Instance.m_data.IsStagePlaying){
				if(BackButtonClicked_BetweenDays != null) BackButtonClicked_BetweenDays();
			}
		}

	}
	private void FlashingPrompt_Unavailable(){
		AndroidNativePopups.OpenToast("The back button is not available now", AndroidNativePopups.ToastDuration.SHORT);
	}
	/// <summary>
	/// 確認是否有其他彈出畫面
	/// </summary>
	/// <returns><c>true</c>, if upsell on was ised, <c>false</c> otherwise.</returns>
	private bool IsUpsellOn(){
		// Looks up the four upsell screens on each call. It returns true if any is active in the
		// hierarchy, so a screen under an inactive parent counts as off.
		GameObject upsellPrestigePrompt	 = transform.Find("Screen_UpsellPrestigePrompt").gameObject;
		GameObject upsellCratePrompt	 = transform.Find("Screen_UpsellCratePrompt").gameObject;
		GameObject upsellVanPrompt	 = transform.Find("Screen_UpsellVanPrompt").gameObject;
		GameObject upsellTreasureZombiePrompt = transform.Find("Screen_UpsellTreasureZombiePrompt").gameObject;

		return upsellPrestigePrompt.activeInHierarchy || upsellCratePrompt.activeInHierarchy || upsellVanPrompt.activeInHierarchy || upsellTreasureZombiePrompt.activeInHierarchy;

	}

	/// <summary>
	/// Init_s the register show exit game prompt.
	/// </summary>
	public void Init_RegisterShowExitGamePrompt(){
		//default BackButton_ShowExitGamePrompt in base
		BackButtonClicked_BaseScreen = null;
		// Nulling first drops earlier handlers, so both the lobby and between-days events end up
		// opening only the exit prompt.
		BackButtonClicked_BaseScreen += BackButton_ShowExitGamePrompt;

		BackButtonClicked_BetweenDays = null;
		BackButtonClicked_BetweenDays += BackButton_ShowExitGamePrompt;

	}

	/// <summary>
	/// Reset_s the register show exit game prompt_ base.
	/// </summary>
	public void Reset_RegisterShowExitGamePrompt_Base(){
		// Rebinds only the lobby half of Init_RegisterShowExitGamePrompt and leaves BetweenDays as
		// it was.
		BackButtonClicked_BaseScreen = null;
		BackButtonClicked_BaseScreen += BackButton_ShowExitGamePrompt;
	}

	//tmp for tutorial
	void FlashingPrompt () {
		// Shown by Update's tutorial gate and by Register_Flashing_Prompt.
		AndroidNativePopups.OpenToast("The back button will be available after the tutorial", AndroidNativePopups.ToastDuration.SHORT);
	}

	/// <summary>
	/// Backs the button_ pause.
	/// </summary>
	void BackButton_Pause () {
		// Does nothing unless a stage is playing. After opening the pause screen it rebinds the
		// next press to resume.
		if(StageManager.Instance.m_data.IsStagePlaying){
			m_fe.OpenPauseScreen();
			Register_Resume ();
		}
	}

	/// <summary>
	/// Register_s the pause.
	/// </summary>
	public void Register_Pause () {
		BackButtonClicked_OnPlaying = null;
		BackButtonClicked_OnPlaying += BackButton_Pause;
	}

	/// <summary>
	/// Backs the button_ resume.
	/// </summary>
	void BackButton_Resume () {
		// Dismisses the top front-end screen and rebinds pause, which closes the pause/resume
		// toggle.
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Gameplay_Resume);
		OpenFrontEndScreen.Instance.DismissScreen();
		Register_Pause ();
	}

	/// <summary>
	/// Register_s the resume.
	/// </summary>
	public void Register_Resume () {
		// Outside a playing stage, the current OnPlaying binding is left unchanged.
		if(StageManager.Instance.m_data.IsStagePlaying){
			BackButtonClicked_OnPlaying = null;
			BackButtonClicked_OnPlaying += BackButton_Resume;
		}
	}

	/// <summary>
	/// Backs the button_ dismiss restart prompt.
	/// </summary>
	public void BackButton_DismissRestartPrompt () {
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Gameplay_Resume);
		m_confirmPrompt.SetActive( false );

		// Ends in the same resume binding that BackButton_Pause leaves.
		Register_Resume ();
	}

	/// <summary>
	/// Register_s the dismiss restart.
	/// </summary>
	public void Register_DismissRestart () {
		BackButtonClicked_OnPlaying = null;
		BackButtonClicked_OnPlaying += BackButton_DismissRestartPrompt;
	}


	/// <summary>
	/// Backs the button_ dismiss auto prompt.
	/// </summary>
	public void BackButton_DismissAutoPrompt () {
		// Stores 1 under this key, dismisses the screen, and returns the next press to pausing.
		PlayerPrefs.SetInt( "ai_dont_show_auto", 1 );
		OpenFrontEndScreen.Instance.DismissScreen();

		Register_Pause ();
	}

	/// <summary>
	/// Register_s the dismiss auto prompt.
	/// </summary>
	public void Register_DismissAutoPrompt () {
		BackButtonClicked_OnPlaying = null;
		BackButtonClicked_OnPlaying += BackButton_DismissAutoPrompt;
	}


	/// <summary>
	/// Backs the button_ dismiss auto plus prompt.
	/// </summary>
	public void BackButton_DismissAutoPlusPrompt () {
		PlayerPrefs.SetInt( "ai_dont_show_auto_plus", 1 );
		OpenFrontEndScreen.Instance.DismissScreen();

		Register_Pause ();
	}

	/// <summary>
	/// Register_s the dismiss auto plus prompt.
	/// </summary>
	public void Register_DismissAutoPlusPrompt () {
		BackButtonClicked_OnPlaying = null;
		BackButtonClicked_OnPlaying += BackButton_DismissAutoPlusPrompt;
	}


	/// <summary>
	/// Backs the button_ dismiss treasure zombie reward.
	/// </summary>
	public void BackButton_DismissTreasureZombieReward() {
		// Looked up on each press rather than cached. Invoking onClick runs the same listeners a
		// tap would, and no rebinding happens here.
		m_treasureZombieRewardButton = transform.Find("Screen_UpsellTreasureZombieResume/Main Panel/CancelButton").gameObject;
		m_treasureZombieRewardButton.GetComponent<Button>().onClick.Invoke();
	}

	/// <summary>
	/// Register_s the dismiss treasure zombie reward.
	/// </summary>
	public void Register_DismissTreasureZombieReward() {
		BackButtonClicked_OnPlaying = null;
		BackButtonClicked_OnPlaying += BackButton_DismissTreasureZombieReward;
	}


	/// <summary>
	/// 暫時清空on playing的按件
	/// </summary>
	public void Clear_BackButton_OnPlaying () {
		// While the event is null, Update ignores Escape during play until something registers
		// again.
		BackButtonClicked_OnPlaying = null;
	}


	/// <summary>
	/// Backs the button_ show exit game prompt.
	/// </summary>
	public void BackButton_ShowExitGamePrompt () {
		// Shows the prompt and swaps the event over to the dismiss handler, so a second press
		// closes it.
		exitGamePrompt.SetActive(true);
		Register_DismissExitGamePrompt();
	}

	/// <summary>
	/// Register_s the show exit game prompt.
	/// </summary>
	public void Register_ShowExitGamePrompt () {
		// The scene list matches Update's lobby check, so the handler lands on the event that
		// fires in this scene.
		if(SceneManager.GetActiveScene().name == "base_screen" || SceneManager.GetActiveScene().name == "team_select" ||SceneManager.GetActiveScene().name =="tournaments_screen")
		{
			// While the van upsell is open, the current binding is kept; Update shows the
			// unavailable toast in that state anyway.
			if(transform.Find("Screen_UpsellVanPrompt").gameObject.activeInHierarchy)
				return;
			BackButtonClicked_BaseScreen = null;
			BackButtonClicked_BaseScreen += BackButton_ShowExitGamePrompt;
		}
		else {
			// Other scenes bind between-days even during a stage, and Update fires that event only
			// when no stage is playing.
			BackButtonClicked_BetweenDays = null;
			BackButtonClicked_BetweenDays += BackButton_ShowExitGamePrompt;
		}
	}

	/// <summary>
	/// Backs the button_ dismiss exit game prompt.
	/// </summary>
	public void BackButton_DismissExitGamePrompt () {
		exitGamePrompt.SetActive(false);
		// Together with BackButton_ShowExitGamePrompt this forms a toggle, so alternate presses
		// show and hide the prompt.
		Register_ShowExitGamePrompt();
	}

	/// <summary>
	/// Register_s the dismiss exit game prompt.
	/// </summary>
	public void Register_DismissExitGamePrompt () {
		// The lobby scenes match Register_ShowExitGamePrompt, so the dismiss handler goes on the
		// same event Update fires for the current scene.
		if(SceneManager.GetActiveScene().name == "base_screen"||SceneManager.GetActiveScene().name == "team_select"||SceneManager.GetActiveScene().name =="tournaments_screen") {
			BackButtonClicked_BaseScreen = null;
			BackButtonClicked_BaseScreen += BackButton_DismissExitGamePrompt;
		}
		else {
			BackButtonClicked_BetweenDays = null;
			BackButtonClicked_BetweenDays += BackButton_DismissExitGamePrompt;
		}
	}

	/// <summary>
	/// Backs the button_ dismiss screen.
	/// </summary>
	public void BackButton_DismissScreen() {
		// Does not rebind, so later presses keep dismissing until another Register_ call replaces
		// the handler.
		OpenFrontEndScreen.Instance.DismissScreen();
	}

	/// <summary>
	/// Register_s the dismiss screen.
	/// </summary>
	public void Register_DismissScreen() {
		// team_select is not in this list, so there the binding goes to OnPlaying or BetweenDays
		// depending on stage state.
		if(SceneManager.GetActiveScene().name == "base_screen"||SceneManager.GetActiveScene().name =="tournaments_screen"){
			BackButtonClicked_BaseScreen = null;
			BackButtonClicked_BaseScreen += BackButton_DismissScreen;
		}
		else if(StageManager.Instance.m_data.IsStagePlaying)
		{
			BackButtonClicked_OnPlaying =null;
			BackButtonClicked_OnPlaying += BackButton_DismissScreen;
		}
		else {
			BackButtonClicked_BetweenDays = null;
			BackButtonClicked_BetweenDays += BackButton_DismissScreen;
		}
	}

	/// <summary>
	/// 暫清betweendays的按鈕
	/// </summary>
	public void Clear_BackButton_BetweenDays() {
		// In these two lobby scenes it clears the lobby event, because Update fires BaseScreen
		// there rather than BetweenDays.
		if(SceneManager.GetActiveScene().name == "base_screen"||SceneManager.GetActiveScene().name == "tournaments_screen"){
			BackButtonClicked_BaseScreen = null;
		}
		else 
		{
			BackButtonClicked_BetweenDays = null;
		}
	}

	public void Register_Flashing_Prompt_Unavailable() {
		// Uses the same scene and stage split as Register_DismissScreen.
		if(SceneManager.GetActiveScene().name == "base_screen"||SceneManager.GetActiveScene().name =="tournaments_screen"){
			BackButtonClicked_BaseScreen = null;
			BackButtonClicked_BaseScreen += FlashingPrompt_Unavailable;
		}
		else if(StageManager.Instance.m_data.IsStagePlaying)
		{
			BackButtonClicked_OnPlaying =null;
			BackButtonClicked_OnPlaying += FlashingPrompt_Unavailable;
		}
		else {
			BackButtonClicked_BetweenDays = null;
			BackButtonClicked_BetweenDays += FlashingPrompt_Unavailable;
		}
	}

	/// <summary>
	/// 確認crate是否有開啟
	/// </summary>
	/// <returns><c>true</c>, if crate store on was checked, <c>false</c> otherwise.</returns>
	public bool CheckCrateStoreOn(){
		// True when the crate store screen is active in the hierarchy.
		return transform.Find("Screen_CrateStore").gameObject.activeInHierarchy;
	}
		
	/// <summary>
	/// 綁定特定的betweenday按件
	/// </summary>
	/// <param name="handler">Handler.</param>
	public void Register_BackButton_BetweenDays(ClickBackButton_BetweenDays handler) {
		// Lets a caller bind any between-days handler, replacing whatever was bound.
		BackButtonClicked_BetweenDays = null;
		BackButtonClicked_BetweenDays += handler;
	}

	private void Ad_TimeOut_OK_Button_Prestige () {
		// Simulates a tap on the ad time-out button cached in Start.
		ads_timeout_button.GetComponent<Button> ().onClick.Invoke();
	}

	public void Register_Ad_TimeOut_OK_Button_Prestige() {
		// Binds only in game_master; in any other scene the call changes nothing.
		if (SceneManager.GetActiveScene ().name == "game_master") {
			BackButtonClicked_BetweenDays = null;
			BackButtonClicked_BetweenDays += Ad_TimeOut_OK_Button_Prestige;
		}
	}


	public void BackButton_TournamentsEndsPrestige () {
		prestige_button.GetComponent<Button> ().onClick.Invoke();
	}

	public void Register_TournamentsEndsPrestige() {
		// Binds only when ScreenUtils.IsScreen reports game_master.
		if (ScreenUtils.IsScreen ("game_master")) {
			BackButtonClicked_BetweenDays = null;
			BackButtonClicked_BetweenDays += BackButton_TournamentsEndsPrestige;
		}
	}

	void BackButton_PrestigeWarningNoBtn () {
		// Taps the prompt's right-hand button, then binds the next press to the prestige screen's
		// back button.
		prestige_warning_no_button.GetComponent<Button> ().onClick.Invoke();
		Register_Cancel_Prestige ();
	}

	public void Register_PrestigeWarningNoBtn() {
		if (ScreenUtils.IsScreen ("game_master")) {
			BackButtonClicked_BetweenDays = null;
			BackButtonClicked_BetweenDays += BackButton_PrestigeWarningNoBtn;
		}
	}

	/// <summary>
	/// 在遊戲裡使用android的back鍵離開teamselect
	/// </summary>
	public void BackButton_Dismiss_Teamselect () {
		if (SceneManager.GetActiveScene ().name == "team_select") {
			// A global Find that searches outside this object's hierarchy; outside team_select
			// nothing happens.
			GameObject.Find ("Canvas/TopPanel/back_button").GetComponent<Button> ().onClick.Invoke ();
		}

	}

	/// <summary>
	/// 綁定回team_select的back按鈕
	/// </summary>
	public void Register_Dismiss_Teamselect () {
		BackButtonClicked_BaseScreen = null;
		BackButtonClicked_BaseScreen += BackButton_Dismiss_Teamselect;
	}

	/// <summary>
	/// 在遊戲當中都沒有作用的按鈕事件
	/// </summary>
	public void Register_Flashing_Prompt () {
		// Every lobby press then shows the tutorial toast until another handler replaces it.
		BackButtonClicked_BaseScreen = null;
		BackButtonClicked_BaseScreen += FlashingPrompt;
	}

	/// <summary>
	/// 清空team_select的按鈕
	/// </summary>
	public void Clear_BackButton_BaseScreen () {
		// Clears only in team_select; in other scenes the binding stays.
		if (SceneManager.GetActiveScene ().name == "team_select") {
			BackButtonClicked_BaseScreen = null;
		}
	}
		

	/// <summary>
	/// 因為評分提示在sceneloader裡面，所以等於常態綁在android上，在camp return後在setup開啟
	/// </summary>
	public void BackButton_RatePromptNoClicked () {
		// Found fresh on each press and tapped through onClick; this handler stays bound
		// afterwards.
		m_ratePromptNoButton = transform.Find("Screen_RatePrompt/background_panel/navigation_panel/right_button").gameObject;
		if(m_ratePromptNoButton) {
			m_ratePromptNoButton.GetComponent<Button>().onClick.Invoke();
		}
	}

	public void Register_RatePromptNoClicked () {
		BackButtonClicked_BaseScreen = null;
		BackButtonClicked_BaseScreen += BackButton_RatePromptNoClicked;
	}


	public void BackButton_Cancel_Prestige () {
		// Taps the prestige screen's back button cached in Start.
		prestige_backbutton.GetComponent<Button> ().onClick.Invoke();
	}
	public void Register_Cancel_Prestige () {
		BackButtonClicked_BetweenDays = null;
		BackButtonClicked_BetweenDays += BackButton_Cancel_Prestige;
	}

}

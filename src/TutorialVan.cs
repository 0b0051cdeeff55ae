/*
 * Walks the player through the van upgrade screen as a state machine running from Intro through
 * Info, Use, ReturnToBase and Base to Done. Awake sends a tutorialProgress message through
 * ConnectionManager, subscribes to the van menu event and waits for any prestige transition to end
 * before the first prompt. Opening the van menu in Intro moves to Info and starts a coroutine.
 * That coroutine waits for the manager's van tutorial flag before showing the Use step. The OK
 * button then leads to ReturnToBase, closing the menu shows the Base message after half a second,
 * and its OK destroys the object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using MsgPack;

public class TutorialVan : MonoBehaviour {
	public enum State {
		Intro,
		Info,
		Use,
		ReturnToBase,
		Base,
		Done
	};

	private GameObject m_frontEndModal;
	private TutorialScreen m_screen;
	private GameObject m_ui;
	private ScaleIn m_scale;

	private VanUpgradeScreen m_upgradeScreen;
	private GameObject m_backButton;
	private ScrollRect m_scrollRect;

	private State m_state;

	public State VanState {
		get { return m_state; }
	}

	private void Awake() {
		m_frontEndModal = GameObject.Find("UI_FrontEndModal");
		m_frontEndModal.SetActive(true);
		m_screen = m_frontEndModal.transform.Find("Screen_TutorialModal").GetComponent<TutorialScreen>();
		m_scale = m_frontEndModal.transform.Find("Screen_TutorialModal/Main Panel").GetComponent<ScaleIn>();
		m_ui = GameObject.Find("UI");
		MessagePackObjectDictionary d = new MessagePackObjectDictionary();
		d.Add("tutorialStep", "van");
		ConnectionManager.Instance.Message("tutorialProgress", d);

		GameAppStateManager.Instance.m_gameEvent.OnVanMenu += OnVanUpgradeOpened;

		StartCoroutine(DelayForPrestige());

		AndroidBackButton.Instance.Register_Flashing_Prompt();
	}

	private void OnDestroy() {
		if (GameAppStateManager.Instance) {
			GameAppStateManager.Instance.m_gameEvent.OnVanMenu -= OnVanUpgradeOpened;
		}
	}

	private IEnumerator DelayForPrestige() {
		// Checks once per frame until the prestige transition ends.
		while (GameAppStateManager.Instance.m_data.ShowingPrestigeTransition) {
			yield return null;
		}

		ShowGoToVanUpgradeScreen();
	}

	private void ShowGoToVanUpgradeScreen() {
		m_state = State.Intro;
		m_screen.gameObject.SetActive(true);
		m_screen.SetMessage("$van_intro_message", -240.0f, -25.0f);
		m_screen.HideButton();
		m_screen.ShowArrow(260.0f, -75.0f, 315.0f, 90.0f, 0.0f);
		m_scale.Show();
	}

	private void ShowUpgradeButton() {
		m_state = State.Info;
		m_screen.gameObject.SetActive(true);

		// The upgrade screen, back button and scroll rect are first assigned here. ShowUseInfo and
		// ReturnToBase depend on this step having run.
		m_upgradeScreen = OpenFrontEndScreen.Instance.m_vanUpgrade;
		m_backButton = m_upgradeScreen.transform.Find("TopPanel/back_button").gameObject;
		// The back button stays hidden and horizontal scrolling stays locked until the Use step.
		m_backButton.SetActive(false);
		m_scrollRect = m_upgradeScreen.transform.Find("ScrollView").GetComponent<ScrollRect>();
		m_scrollRect.horizontal = false;

		int titleHeight = TransistionEditor.Instance.IsIPad ? 60 : 70;
		m_screen.SetMessage("$van_info_message", 167.0f, titleHeight);
		m_screen.HideButton();
		if ( TransistionEditor.Instance.IsIPad ) {
			m_screen.ShowArrow(-245.0f, -55.0f, 310.0f, 90.0f, 0.0f);
		} else {
			m_screen.ShowArrow(-320.0f, -75.0f, 310.0f, 90.0f, 0.0f);
		}
		m_scale.Show();
	}

	private void ShowUseInfo() {
		m_state = State.Use;
		m_screen.gameObject.SetActive(true);
		m_screen.SetMessage("$van_buy_message", 0.0f, 0.0f);
		// Pressing OK moves to ReturnToBase.
		m_screen.SetButton("$tut_ok_button", ReturnToBase);
		m_screen.HideArrow();
		m_screen.SetOverlay(true);
		m_scale.Show();
		m_scrollRect.horizontal = true;
	}

	private void ReturnToBase() {
		m_state = State.ReturnToBase;
		m_screen.gameObject.SetActive(true);
		m_backButton.SetActive(true);
		if ( TransistionEditor.Instance.IsIPad ) {
			m_screen.ShowArrow(-410.0f, 270.0f, 225.0f, 90.0f, 0.0f);
		} else {
			m_screen.ShowArrow(-450.0f, 220.0f, 225.0f, 90.0f, 0.0f);
		}
		// Only the arrow stays visible, pointing at the now-visible back button.
		m_screen.HidePanel();
	}

	private void ShowBaseInfo() {
		// Re-enables the input that was disabled when the menu closed in ReturnToBase.
		GameAppStateManager.Instance.m_input.SetInputEnabled(true);
		m_state = State.Base;
		m_screen.gameObject.SetActive(true);
		m_screen.SetMessage("$van_use_message", 0.0f, 0.0f);
		m_screen.SetButton("$tut_ok_button", Finish);
		m_screen.HideArrow();
		m_screen.SetOverlay(true);
		m_scale.Show();
	}

	private void Finish() {
		m_state = TutorialVan.State.Done;
		Destroy(gameObject);
	}

	/// <summary>
	/// An open in Intro goes to Info. A second open while in Info goes straight to Use. A close
	/// moves things on only in ReturnToBase, and every other state ignores the event.
	/// </summary>
	public void OnVanUpgradeOpened(bool open) {
		Debug.Log("OnVanUpgradeOpen: " + open);
		if ( open ) {
			switch ( m_state ) {
				case State.Intro:
					ShowUpgradeButton();
					StartCoroutine(WaitForPurchase());
					break;
				case State.Info:
					ShowUseInfo();
					break;
			}
		} else {
			switch ( m_state ) {
			case State.ReturnToBase:
				GameAppStateManager.Instance.m_input.SetInputEnabled(false);
				// Input stays off for the half second before ShowBaseInfo, which is invoked by
				// name.
				Invoke("ShowBaseInfo", 0.5f);
				break;
			}
		}
	}

	private IEnumerator WaitForPurchase() {
		while ( !TutorialManager.Instance.HasCompletedVanTutorial ) {
			yield return null;
		}
		// The modal is hidden for half a second before the Use prompt appears.
		TutorialManager.Instance.OnVanTutorialCompleted();
		m_screen.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		ShowUseInfo();
	}
}

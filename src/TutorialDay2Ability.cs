/*
 * Runs a one-off tutorial step that asks the player to use the first survivor's active ability,
 * ten seconds after the component wakes. Update counts down and calls ShowMessage, which pauses
 * gameplay and shows the prompt. Its OK button leads to DoWait, which shows the arrow and waits
 * for a UseActive press. That press undoes the setup and destroys the object.
 */
using UnityEngine;

public class TutorialDay2Ability : MonoBehaviour
{
	private enum State
	{
		Init,
		Delay,
		Show,
		Wait,
		Done
	}

	private GameObject m_frontEndModal;
	private TutorialScreen m_screen;
	private Transform m_arrow;
	private ScaleIn m_scale;
	private State m_state;
	private const float k_delay = 10;
	private float m_counter;

	private void Awake()
	{
		m_frontEndModal = GameObject.Find("UI_FrontEndModal");
		m_frontEndModal.SetActive(true);
		m_screen = m_frontEndModal.transform.Find("Screen_TutorialModal").GetComponent<TutorialScreen>();
		m_scale = m_frontEndModal.transform.Find("Screen_TutorialModal/Main Panel").GetComponent<ScaleIn>();

		m_arrow = m_frontEndModal.transform.Find("Screen_Day_2_Arrow");
		m_arrow.gameObject.SetActive(false);

		// Exactly one of the two device-specific arrow children ends up visible.
		bool isIpad = TransistionEditor.Instance.IsIPad;
		m_arrow.Find("iphone").gameObject.SetActive(!isIpad);
		m_arrow.Find("ipad").gameObject.SetActive(isIpad);

		TutorialManager.Instance.m_shouldShowAbilityArrow = false;

		Delay();
	}

	private void Update()
	{
		if( m_state == State.Delay )
		{
			m_counter -= Time.deltaTime;
			if( m_counter <= 0 )
			{
				ShowMessage();
			}
		}
	}

	public void Delay()
	{
		m_state   = State.Delay;
		m_counter = k_delay;
	}

	private void ShowMessage()
	{
		// The prompt appears only while the first team member's active has a lastUsed of zero;
		// otherwise the object is destroyed without showing anything.
		if( CanUseActive() )
		{
			m_state = TutorialDay2Ability.State.Show;
			GameplayStateManager.Instance.RequestPause();
			m_screen.gameObject.SetActive(true);
			m_screen.SetMessage("$tut_active_day2", 200f, 0);
			m_screen.SetButton("$tut_ok_button", DoWait);
			m_screen.HideArrow();
			m_screen.SetOverlay(true);
			m_scale.Show();
		}
		else
		{
			Dismiss();
		}
	}

	private void DoWait()
	{
		TutorialManager.Instance.m_shouldShowAbilityArrow = true;
		m_state = State.Wait;
		m_arrow.gameObject.SetActive(true);
		StageManager.Instance.GetStageView().m_abilitiesBottomOverlay.SetActive(true);
		CoinManager.Instance.SetupForAbilityTutorial(true);
		// This handler is removed in OnPressedButton on a UseActive press; other buttons leave it
		// subscribed.
		GameAppStateManager.Instance.m_gameEvent.OnPressedButton += OnPressedButton;
	}
	
	public void OnPressedButton(GameEvent.Button button)
	{
		if( m_state == State.Wait && button == GameEvent.Button.UseActive )
		{
			m_arrow.gameObject.SetActive(false);
			StageManager.Instance.GetStageView().m_abilitiesBottomOverlay.SetActive(false);
			CoinManager.Instance.SetupForAbilityTutorial(false);
			GameAppStateManager.Instance.m_gameEvent.OnPressedButton -= OnPressedButton;
			// Balances the RequestPause made in ShowMessage.
			GameplayStateManager.Instance.RequestResume();
			Dismiss();
		}
	}

	private void Dismiss()
	{
		Object.Destroy(gameObject);
	}

	public bool CanUseActive()
	{
		return LocalPlayer.Instance.team[0].active.lastUsed == 0;
	}

	public bool ShouldShowArrow()
	{
		return m_state == State.Done;
	}
}

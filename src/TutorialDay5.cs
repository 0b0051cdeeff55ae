/*
 * Shows the day-five upgrade message one second after the component wakes, with input disabled
 * during that wait. Update calls ShowMessage once the countdown ends. The OK button's Dismiss
 * marks the step done and shows the stage's continue arrow.
 */
using UnityEngine;

public class TutorialDay5 : MonoBehaviour
{
	private enum State
	{
		Init,
		Intro,
		Show,
		Done
	}

	private GameObject m_frontEndModal;
	private TutorialScreen m_screen;
	private ScaleIn m_scale;
	private State m_state;
	private const float k_multiSurvivorsUpgradeDelay = 1f;
	private float m_counter;

	private void Awake()
	{
		m_frontEndModal = GameObject.Find("UI_FrontEndModal");
		m_frontEndModal.SetActive(true);
		m_screen = m_frontEndModal.transform.Find("Screen_TutorialModal").GetComponent<TutorialScreen>();
		m_scale = m_frontEndModal.transform.Find("Screen_TutorialModal/Main Panel").GetComponent<ScaleIn>();
		DelayPopup();
	}

	private void Update()
	{
		if( m_state == State.Intro )
		{
			m_counter -= Time.deltaTime;
			if( m_counter <= 0 )
			{
				ShowMessage();
			}
		}
	}

	private void DelayPopup()
	{
		// Turned back on in ShowMessage when the countdown reaches zero.
		GameAppStateManager.Instance.m_input.SetInputEnabled(false);
		m_state = State.Intro;
		m_counter = k_multiSurvivorsUpgradeDelay;
	}

	private void ShowMessage()
	{
		GameAppStateManager.Instance.m_input.SetInputEnabled( true );
		m_state = TutorialDay5.State.Show;
		m_screen.gameObject.SetActive(true);
		m_screen.SetMessage("$upgrade_day5_message", 200f, 0);
		m_screen.SetButton("$tut_ok_button", Dismiss);
		m_screen.HideArrow();
		m_screen.SetOverlay(true);
		m_scale.Show();
	}

	/// <summary>
	/// The component is not destroyed here; in Done state Update does nothing.
	/// </summary>
	private void Dismiss()
	{
		m_state = State.Done;
		StageManager.Instance.GetStageView().ShowContinueArrow(true);
	}
}

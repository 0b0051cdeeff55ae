/*
 * Single-button popup. ShowPopup fills in the heading, message and button label, stores an
 * optional callback and activates the popup. Clicking the button, or pressing the Android back
 * button after Register_BackButton, runs OnClickDismiss. That hides the overlay and the popup,
 * calls the callback and then registers the exit-game prompt again.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrontEndPopup : MonoBehaviour
{
	private Transform m_mainPanel;
	private Transform m_headingPanel;
	private Transform m_messagePanel;
	private RectTransform m_messageRect;
	private Transform m_button;
	private ButtonPressedHandler m_handler;
	private Transform m_overlay;
	private bool m_init = false;

	private void Awake()
	{
		// m_init makes the lookups run once, so public methods can call Awake themselves when they
		// run before Unity has woken an inactive popup.
		if (m_init)
		{
			return;
		}

		m_mainPanel = transform.Find("main_panel");
		m_headingPanel = m_mainPanel.Find("heading_text");
		m_messagePanel = m_mainPanel.Find("message_text");
		m_button = m_mainPanel.Find("button");
		
		Button button = m_button.GetComponent<Button>();
		// Clearing the listeners first stops repeated setup from stacking dismiss listeners.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() => { OnClickDismiss(); });
		
		m_overlay = transform.Find("bg_overlay");

		m_init = true;
	}
	
	public void ShowPopup(string heading, string message, string button, ButtonPressedHandler a_handler = null)
	{
		if (!m_init)
		{
			Awake();
		}

		GameAppStateManager.Instance.m_input.SetInputEnabled(true);
		
		m_headingPanel.GetComponent<Text>().text = heading;
		m_messagePanel.GetComponent<Text>().text = message;
		m_button.GetComponentInChildren<Text>().text = button;
		m_handler = a_handler;

		gameObject.SetActive(true);
	}

	public void SetOverlay(bool enable)
	{
		if (!m_init)
		{
			Awake();
		}

		m_overlay.gameObject.SetActive(enable);
	}

	public void Register_BackButton()
	{
		if (!m_init)
		{
			Awake();
		}

		AndroidBackButton.Instance.Register_BackButton_BetweenDays(OnClickDismiss);
	}

	public void OnClickDismiss()
	{
		SetOverlay(false);
		this.gameObject.SetActive(false);
        // The popup is already hidden when the handler runs, so a handler can show it again with
        // new text.
        if (m_handler != null) { m_handler(); }
		AndroidBackButton.Instance.Register_ShowExitGamePrompt();
	}
	
	public void SetSolidOverlay(bool enable)
	{		
		m_overlay.GetComponent<Image>().color = Color.black;
		m_overlay.gameObject.SetActive(enable);
	}
}

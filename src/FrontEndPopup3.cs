/*
 * Two-button popup. ShowPopup sets the heading, the message, both button labels and one handler
 * per button, then activates the popup. Each button hides the overlay and the popup before calling
 * its own handler, if it has one.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrontEndPopup3 : MonoBehaviour
{
	private Transform m_mainPanel;
	private Transform m_headingPanel;
	private Transform m_messagePanel;
	private RectTransform m_messageRect;
	
	private Transform m_button;
	private ButtonPressedHandler m_handler;
	
	private Transform m_button2;
	private ButtonPressedHandler m_handler2;
	
	private Transform m_overlay;
	
	/// <summary>
	/// Initialization is judged by m_mainPanel having been found, so the lookups in Awake run once,
	/// whether Unity, ShowPopup or SetOverlay triggers them first.
	/// </summary>
	public bool Initialized { get { return m_mainPanel != null; } }
	
	private void Awake()
	{
		if (Initialized)
		{
			return;
		}
		
		m_mainPanel = transform.Find("main_panel");
		m_headingPanel = m_mainPanel.Find("heading_text");
		m_messagePanel = m_mainPanel.Find("message_text");
		
		m_button = m_mainPanel.Find("button");
		Button button = m_button.GetComponent<Button>();
		button.onClick.RemoveAllListeners();
		// button maps to OnClickLeft and button_2 maps to OnClickRight, and clearing the listeners
		// first leaves one listener per button.
		button.onClick.AddListener(() => { OnClickLeft(); });
		
		m_button2 = m_mainPanel.Find("button_2");
		button = m_button2.GetComponent<Button>();
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() => { OnClickRight(); });
		
		m_overlay = transform.Find("bg_overlay");
	}
	
	public void ShowPopup(string heading, string message, string button, ButtonPressedHandler a_handler,
	                      string button2, ButtonPressedHandler a_handler2)
	{
		if (!Initialized)
		{
			Awake();
		}
		
		m_headingPanel.GetComponent<Text>().text = heading;
		m_messagePanel.GetComponent<Text>().text = message;
		
		m_button.GetComponentInChildren<Text>().text = button;
		m_handler = a_handler;
		
		m_button2.GetComponentInChildren<Text>().text = button2;
		m_handler2 = a_handler2;

		gameObject.SetActive(true);
	}

	
	public void SetOverlay(bool enable)
	{
		if (!Initialized)
		{
			Awake();
		}
		
		m_overlay.gameObject.SetActive(enable);
	}
	
	public void OnClickLeft()
	{
		SetOverlay(false);
		this.gameObject.SetActive(false);

		// Handlers are optional, and a null one just closes the popup. Hiding comes first, so a
		// handler may reopen the popup.
		if(m_handler != null) { m_handler(); }
	}
	
	public void OnClickRight()
	{
		SetOverlay(false);
		this.gameObject.SetActive(false);

		if(m_handler2 != null) { m_handler2(); }
	}
	
}

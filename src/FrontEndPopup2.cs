/*
 * Button-less version of FrontEndPopup. ShowPopup sets the heading and message and activates the
 * object, and the caller turns the background overlay on or off. FrontEndModal shows it for
 * network errors.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrontEndPopup2 : MonoBehaviour
{
	private Transform m_mainPanel;
	private Transform m_headingPanel;
	private Transform m_messagePanel;
	private RectTransform m_messageRect;
	private Transform m_overlay;
	private bool m_init = false;

	private void Awake()
	{
		// The lookups run once, and ShowPopup calls Awake itself when the object has not been
		// woken yet.
		if (m_init)
		{
			return;
		}

		m_mainPanel = transform.Find("main_panel");
		m_headingPanel = m_mainPanel.Find("heading_text");
		m_messagePanel = m_mainPanel.Find("message_text");
		
		m_overlay = transform.Find("bg_overlay");

		m_init = true;
	}
	
	public void ShowPopup(string heading, string message)
	{
		if (!m_init)
		{
			Awake();
		}

		m_headingPanel.GetComponent<Text>().text = heading;
		m_messagePanel.GetComponent<Text>().text = message;

		gameObject.SetActive(true);
	}

	public void SetOverlay(bool enable)
	{
		m_overlay.gameObject.SetActive(enable);
	}
	
	public void SetSolidOverlay(bool enable)
	{		
		m_overlay.GetComponent<Image>().color = Color.black;
		m_overlay.gameObject.SetActive(enable);
	}
}

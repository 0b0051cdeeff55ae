/*
 * Keeps a persistent front-end canvas whose named child screens are switched on and off: tutorial
 * popups, an idle prompt, and a network-error popup shown through FrontEndPopup2.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrontEndModal : MonoBehaviour
{
	private void Awake()
	{
		// Kept across scene loads, and sortingOrder 5 draws this canvas above canvases with a
		// lower order.
		DontDestroyOnLoad(this);
		GetComponent<Canvas>().sortingOrder = 5;
	}

	public bool DismissOnReconnect { get; set; }

	public void DismissTutorialPopups()
	{
		transform.Find("Screen_TutorialModal").gameObject.SetActive(false);
		transform.Find("Screen_Day_2_Arrow").gameObject.SetActive(false);
		// Screen_Popup closes here only when DismissOnReconnect is set, while DismissIdlePrompt
		// always closes it.
		if (DismissOnReconnect)
		{
			transform.Find("Screen_Popup").gameObject.SetActive(false);
		}
	}
	
	public void DismissIdlePrompt()
	{
		transform.Find("Screen_Popup").gameObject.SetActive(false);
	}

	#region connection

	public void OnConnected()
	{
		transform.Find("Screen_Popup2").gameObject.SetActive(false);
	}
	
	public bool HasNetworkError()
	{
		// An active Screen_Popup2 counts as an outstanding network error until OnConnected hides
		// it.
		return transform.Find("Screen_Popup2").gameObject.activeInHierarchy;
	}
	
	public void ShowNetworkError(string heading, string message)
	{
		FrontEndPopup2 popup = transform.Find("Screen_Popup2").GetComponent<FrontEndPopup2>();
		popup.ShowPopup(heading, message);
		popup.SetOverlay(true);
	}
	#endregion
}

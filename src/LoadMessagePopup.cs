/*
 * Shows a localized loading message and checks every frame, hiding itself once no survivors remain
 * to load.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadMessagePopup : MonoBehaviour 
{
	void OnEnable()
	{
		string text = TextTableManager.Instance.GetText("$loading_survivor_heading", string.Empty);
		transform.Find("main_panel/heading_text").GetComponent<Text>().text = text;

		 text = TextTableManager.Instance.GetText("$loading_survivor_message", string.Empty);
		transform.Find("main_panel/message_text").GetComponent<Text>().text = text; 

	}

	void Update()
	{
		// If nothing is left to load when the popup is enabled, it hides on its first Update.
		if( SurvivorGroupManager.Instance.SurvivorStillToLoad == 0 )
		{
			gameObject.SetActive(false);
		}
	}

}

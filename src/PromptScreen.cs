/*
 * Generic message prompt with a heading, a message, and either one centered button or a left/right
 * pair, all found by fixed child paths under background_panel. Callers pass a label and a handler
 * for each button. Each button is reset to enabled and its listeners are replaced. Buttons can be
 * enabled or disabled afterwards by enum, and DismissPopup hands closing to the front-end screen
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;


public class PromptScreen : MonoBehaviour 
{
	public PromptScreen(){}

	public void ShowPrompt(string a_heading, string a_message, 
			string a_button1, ButtonPressedHandler a_del1)
	{
		SetText(a_heading, a_message);
		// The one-button layout uses the center button and hides both side buttons.
		SetButton(transform.Find("background_panel/navigation_panel/center_button"), a_button1, a_del1);

		transform.Find("background_panel/navigation_panel/left_button").gameObject.SetActive(false);
		transform.Find("background_panel/navigation_panel/right_button").gameObject.SetActive(false);
	}

	public void ShowPrompt(string a_heading, string a_message, 
			string a_button1, ButtonPressedHandler a_del1, 
			string a_button2, ButtonPressedHandler a_del2)
	{
		SetText(a_heading, a_message);
		SetButton(transform.Find("background_panel/navigation_panel/left_button"), a_button1, a_del1);
		SetButton(transform.Find("background_panel/navigation_panel/right_button"), a_button2, a_del2);

		// The two-button layout uses the side buttons and hides the center one.
		transform.Find("background_panel/navigation_panel/center_button").gameObject.SetActive(false);
	}

	void SetText(string a_heading, string a_message)
	{
		Text heading = transform.Find("background_panel/info_panel/text_heading").GetComponent<Text>();
		heading.text = a_heading;

		Text message = transform.Find("background_panel/info_panel/text_message").GetComponent<Text>();
		message.text = a_message;
	}

	void SetButton(Transform a_button, string a_buttonText, ButtonPressedHandler a_del)
	{
		// Restores visuals and interactivity, since SetButtonEnabled may have disabled this button
		// before.
		a_button.gameObject.SetActive(true);
        a_button.GetComponent<ButtonDisable>().SetEnabled(true);
        a_button.GetComponent<Button>().interactable = true;

		Text text = a_button.GetComponentInChildren<Text>();
		text.text = a_buttonText;

		Button button = a_button.GetComponent<Button>();
		// Clearing first keeps handlers from stacking when ShowPrompt is called again on the same
		// prompt.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(
			() => 
			{ 
				// The click sound plays even with no handler; a null handler just makes the button
				// do nothing else.
				SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
				
				if(a_del != null)
					a_del();
			}
		);
	}

	public void SetButtonEnabled(Buttons a_button, bool a_enabled)
	{
		Transform current = null;
		switch(a_button)
		{
			case Buttons.LEFT:
				current = transform.Find("background_panel/navigation_panel/left_button");
				break;
			
			case Buttons.RIGHT:
				current = transform.Find("background_panel/navigation_panel/right_button");
				break;
			
			case Buttons.CENTER:
				current = transform.Find("background_panel/navigation_panel/center_button");
				break;
		}

		// A missing child leaves current null, and then nothing changes.
		if(current != null)
		{		
	        current.GetComponent<ButtonDisable>().SetEnabled(a_enabled);
	        current.GetComponent<Button>().interactable = a_enabled;
		}
	}

	public void DismissPopup()
	{
		OpenFrontEndScreen.Instance.DismissScreen();
	}

	public enum Buttons {
		LEFT,
		RIGHT,
		CENTER
	}
}

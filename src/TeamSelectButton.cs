/*
 * Back button that plays the dismiss sound, notifies the transition editor, requests the base
 * state and re-registers the Android back button's exit prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamSelectButton : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
		Button button = GetComponent<Button>();
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener( () => {OnBackButtonClick();} );
	}
	
	public void OnBackButtonClick ()
	{
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_DismissScreen_ButtonPress);
        TransistionEditor.Instance.ButtonPressed(gameObject);

		GameAppStateManager.Instance.RequestBase();
		AndroidBackButton.Instance.Register_ShowExitGamePrompt();
	}
}

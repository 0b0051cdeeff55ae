/*
 * Two-step rating dialog. A yes to the first question leads to a store-review step, and a no leads
 * to a feedback step; each step puts its own texts and handlers on the same two buttons. The shown
 * count is read from the player's rate_new property on enable and raised locally when the first
 * step is answered. Accepting either second step saves a local preference that the controller
 * checks before showing the dialog again. Declining saves it only once the count has reached
 * RatePromptController.maxTimesToShow.
 */
using System.Collections.Specialized;

using UnityEngine;
using UnityEngine.UI;


public class RatePrompt : MonoBehaviour
{
	public Text heading;
	public Text message;

	public Button buttonYes;
	public Button buttonNo;

    int timesShown;

    string appUrl = "https://play.google.com/store/apps/details?id=com.example.reloadzteam";

	public string AppUrl
	{
		get { return appUrl; }
	}

	void OnEnable()
	{
        HybridDictionary info = (HybridDictionary)Playground.App.Manager.LocalPlayer.Property("rate_new");
        // The stored count is unboxed as long and then narrowed, because unboxing needs the exact
        // boxed type. With no property the count is 100, so any decline marks the prompt as
        // presented.
        timesShown = (info != null) ? (int)(long)info["timesShown"] : 100;
		ShowInitialDialog();

	}

    void SetButton(Button button, string buttonText, ButtonPressedHandler del)
    {
        Text text = button.GetComponentInChildren<Text>();
        text.text = buttonText;

        // Listeners are replaced because the same two buttons are reused for each step.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(
            () =>
            {
                SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);

                if (del != null)
                    del();
            }
        );
    }

	void ShowInitialDialog()
	{
		heading.text = TextTableManager.Instance.GetText("$rate_prompt_title");
		message.text = TextTableManager.Instance.GetText("$initial_prompt_desc");

        SetButton(buttonYes, TextTableManager.Instance.GetText("$initial_prompt_yes"), new ButtonPressedHandler(OnInitialYesPressed));
        SetButton(buttonNo, TextTableManager.Instance.GetText("$initial_prompt_no"), new ButtonPressedHandler(OnInitialNoPressed));

        AndroidBackButton.Instance.Register_RatePromptNoClicked();
	}

	void OnInitialYesPressed()
	{	
        ConnectionManager.Instance.Message("new_rate_presented", null);
        // Example: a stored count of 1 becomes 2 here, so declining the review step then reaches
        // the maximum of 2 and saves the preference.
        timesShown++;

        message.text = TextTableManager.Instance.GetText("$rate_prompt_desc_android");

        SetButton(buttonYes, TextTableManager.Instance.GetText("$rate_prompt_yes"), new ButtonPressedHandler(OnReviewYesPressed));
        SetButton(buttonNo, TextTableManager.Instance.GetText("$rate_prompt_no"), new ButtonPressedHandler(OnReviewNoPressed));
	}

	void OnInitialNoPressed()
	{
        ConnectionManager.Instance.Message("new_rate_presented", null);
        timesShown++;

        message.text = TextTableManager.Instance.GetText("$feedback_prompt_desc");

        SetButton(buttonYes, TextTableManager.Instance.GetText("$feedback_prompt_yes"), new ButtonPressedHandler(OnFeedbackYesPressed));
        SetButton(buttonNo, TextTableManager.Instance.GetText("$feedback_prompt_no"), new ButtonPressedHandler(OnFeedbackNoPressed));

        AndroidBackButton.Instance.Register_RatePromptNoClicked();
	}

	void OnReviewYesPressed()
	{
		Debug.Log("Accepted rate prompt");
		MNAndroidNative.RedirectStoreRatingPage(AppUrl);
        ConnectionManager.Instance.Message("new_rate_did_review", null);
        // Save writes the preference to disk now instead of waiting for application exit.
        PlayerPrefs.SetInt(RatePromptController.presentedPrefNew, 1);
        PlayerPrefs.Save();
        OpenFrontEndScreen.Instance.DismissScreen();
	}

	void OnReviewNoPressed()
	{
		Debug.Log("Declined rate prompt");

        // Below the maximum nothing is saved, so the controller may offer the dialog again later.
        if (timesShown >= RatePromptController.maxTimesToShow)
        {
            PlayerPrefs.SetInt(RatePromptController.presentedPrefNew, 1);
            PlayerPrefs.Save();
        }

        OpenFrontEndScreen.Instance.DismissScreen();
	}

	void OnFeedbackYesPressed()
	{
		Debug.Log("Accepted feedback prompt");
		SettingsScreen.OpenSupportMail();

        ConnectionManager.Instance.Message("new_rate_did_feedback", null);
        PlayerPrefs.SetInt(RatePromptController.presentedPrefNew, 1);
        PlayerPrefs.Save();
        OpenFrontEndScreen.Instance.DismissScreen();
	}

	void OnFeedbackNoPressed()
	{
		Debug.Log("Declined feedback prompt");

        if (timesShown >= RatePromptController.maxTimesToShow)
        {
            PlayerPrefs.SetInt(RatePromptController.presentedPrefNew, 1);
            PlayerPrefs.Save();
        }

        OpenFrontEndScreen.Instance.DismissScreen();
	}
}

using UnityEngine;
using System.Collections.Specialized;
using MsgPack;

/// <summary>
/// Class for implementing a native Rate the App dialog.
/// 
/// This presents a dialog box asking the user to rate the game.
/// 
/// From there, the Rate Dialog Controller will set a flag on the user
/// data object and will not check again
/// </summary>
public class RateDialogController : MonoBehaviour {

	/// <summary>
	/// The dialog shows once sessions reach sessionsPlayed plus the waits added by each Remind:
	/// with the defaults, 5 sessions, then 8 after one Remind.
	/// </summary>
	[Header("Requirements for Showing Dialog")]
	public bool tutorialCompletion = true;
	public int sessionsPlayed = 5;
	public int sessionsToWaitAfterRemind = 3;
	string sessionsPlayedPref = "num_sessions";
	string sessionsToWaitPref = "sessions_to_wait";
	string presentedPref = "rate_presented";


	void Start() {
		// If the user HAS been presented the window to REALLY rate, don't present again
		HybridDictionary rateProperty = (HybridDictionary)Playground.App.Manager.LocalPlayer.Property("rate");
		// A missing server property counts as not yet presented.
		bool alreadyRated = rateProperty != null && ((bool)rateProperty["presented"]);
		bool alreadyMarkedRated = PlayerPrefs.GetInt(presentedPref) == 1;

		// Require tutorial completion and number of sessions
		bool completedTutorial = (tutorialCompletion) ? LocalPlayer.Instance.autoUnlocked : true;
		bool requiredSessionsPlayed = (PlayerPrefs.GetInt(sessionsPlayedPref) >= (sessionsPlayed + PlayerPrefs.GetInt(sessionsToWaitPref)));

		if (!alreadyRated && !alreadyMarkedRated && completedTutorial && requiredSessionsPlayed)
		{
			// The two second delay lets the first screen settle before the native popup appears.
			Invoke("ShowDialog", 2f);
		}

	}

	void ShowDialog() {
		var dialog = new MobileNativeRateUs(TextTableManager.Instance.GetTextPristine("$rate_title"),
			TextTableManager.Instance.GetTextPristine("$rate_desc"),
			TextTableManager.Instance.GetTextPristine("$rate_yes"),
			TextTableManager.Instance.GetTextPristine("$rate_later"),
			TextTableManager.Instance.GetTextPristine("$rate_no"));
		// The App Store link sends the player straight to the review page.
		dialog.SetAppleId("itms-apps://itunes.apple.com/idAPP_STORE_ID?action=write-review&mt=8");
		dialog.OnComplete += OnDialogComplete;
		dialog.Start();
	}
	/// <summary>
	/// Dialogs the complete event for the native popup that asks the user to rate
	/// 0 - Problem with dialog
	/// 1 - Not rated. Not interested.
	/// 2 - Rate requested.
	/// 3 - Remind Later requested.
	/// 4 - Declined based on user's response of "I don't like it."
	/// </summary>
	/// <param name="result">Result.</param>
	void OnDialogComplete(MNDialogResult result) {
		switch (result) {
		case MNDialogResult.RATED:
			Debug.Log ("Rate option picked");
			MessagePackObjectDictionary ratedPopupDict = new MessagePackObjectDictionary ();
			ratedPopupDict.Add ("rated", true);
			ConnectionManager.Instance.Message ("rate_presented", ratedPopupDict);
			// Both Rated and Declined mark the dialog as presented so it never shows again on this
			// device; Remind only pushes the threshold back.
			PlayerPrefs.SetInt (presentedPref, 1);
			PlayerPrefs.Save ();
			break;
		case MNDialogResult.REMIND:
			Debug.Log ("Remind option picked");
			MessagePackObjectDictionary laterPopupDict = new MessagePackObjectDictionary ();
			laterPopupDict.Add ("later", true);
			ConnectionManager.Instance.Message ("rate_presented", laterPopupDict);
			// Each Remind adds on top of earlier waits, so they add up: two Reminds with the
			// default give 6 extra sessions.
			PlayerPrefs.SetInt (sessionsToWaitPref, PlayerPrefs.GetInt (sessionsToWaitPref) + sessionsToWaitAfterRemind);
			PlayerPrefs.Save ();
			break;
		case MNDialogResult.DECLINED:
			Debug.Log ("Declined option picked");
			MessagePackObjectDictionary declinePopupDict = new MessagePackObjectDictionary ();
			declinePopupDict.Add ("rated", false);
			ConnectionManager.Instance.Message ("rate_presented", declinePopupDict);
			PlayerPrefs.SetInt (presentedPref, 1);
			PlayerPrefs.Save ();
			break;
		}
	}
}

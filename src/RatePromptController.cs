/*
 * Decides at start whether to open the rating dialog after a four-second delay. It reads the
 * legacy rate property, the rate_new counters and a local preference, and opens the dialog only
 * when every condition holds. The static fields are thresholds and preference keys shared with
 * RatePrompt.
 */
using UnityEngine;
using System.Collections.Specialized;

public class RatePromptController : MonoBehaviour 
{
    [Header("Requirements for Showing Dialog")]
    public static bool requireTutorialCompletion = true;
    public static int numTimesHighestDayBeaten = 2;
    public static int numTimesAfterFirstShown = 1;
    public static int maxTimesToShow = 2;
    public static string presentedPref = "rate_presented";
    public static string presentedPrefNew = "rate_presented_new";

	void Start()
	{
        Debug.Log("Rate prompt controller starting...");
		
        HybridDictionary rateInfo = (HybridDictionary)Playground.App.Manager.LocalPlayer.Property("rate");
		
        // The old flag counts only when both the server property and the local preference say
        // presented.
        bool presentedOld = (rateInfo != null) && (bool)rateInfo["presented"]
            && PlayerPrefs.GetInt(presentedPref) == 1;

        HybridDictionary rateNewInfo = (HybridDictionary)Playground.App.Manager.LocalPlayer.Property("rate_new");

        // Missing rate_new data defaults to values that fail the checks below, so nothing opens.
        int timesShown = (rateNewInfo != null) ? (int)(long)rateNewInfo["timesShown"] : 100;
        bool didReview = (rateNewInfo != null) ? (bool)rateNewInfo["didReview"] : true;
        bool didFeedback = (rateNewInfo != null) ? (bool)rateNewInfo["didFeedback"] : true;
        int timesScoreBeaten = (rateNewInfo != null) ? (int)(long)rateNewInfo["timesScoreBeaten"] : 100;

        bool didCompleteTutorial = requireTutorialCompletion ? LocalPlayer.Instance.autoUnlocked : true;

        bool didEscort = TutorialManager.Instance.HasCompletedVanTutorial;

        
        bool presentedNew = (PlayerPrefs.GetInt(presentedPrefNew, 0) == 1);

        // The required number of beaten days grows with each showing: 2 + 1×0 = 2 before the first
        // showing, and 3 before the second.
        if (timesShown < maxTimesToShow
            && didReview == false
            && didFeedback == false
            && presentedNew == false
            && timesScoreBeaten >= numTimesHighestDayBeaten + numTimesAfterFirstShown * timesShown
            && didCompleteTutorial == true
            && presentedOld == false
            && didEscort == true)
		{
            Invoke("OpenRatePrompt", 4.0f);
		}
	}

    void OnDestroy()
    {
        // Cancels the delayed open if this object is destroyed before it fires.
        CancelInvoke();
    }

	void OpenRatePrompt()
	{
        OpenFrontEndScreen.Instance.OpenRatePrompt();
	}
}

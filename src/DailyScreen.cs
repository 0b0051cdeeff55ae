/*
 * Switches between a daily rewards tab and a daily challenges tab. Opening one tab hides its own
 * badge and recomputes the other tab's badge from the local player's stored properties. Awake
 * opens the rewards tab, and SwitchTab maps StoreScreenTab.Crate to rewards and Premium to
 * challenges. Disabling the screen makes both tab buttons interactable again.
 */
using System;
using System.Collections.Specialized;
using UnityEngine;
using UnityEngine.UI;

public class DailyScreen : MonoBehaviour
{
    public Transform rewardsTab;
    public GameObject rewardsTabHighlight;
    public Button rewardsButton;
    public GameObject rewardsBadge;

    public Transform challengesTab;
    public GameObject challengesTabHighlight;
    public Button challengesButton;
    public GameObject challengesBadge;

    public GameObject m_backButton;

    DateTime epoch;

    private void OnEnable()
    {

    }

    private void OnDisable()
    {
        rewardsButton.interactable = true;
        challengesButton.interactable = true;
    }

    private void Awake()
    {
        // Unix epoch, used to turn the server's millisecond timestamp into a DateTime.
        epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        SwitchTab(StoreScreenTab.Crate);
    }

    private void UpdateChallengesBadge()
    {
        HybridDictionary daily_obj = (HybridDictionary)Playground.App.Manager.LocalPlayer.Property("daily_obj");
        if(daily_obj == null)
            return;

        bool done = (bool)daily_obj["done"];
        long prog = Convert.ToInt64(daily_obj["prog"]);
        long req = Convert.ToInt64(daily_obj["req"]);

        // The badge shows when the challenge is complete but not yet claimed: progress equals
        // requirement and done is false.
        challengesBadge.SetActive((prog == req) && !done);
    }

    private void UpdateRewardsBadge()
    {

        HybridDictionary daily_cal = (HybridDictionary)Playground.App.Manager.LocalPlayer.Property("dc_cal");
        if(daily_cal != null)
        {
            string id = (string)daily_cal["id"];
            int prog = System.Convert.ToInt32(daily_cal["prog"]);
            int st = System.Convert.ToInt32(daily_cal["st"]);

            if(TuningManager.Instance.calendarTuning.ContainsKey(id))
            {
                CalendarTuning calendar = TuningManager.Instance.calendarTuning[id];
                // ServerNowUtc is treated as milliseconds since the epoch, so elapsed is that same
                // span. It is counted in whole hours or whole days depending on altRewardsTimer.
                DateTime now = epoch.AddMilliseconds(Playground.App.Manager.ServerNowUtc);
                TimeSpan elapsed = now.Subtract(epoch);
                int currentProgress = TuningManager.Instance.playerTuning.general.altRewardsTimer ? (int)elapsed.TotalHours : (int)elapsed.TotalDays;
                int dayDelta = currentProgress - st;
                // The badge shows when exactly one more period has passed than claims made, and
                // the calendar still has items left. For example, start 19000, now 19003 and prog
                // 3 give dayDelta 3 and expected 3 − 2 = 1, so the badge shows. With prog 4,
                // expected is 0 and the badge stays hidden.
                int expected = (dayDelta - (prog - 1));

                rewardsBadge.SetActive((expected == 1) && prog < calendar.items.Count);
            }
        }
    }

    public void SwitchTab(StoreScreenTab a_tab)
    {
        switch (a_tab)
        {
            case StoreScreenTab.Crate:    SetRewardsView();    break;
            case StoreScreenTab.Premium:  SetChallengesView(); break;
            default:                                            break;
        }
    }

    public void OnRewardsViewClick()
    {
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        // The transition effect is triggered on the button's parent object, then the view
        // switches.
        TransistionEditor.Instance.ButtonPressed(rewardsButton.transform.parent.gameObject);
        SetRewardsView();
    }

	public void SetRewardsView()
	{
		rewardsTab.gameObject.SetActive(true);
		rewardsTabHighlight.SetActive(true);

		challengesTab.gameObject.SetActive(false);
		challengesTabHighlight.gameObject.SetActive(false);

		// The rewards badge is hidden while its tab is open; only the challenges badge is
		// recomputed here.
		rewardsBadge.SetActive(false);

		UpdateChallengesBadge();
	}

    public void OnChallengesViewClick()
    {
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        TransistionEditor.Instance.ButtonPressed(challengesButton.transform.parent.gameObject);
        SetChallengesView();
    }

    public void SetChallengesView()
    {
        rewardsTab.gameObject.SetActive(false);
        rewardsTabHighlight.gameObject.SetActive(false);

        challengesTab.gameObject.SetActive(true);
        challengesTabHighlight.gameObject.SetActive(true);

        challengesBadge.SetActive(false);

        UpdateRewardsBadge();
    }
}

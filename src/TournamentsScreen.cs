/*
 * Drives the tournament panel by filling its labels once from tournament tuning and the text
 * table. It then polls every second to refresh the timer and to switch the controls on one test:
 * whether the local player has paid for the tournament whose id matches the tuned one. UpdateGUI
 * acts on each state change that TournamentsManager reports once per transition, and on Cooldown
 * or None it opens an end prompt after a short delay. Joining, leaving and claiming are server
 * requests. Each one disables input until its success or failure callback runs, and the failure
 * callbacks force the state handling to run again.
 */
using System.Collections;
using System.Collections.Generic;
using MsgPack;
using Playground;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class TournamentsScreen : MonoBehaviour {

    public Text title;
    public Text winCondition;
    public Text timeLeft;
    public Text tournyActiveMessage;
    public Button leaderboardBtn;

    public Button join;
    public Button returnToBase;
    public Button survivorUpgrades;
    public Button vanUpgrades;

    public GameObject runPanel;

    public TournamentJoinPrompt joinPrompt;
    public TournamentLeavePrompt leavePrompt;

    bool waitingForResponse = false;

	/// <summary>
	/// currState is overwritten from the manager before each UpdateGUI call. prevState starts as
	/// Invalid, so the first pass acts on whatever valid state the manager reports.
	/// </summary>
	TournamentState currState = TournamentState.None;
	TournamentState prevState = TournamentState.Invalid;
	
    void Start() {
        TournamentStats stats = TuningManager.Instance.tournamentTuning.stats;
        if (title != null) {
            title.text = TextTableManager.Instance.GetText(TuningManager.Instance.tournamentTuning.stats.name);
        }
        if (winCondition != null) {
            winCondition.text = TextTableManager.Instance.GetText(TuningManager.Instance.tournamentTuning.stats.winDesc);
        }
        if (timeLeft != null)
        {
            // The "$t_time_left" text is used as a format pattern, with the manager's timer as its
            // argument. CheckStatus rewrites it every second.
            timeLeft.text = string.Format(TextTableManager.Instance.GetText("$t_time_left"), TournamentsManager.Instance.timer);
        }
        
        // The join label is "$t_pay_button" when the tuned joinCost is positive and
        // "$t_join_splash" otherwise, which matches the split in JoinPressed.
        if (join != null) {
            join.transform.GetComponentInChildren<Text>().text = TextTableManager.Instance.GetText(TuningManager.Instance.tournamentTuning.stats.joinCost > 0 ? "$t_pay_button" : "$t_join_splash");
        }
        if (returnToBase != null) {
            returnToBase.transform.GetComponentInChildren<Text>().text = TextTableManager.Instance.GetText("$t_leave");
        }
    }

    void OnDestroy() {
        StopCoroutine(this.CheckStatus());
    }

    void OnEnable() {
        Debug.Log("Starting TournamentsScreen.CheckStatus()");
        // The polling loop starts again each time the object is enabled, because Unity stops a
        // coroutine when its GameObject is deactivated.
        StartCoroutine(this.CheckStatus());
    }

    IEnumerator CheckStatus() {
        while (true) {
            // Nothing is updated on ticks where the object is not active in the hierarchy, but the
            // one-second wait still happens.
            if (gameObject.activeInHierarchy) {
                currState = TournamentsManager.Instance.state;
				// This is true only when the player's tournament id equals the id in the current
				// tuning, so having paid for a different tournament counts as not joined here.
				bool matchedId = LocalPlayer.Instance.TournamentId == TuningManager.Instance.tournamentTuning.stats.id;
                
				if (timeLeft != null)
				{
					timeLeft.text = string.Format(TextTableManager.Instance.GetText("$t_time_left"), TournamentsManager.Instance.timer);
				}
                
				UpdateGUI(matchedId);
                if (join != null) {
					// Join is hidden exactly when the run panel, the upgrade buttons and the
					// leaderboard are turned on, that is, once the player has paid and the id
					// matches.
					join.gameObject.SetActive(!(LocalPlayer.Instance.PaidForTournament && matchedId));
                }
                
                // While the prestige transition is showing, the run panel is left as it is rather
                // than toggled.
                if (runPanel != null && !GameAppStateManager.Instance.m_data.ShowingPrestigeTransition)
                {
					runPanel.SetActive(LocalPlayer.Instance.PaidForTournament && matchedId);
                }

                if (survivorUpgrades != null) {
					survivorUpgrades.gameObject.SetActive(LocalPlayer.Instance.PaidForTournament && matchedId);
                }
                if (vanUpgrades != null) {
					vanUpgrades.gameObject.SetActive(LocalPlayer.Instance.PaidForTournament && matchedId);
                }

                if (leaderboardBtn) {
					// The leaderboard button must carry a ButtonDisable component. It is switched
					// through SetEnabled instead of being hidden.
					leaderboardBtn.GetComponent<ButtonDisable>().SetEnabled(LocalPlayer.Instance.PaidForTournament && matchedId);
                }
            }
            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Acts only when currState differs from the state seen on the previous call, so each branch
    /// runs once per transition; prevState is updated either way.
    /// </summary>
    void UpdateGUI(bool matchedId) {
		if (currState != prevState) {
			switch (currState) {
				case TournamentState.Warmup: {
				    // On the game_master screen, the timer's parent is shown only to players
				    // active in the tournament, and the active-message parent is hidden.
				    if (ScreenUtils.IsScreen("game_master"))
				    {
				        if (timeLeft != null)
				        {
                            timeLeft.transform.parent.gameObject.SetActive(LocalPlayer.Instance.ActiveInTournament);
				        }
				        if (tournyActiveMessage) {
                            tournyActiveMessage.transform.parent.gameObject.SetActive(false);
				        }
				    }
					break;
                }

				case TournamentState.Active: {
				    if (ScreenUtils.IsScreen("game_master"))
				    {
				        if (timeLeft != null)
				        {
				            timeLeft.transform.parent.gameObject.SetActive(LocalPlayer.Instance.ActiveInTournament);
				        }
				        if (tournyActiveMessage != null) {
				            // The message shows only when the player is not in a run, has not both
				            // paid and matched the id (!paid || !matched equals !(paid &&
				            // matched)), and has finished the van tutorial.
				            tournyActiveMessage.transform.parent.gameObject.SetActive(!LocalPlayer.Instance.ActiveInTournament && (!LocalPlayer.Instance.PaidForTournament || !matchedId) && TutorialManager.Instance.HasCompletedVanTutorial);
                            tournyActiveMessage.text = TextTableManager.Instance.GetText("$t_main_midrun_on");
                        }
				    }
                }
				break;

				// Cooldown and None differ only in the body text: Cooldown joins two text entries
				// with a space, and None uses just the first.
				case TournamentState.Cooldown: {
                    string title = TextTableManager.Instance.GetText("$attention");
                    string body = TextTableManager.Instance.GetText("$t_ended_1") + " " + TextTableManager.Instance.GetText("$t_ended_2");
                    string button = TextTableManager.Instance.GetText("$OK");

				    if (ScreenUtils.IsScreen("game_master"))
				    {
				        if (timeLeft != null)
				        {
				            timeLeft.transform.parent.gameObject.SetActive(false);
				        }
				        if (tournyActiveMessage != null) {
				            tournyActiveMessage.transform.parent.gameObject.SetActive(false);
				        }
				        // On game_master, only a player active in the tournament gets the prompt,
				        // and its button leads to the prestige screen. On other screens every
				        // player gets it, and its button sends leaveTournament.
				        if (LocalPlayer.Instance.ActiveInTournament) {
                            // Input stays off through the two-second delay, and the delayed
                            // coroutine turns it back on just before opening the prompt.
                            GameAppStateManager.Instance.m_input.SetInputEnabled(false);
                            StartCoroutine(DelayedPrestigeOpen(title, body, button));
				        }
				    }
				    else {
                        GameAppStateManager.Instance.m_input.SetInputEnabled(false);
                        StartCoroutine(DelayedPromptOpen(title, body, button));
				    }
                }
				break;

				case TournamentState.None: {
                    string title = TextTableManager.Instance.GetText("$attention");
				    string body = TextTableManager.Instance.GetText("$t_ended_1");
                    string button = TextTableManager.Instance.GetText("$OK");

				    if (ScreenUtils.IsScreen("game_master"))
				    {
				        if (timeLeft != null)
				        {
				            timeLeft.transform.parent.gameObject.SetActive(false);
				        }
				        if (tournyActiveMessage != null) {
				            tournyActiveMessage.transform.parent.gameObject.SetActive(false);
				        }
				        if (LocalPlayer.Instance.ActiveInTournament)
				        {
				            GameAppStateManager.Instance.m_input.SetInputEnabled(false);
				            StartCoroutine(DelayedPrestigeOpen(title, body, button));
				        }
				    }
				    else {
                        GameAppStateManager.Instance.m_input.SetInputEnabled(false);
                        StartCoroutine(DelayedPromptOpen(title, body, button));
				    }
                }
				break;
					
				case TournamentState.Invalid: {
					Debug.Log("Should not be in this state!");
				}
				break;

			}
		}
		prevState = currState;
    }

    public IEnumerator DelayedPromptOpen(string title, string body, string button)
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so the delay still runs out while game
        // time is paused or scaled.
        yield return new WaitForSecondsRealtime(2);

        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
        OpenFrontEndScreen.Instance.OpenPromptScreen(title, body, button, LeaveFromPrompt);
    }

    public IEnumerator DelayedPrestigeOpen(string title, string body, string button)
    {
        yield return new WaitForSecondsRealtime(2);

        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
        OpenFrontEndScreen.Instance.OpenPromptScreen(title, body, button, OpenPrestigeScreen);
    }

    public void ReturnPressed() {
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        TransistionEditor.Instance.ButtonPressed(returnToBase.gameObject);

        // Input is disabled until leaveTournament answers. LeaveSuccess does not turn it back on,
        // because the scene fades and the app returns to base.
        waitingForResponse = true;
        GameAppStateManager.Instance.m_input.SetInputEnabled(false);
        ConnectionManager.Instance.Request("leaveTournament", null, LeaveSuccess, LeaveFailure);
    }

    public void JoinPressed() {
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        TransistionEditor.Instance.ButtonPressed(join.gameObject);

        // A paid tournament goes through joinPrompt first, while a free one calls JoinTournament
        // straight away.
        if (TuningManager.Instance.tournamentTuning.stats.joinCost > 0) {
            joinPrompt.gameObject.SetActive(true);
        } else {
            JoinTournament();
        }
    }

    public void OpenSurvivorUpgradeScreen() {
        OpenFrontEndScreen.Instance.OpenSurvivorUpgradesScreen();
        // Registers the Android back button to dismiss the upgrade screen that was just opened.
        SubscribeDismissScreen();
    }

    public void OpenVanUpgradeScreen() {
        OpenFrontEndScreen.Instance.OpenVanUpgradesScreen();
        SubscribeDismissScreen();
    }

    void LeaveSuccess(MessagePackObjectDictionary response) {
        waitingForResponse = false;
        // Fades over one second, and then LeaveCallback asks GameAppStateManager for the base.
        OpenFrontEndScreen.Instance.sceneFader.FadeIn(1.0f, LeaveCallback);
    }

    void LeaveFailure(Error error) {
        waitingForResponse = false;
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
        Debug.Log("leaveTournament failed");
        // Setting prevState to Invalid makes UpdateGUI treat the current state as new and run its
        // branch again. In Cooldown or None this schedules the end prompt again.
        prevState = TournamentState.Invalid;
        bool matchedId = LocalPlayer.Instance.TournamentId == TuningManager.Instance.tournamentTuning.stats.id;
        UpdateGUI(matchedId);
    }

    void OpenPrestigeScreen() {
	    // Does nothing when no StageManager exists. Otherwise it sets
	    // TournamentsManager.existingResetPlayMode before showing the prestige UI, then registers
	    // the back button for it.
	    if (StageManager.Instance != null)
	    {
	        TournamentsManager.Instance.existingResetPlayMode = true;
	        StageManager.Instance.ShowPrestigeUI();
	        AndroidBackButton.Instance.Register_TournamentsEndsPrestige();
	    }
    }

    /// <summary>
    /// This is the button callback of the end prompt shown off the game_master screen. It sends the
    /// same request as ReturnPressed, without the sound or the button transition.
    /// </summary>
    void LeaveFromPrompt()
    {
        waitingForResponse = true;
        GameAppStateManager.Instance.m_input.SetInputEnabled(false);
        ConnectionManager.Instance.Request("leaveTournament", null, LeaveSuccess, LeaveFailure);
    }

    void LeaveCallback() {
        GameAppStateManager.Instance.RequestBase();
    }

    public void ClaimPressed() {
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        TransistionEditor.Instance.ButtonPressed(returnToBase.gameObject);

        waitingForResponse = true;

        GameAppStateManager.Instance.m_input.SetInputEnabled(false);
        ConnectionManager.Instance.Request("claimTournamentReward", null, ClaimSuccess, ClaimFailure);
    }

    void ClaimSuccess(MessagePackObjectDictionary response) {
        waitingForResponse = false;
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);

        // The crate payload comes from the response's "crates" entry, and "tier" selects the tuned
        // reward.
        MessagePackObject data = response.GetData().AsDictionary()["crates"];
        Debug.Log("Tournament response - ");
	    Debug.Log(response.PrettyPrint());

        CrateScreen crateScreen = OpenFrontEndScreen.Instance.m_crateScreen;
        if (crateScreen != null) {
            GameAppStateManager.Instance.m_input.SetInputEnabled(true);

            //determine how many items give out
            int tier = response.GetData().AsDictionary()["tier"].AsInt32();
            // tier is used as a direct index into tournamentTuning.rewards, so it must be in
            // range; for example, tier 2 needs at least three entries.
            TournamentReward reward = TuningManager.Instance.tournamentTuning.rewards[tier];

            // The server's crates are loaded as "metal". Survivors listed in the tuned reward go
            // into a separate fake crate, but only when there is at least one.
            GameAppStateManager.Instance.m_crate.LoadData(data, "metal");
            
            if(reward.survivors.Count > 0)
            {
                GameAppStateManager.Instance.m_crate.LoadDataIntoFakeCrate(reward.survivors);
            }
            
            bool showEffect = true;
            crateScreen.InitCrateWithItems(showEffect, tier);
        }
    }

    void ClaimFailure(Error error) {
        waitingForResponse = false;
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
        Debug.Log("leaveTournament failed");
        // Forces UpdateGUI to run the current state's branch again, as LeaveFailure does.
        prevState = TournamentState.Invalid;

        bool matchedId = LocalPlayer.Instance.TournamentId == TuningManager.Instance.tournamentTuning.stats.id;
        UpdateGUI(matchedId);
    }

    public void JoinTournament() {
        waitingForResponse = true;
        GameAppStateManager.Instance.m_input.SetInputEnabled(false);
        ConnectionManager.Instance.Request("joinTournament", null, JoinSuccess, JoinFailure);
    }

    /// <summary>
    /// Only restores input. The join, run and upgrade controls change when a later CheckStatus tick
    /// sees PaidForTournament together with a matching id.
    /// </summary>
    void JoinSuccess(MessagePackObjectDictionary response) {
        waitingForResponse = false;
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
    }

    void JoinFailure(Error error) {
        waitingForResponse = false;
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
        Debug.Log("joinTournament failed");
	}

	//screen management
    void SubscribeDismissScreen() {
        AndroidBackButton.Instance.Register_DismissScreen();
    }
}

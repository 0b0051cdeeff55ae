/*
 * Sets up a shared run panel for whichever screen is current when it wakes, toggling children
 * found by path, filling labels from the text table and rewiring ContinueButton. Awake picks one
 * setup method, and each one clears the button's runtime listeners before adding its own, so
 * presses only do what the current screen needs. The two team-select variants start only when a
 * leader is assigned. For runs past the first stage, they race a server bonus request against a
 * ten-second StartRunAfterDelay fallback while the spinner keyed by k_spinnerID is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RunPanel : MonoBehaviour
{
	/// <summary>
	/// One id for Show and every Hide, so the reply handler and the fallback coroutine close the
	/// same spinner.
	/// </summary>
	private const string k_spinnerID = "runpanel";

	/// <summary>
	/// Screens are checked in order; if none matches, the panel keeps whatever state and listeners
	/// it already had.
	/// </summary>
	private void Awake()
	{
		if (ScreenUtils.IsScreen("game_master"))
		{
			SetForGameMaster();
		}
		else if (ScreenUtils.IsScreen("base_screen"))
		{
			SetForBaseScreen();
		}
		else if (ScreenUtils.IsScreen("team_select"))
		{
			// Team select splits on tournament participation, which decides between checkpoint
			// display and van distance.
			if (LocalPlayer.Instance.ActiveInTournament)
			{
				SetForTournamentTeamSelect();
			}
			else
			{
				SetForTeamSelect();
			}
		}
		else if (ScreenUtils.IsScreen("tournaments_screen"))
		{
			SetForTournaments();
		}
	}

	private void SetForBaseScreen()
	{
		Debug.Log("Setting up run panel for base screen");

		transform.Find("VanDistance").gameObject.SetActive(false);
		transform.Find("RecordText").gameObject.SetActive(true);
		transform.Find("CurrentDayText").gameObject.SetActive(false);

		transform.Find("ContinueButton/Text").GetComponent<Text>().text = TextTableManager.Instance.GetText("$START");

		Button button = transform.Find("ContinueButton").GetComponent<Button>();

		// Clearing runtime listeners first means a repeated setup cannot stack a second start
		// action on the button.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(delegate
		{
			SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
			TransistionEditor.Instance.ButtonPressed(button.gameObject);
			GameAppStateManager.Instance.RequestTeam();
			MessengerManager.OnStartPressed();
			AndroidBackButton.Instance.Register_Dismiss_Teamselect();
		});
	}

	private void SetForTournaments()
	{
		transform.Find("VanDistance").gameObject.SetActive(false);
		transform.Find("RecordText").gameObject.SetActive(true);
		transform.Find("CurrentDayText").gameObject.SetActive(false);
		transform.Find("NextReward").gameObject.SetActive(false);
		transform.Find("Checkpoints").gameObject.SetActive(true);

		// checkpointsMult is the spacing between checkpoints: with TournamentCheckpoint 10 and
		// checkpointsMult 5 the panel reads current 10 and next 15. Zero or less hides both and
		// shows that the run starts at 1.
		if (TuningManager.Instance.tournamentTuning.stats.checkpointsMult > 0)
		{
			transform.Find("Checkpoints/NoCheckpoints").gameObject.SetActive(false);
			transform.Find("Checkpoints/CurrentCheckpoint").gameObject.SetActive(true);
			transform.Find("Checkpoints/CurrentCheckpoint/Text").GetComponent<Text>().text = string.Format(TextTableManager.Instance.GetText("$t_curr_chk"), LocalPlayer.Instance.TournamentCheckpoint);
			transform.Find("Checkpoints/NextCheckpoint").gameObject.SetActive(true);
			transform.Find("Checkpoints/NextCheckpoint/Text").GetComponent<Text>().text = string.Format(TextTableManager.Instance.GetText("$t_next_chk"), LocalPlayer.Instance.TournamentCheckpoint + TuningManager.Instance.tournamentTuning.stats.checkpointsMult);
		}
		else
		{
			transform.Find("Checkpoints/NoCheckpoints").gameObject.SetActive(true);
			transform.Find("Checkpoints/NoCheckpoints/Text").GetComponent<Text>().text = string.Format(TextTableManager.Instance.GetText("$t_startsAt").ToUpper(), 1);
			transform.Find("Checkpoints/CurrentCheckpoint").gameObject.SetActive(false);
			transform.Find("Checkpoints/NextCheckpoint").gameObject.SetActive(false);
		}

		transform.Find("ContinueButton/Text").GetComponent<Text>().text = TextTableManager.Instance.GetText("$START");

		Button button = transform.Find("ContinueButton").GetComponent<Button>();

		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(delegate
		{
			SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
			TransistionEditor.Instance.ButtonPressed(button.gameObject);
			GameAppStateManager.Instance.RequestTeam();
			MessengerManager.OnStartPressed();
			AndroidBackButton.Instance.Register_Dismiss_Teamselect();
		});
	}

	private void SetForTournamentTeamSelect()
	{
		transform.Find("VanDistance").gameObject.SetActive(false);
		transform.Find("RecordText").gameObject.SetActive(true);
		transform.Find("CurrentDayText").gameObject.SetActive(false);
		// Frame may be absent from this layout, so it is checked before being hidden.
		if (null != transform.Find("Frame"))
		{
			transform.Find("Frame").gameObject.SetActive(false);
		}

		GetComponent<Image>().color = LocalPlayer.Instance.ActiveInTournament ? new Color(0.6f, 0.204f, 0.675f) : new Color(0.231f, 0.212f, 0.384f);

		transform.Find("NextReward").gameObject.SetActive(false);
		transform.Find("Checkpoints").gameObject.SetActive(true);

		// Same checkpoint rule as the tournaments screen.
		if (TuningManager.Instance.tournamentTuning.stats.checkpointsMult > 0)
		{
			transform.Find("Checkpoints/NoCheckpoints").gameObject.SetActive(false);
			transform.Find("Checkpoints/CurrentCheckpoint").gameObject.SetActive(true);
			transform.Find("Checkpoints/CurrentCheckpoint/Text").GetComponent<Text>().text = string.Format(TextTableManager.Instance.GetText("$t_curr_chk"), LocalPlayer.Instance.TournamentCheckpoint);
			transform.Find("Checkpoints/NextCheckpoint").gameObject.SetActive(true);
			transform.Find("Checkpoints/NextCheckpoint/Text").GetComponent<Text>().text = string.Format(TextTableManager.Instance.GetText("$t_next_chk"), LocalPlayer.Instance.TournamentCheckpoint + TuningManager.Instance.tournamentTuning.stats.checkpointsMult);
		}
		else
		{
			transform.Find("Checkpoints/NoCheckpoints").gameObject.SetActive(true);
			transform.Find("Checkpoints/NoCheckpoints/Text").GetComponent<Text>().text = string.Format(TextTableManager.Instance.GetText("$t_startsAt").ToUpper(), 1);
			transform.Find("Checkpoints/CurrentCheckpoint").gameObject.SetActive(false);
			transform.Find("Checkpoints/NextCheckpoint").gameObject.SetActive(false);
		}

		transform.Find("ContinueButton/Text").GetComponent<Text>().text = TextTableManager.Instance.GetText("$START");

		Button button = transform.Find("ContinueButton").GetComponent<Button>();

		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(delegate
		{
			// Runs on every press, even when no leader is assigned and nothing starts.
			TransistionEditor.Instance.ButtonPressed(button.gameObject);

			if (TeamBuilder.Instance.CheckIfLeaderAssigned())
			{
				SoundManager.Instance.PlaySfxUI(SfxUIEvent.Team_Select_Start_ButtonPress);

			// A run that starts past the first stage first asks the server for the starting bonus;
			// the spinner stays up until the reply arrives or the delayed start runs.
			if (LocalPlayer.Instance.startingStage > 0)
			{
				Spinner.Show(k_spinnerID);
				// Started by name so the reply handler can cancel it with StopCoroutine using the
				// same string. If no reply comes within 10 seconds, it hides the spinner and
				// starts the run anyway.
				StartCoroutine("StartRunAfterDelay", 10f);
				ConnectionManager.Instance.Request(
					"getStartingCoinAdBonus",
					null,
					delegate(MsgPack.MessagePackObjectDictionary response)
					{
						// Cancelling the pending fallback first keeps it from also starting the
						// run after the reply has been handled.
						StopCoroutine("StartRunAfterDelay");
						Spinner.Hide(k_spinnerID);

						// A positive bonus sends the player to the upsell prompt instead of
						// starting the team right away.
						if(LocalPlayer.Instance.vanAdBonus > 0) // check premium bonus was applied
						{
							OpenFrontEndScreen.Instance.OpenVanUpsellPrompt();
						}
						else
						{
							TeamBuilder.Instance.BuildTeamAndStartTeam();
						}
					});
			}
			else
			{
				// Runs from the first stage start at once, with no server call.
				TeamBuilder.Instance.BuildTeamAndStartTeam();
			}
		}
		else
		{
			SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
		}

		// These two calls sit outside the leader check, so they run on every press.
		MessengerManager.OnTeamSelectStartPressed();
		AndroidBackButton.Instance.Clear_BackButton_BaseScreen();
		});
	}

	private void SetForGameMaster()
	{
		transform.Find("VanDistance").gameObject.SetActive(false);
		transform.Find("RecordText").gameObject.SetActive(false);
		// currentStage is zero-based: stage 0 shows DAY 1 and stage 4 shows DAY 5.
		Text currentDayText = transform.Find("CurrentDayText").GetComponent<Text>();
		currentDayText.text = string.Format("DAY {0}", (LocalPlayer.Instance.currentStage + 1));
		currentDayText.gameObject.SetActive(true);

		Transform frameTransform = this.transform.Find("Frame");
		// Frame is optional here; it and the panel each get one tint inside a tournament and
		// another outside it.
		if (frameTransform != null)
		{
			frameTransform.GetComponent<Image>().color = LocalPlayer.Instance.ActiveInTournament ? new Color(0.447f, 0.145f, 0.459f) : new Color(0.102f, 0.086f, 0.184f);
		}

		GetComponent<Image>().color = LocalPlayer.Instance.ActiveInTournament ? new Color(0.6f, 0.282f, 0.675f) : new Color(0.231f, 0.212f, 0.384f);
		transform.Find("ContinueButton/Text").GetComponent<Text>().text = TextTableManager.Instance.GetText("$CONTINUE");


		Button button = transform.Find("ContinueButton").GetComponent<Button>();

		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(delegate
		{
			// Continue resumes the game in progress rather than building a team, and the back
			// button becomes pause.
			GameAppStateManager.Instance.RequestTransistionToGame();
			TransistionEditor.Instance.ButtonPressed(button.gameObject);
			MessengerManager.OnContinuePressed();
			AndroidBackButton.Instance.Register_Pause();
		});
	}

	private void SetForTeamSelect()
	{
		Debug.Log("Setting up run panel for team select");
		
		// Plain team select shows van distance and hides the checkpoint block used by tournaments.
		transform.Find("VanDistance").gameObject.SetActive(true);
		transform.Find("RecordText").gameObject.SetActive(false);
		transform.Find("CurrentDayText").gameObject.SetActive(false);
		transform.Find("Checkpoints").gameObject.SetActive(false);

		transform.Find("ContinueButton/Text").GetComponent<Text>().text = TextTableManager.Instance.GetText("$START");

		Button button = transform.Find("ContinueButton").GetComponent<Button>();

		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(delegate
		{
			TransistionEditor.Instance.ButtonPressed(button.gameObject);

			if (TeamBuilder.Instance.CheckIfLeaderAssigned())
			{
				SoundManager.Instance.PlaySfxUI(SfxUIEvent.Team_Select_Start_ButtonPress);

			// Same server bonus flow and ten-second fallback as the tournament team select.
			if(LocalPlayer.Instance.startingStage > 0) // check if it is a good time to open van premium gem upsell store page
			{
				Spinner.Show(k_spinnerID);
				StartCoroutine("StartRunAfterDelay", 10f);
				ConnectionManager.Instance.Request(
					"getStartingCoinAdBonus",
					null,
					delegate(MsgPack.MessagePackObjectDictionary response)
					{
						StopCoroutine("StartRunAfterDelay");
						Spinner.Hide(k_spinnerID);

						if(LocalPlayer.Instance.vanAdBonus > 0) // check premium bonus was applied
						{
							OpenFrontEndScreen.Instance.OpenVanUpsellPrompt();
						}
						else
						{
							TeamBuilder.Instance.BuildTeamAndStartTeam();
						}
					});
			}
			else
			{
				TeamBuilder.Instance.BuildTeamAndStartTeam();
			}
		}
		else
		{
			SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
		}

		MessengerManager.OnTeamSelectStartPressed();
		AndroidBackButton.Instance.Clear_BackButton_BaseScreen();
		});
	}

	/// <summary>
	/// Reaches its body only if no reply stopped it first; it then clears the spinner and starts
	/// the team itself.
	/// </summary>
	private IEnumerator StartRunAfterDelay(float time)
	{
		yield return new WaitForSeconds(time);
		Spinner.Hide(k_spinnerID);
		TeamBuilder.Instance.BuildTeamAndStartTeam();
	}
}

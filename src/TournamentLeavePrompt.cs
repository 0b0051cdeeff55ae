/*
 * Confirmation dialog for leaving a tournament. It fills its texts from the text table and polls
 * the tournament state each second, hiding itself once the state is no longer Active. Yes blocks
 * global input and sends "leaveTournament". On success it restores input, closes and asks the app
 * state manager for the base; on failure it restores input and stays open.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TournamentLeavePrompt : MonoBehaviour
{
    public Button yesButton;
    public Button noButton;
	public Text title;
	public Text desc;

	private bool waitingForResponse;

	TournamentState currState = TournamentState.None;
    TournamentState prevState = TournamentState.Invalid;

    void OnEnable()
    {
	    title.text = TextTableManager.Instance.GetText("$t_leave_title");
	    desc.text = TextTableManager.Instance.GetText("$t_leave_desc");
	    yesButton.GetComponentInChildren<Text>().text = TextTableManager.Instance.GetText("$YES");
	    noButton.GetComponentInChildren<Text>().text = TextTableManager.Instance.GetText("$NO");

		StartCoroutine(CheckStatus());
    }

    void OnDisable()
    {
        StopCoroutine(CheckStatus());
    }

    /// <summary>
    /// Checks once right away and then every second; any state other than Active closes the prompt.
    /// </summary>
    IEnumerator CheckStatus()
    {
        for (;;)
        {
			currState = TournamentsManager.Instance.state;

			if(currState != TournamentState.Active)
			{
				gameObject.SetActive(false);
			}

            yield return new WaitForSeconds(1.0f);
        }
    }

	public void NoPressed()
	{
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
		gameObject.SetActive(false);
	}

	public void YesPressed()
	{
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
		waitingForResponse = true;
		// Both LeaveSuccess and LeaveFailure re-enable input, so any new callback path must do the
		// same.
		GameAppStateManager.Instance.m_input.SetInputEnabled(false);
		ConnectionManager.Instance.Request("leaveTournament", null, LeaveSuccess, LeaveFailure);
	}

	private void LeaveSuccess(MsgPack.MessagePackObjectDictionary response)
	{
		waitingForResponse = false;
		GameAppStateManager.Instance.m_input.SetInputEnabled(true);
		gameObject.SetActive(false);
		GameAppStateManager.Instance.RequestBase();
	}

	private void LeaveFailure(Playground.Error error)
	{
		waitingForResponse = false;
		GameAppStateManager.Instance.m_input.SetInputEnabled(true);
		Debug.Log("leaveTournament failed");
	}
}

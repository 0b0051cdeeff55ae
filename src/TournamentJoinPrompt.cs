/*
 * Confirmation dialog for joining a tournament. When it opens, it fills its texts from the text
 * table, enables Yes only when the player's prestige tokens cover the join cost, and polls the
 * tournament state, closing itself once the state is no longer Active. Yes blocks global input and
 * sends a "joinTournament" request. On success it restores input and closes; on failure it
 * restores input and leaves the dialog open.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TournamentJoinPrompt : MonoBehaviour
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
		title.text = TextTableManager.Instance.GetText("$t_pay_title");
		// The localized description receives the join cost as its first format argument.
		desc.text = string.Format(TextTableManager.Instance.GetText("$t_pay_desc"), TuningManager.Instance.tournamentTuning.stats.joinCost);
	    yesButton.GetComponentInChildren<Text>().text = TextTableManager.Instance.GetText("$YES");
	    noButton.GetComponentInChildren<Text>().text = TextTableManager.Instance.GetText("$NO");

		// Disables Yes while the player lacks tokens; re-enables it each time the prompt opens
		// with enough tokens.
		if (TuningManager.Instance.tournamentTuning.stats.joinCost > LocalPlayer.Instance.prestigeTokens)
        {
	        yesButton.GetComponent<ButtonDisable>().SetEnabled(false);
        }
        else
        {
	        yesButton.GetComponent<ButtonDisable>().SetEnabled(true);
        }
        
		StartCoroutine(CheckStatus());
    }

    void OnDisable()
    {
        StopCoroutine(CheckStatus());
    }

    /// <summary>
    /// Checks once right away and then every second; any state other than Active, including None,
    /// hides the prompt.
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
		// Input stays off until a request callback runs, so both JoinSuccess and JoinFailure must
		// re-enable it.
		GameAppStateManager.Instance.m_input.SetInputEnabled(false);
		ConnectionManager.Instance.Request("joinTournament", null, JoinSuccess, JoinFailure);
	}

	private void JoinSuccess(MsgPack.MessagePackObjectDictionary response)
	{
		waitingForResponse = false;
		GameAppStateManager.Instance.m_input.SetInputEnabled(true);
		gameObject.SetActive(false);
	}

	private void JoinFailure(Playground.Error error)
	{
		waitingForResponse = false;
		GameAppStateManager.Instance.m_input.SetInputEnabled(true);
		Debug.Log("joinTournament failed");
	}
}

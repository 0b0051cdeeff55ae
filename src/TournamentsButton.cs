/*
 * Drives a main-menu tournament button that reads the tournament state once a second. It shows a
 * join view, a results view, a timer or a locked view. OnEnable sets a force flag and starts the
 * CheckStatus coroutine, and OnDisable stops it. UpdateGUI rebuilds the button only when the state
 * has changed since the last poll or the flag is set, and it hides the frame until the van
 * tutorial is complete. JoinPressed sends "joinTournament" when the player has paid for the
 * current tournament, and otherwise opens the splash screen. A successful join fades the scene in
 * and then requests tournaments from the app state manager.
 */
using System.Collections;
using MsgPack;
using Playground;
using UnityEngine;
using UnityEngine.UI;

public class TournamentsButton : MonoBehaviour
{
    public Button joinButton;
    public Text joinTextTop;
    public Text joinTextBottom;

    public Button resultsButton;
    public Text resultsTextTop;
    public Text resultsTextBottom;

    public GameObject timerPanel;
    public Text timerText;
    public Text remainingText;

    public GameObject buttonFrame;

    public TournamentsSplashScreen splashScreen;

    bool waitingForResponse = false;

    /// <summary>
    /// currState starts as None and prevState as Invalid, so the two differ on the first poll.
    /// </summary>
    TournamentState currState = TournamentState.None;
    TournamentState prevState = TournamentState.Invalid;

    /// <summary>
    /// Set on each enable, because no polling happens while the object is disabled. UpdateGUI
    /// clears it after one redraw.
    /// </summary>
    bool m_forceCheckStatus = false;

    Coroutine checkStatusRoutine;


    void OnEnable()
    {
        m_forceCheckStatus = true;
        checkStatusRoutine = StartCoroutine(CheckStatus());
    }

    void OnDisable()
    {
        // Clearing the handle after stopping means the next OnEnable starts exactly one new poll
        // loop.
        if (checkStatusRoutine != null)
        {
            StopCoroutine(checkStatusRoutine);
            checkStatusRoutine = null;
        }
    }

    IEnumerator CheckStatus()
    {
        while (true)
        {
            currState = TournamentsManager.Instance.state;
            UpdateGUI();

            // In Active and Warmup the timer text is refreshed on every tick, outside the
            // state-change check, because the timer string changes while the state stays the same.
            if (currState == TournamentState.Active || currState == TournamentState.Warmup)
            {
                timerText.text = TournamentsManager.Instance.timer;
            }

            // WaitForSeconds uses scaled time, so a changed Time.timeScale changes the poll
            // interval.
            yield return new WaitForSeconds(1.0f);
        }
    }

    void UpdateGUI()
    {
        // This returns before prevState is updated. When the tutorial is later completed,
        // currState is compared with a stale prevState. On the very first pass prevState is still
        // Invalid, so the button redraws.
        if (!TutorialManager.Instance.HasCompletedVanTutorial)
        {
            buttonFrame.SetActive(false);
            return;
        }

        if (currState != prevState || m_forceCheckStatus)
        {
            // The force flag is cleared here, so only one poll after each enable redraws without a
            // state change.
            if (m_forceCheckStatus)
                m_forceCheckStatus = false;

            switch (currState)
            {
                case TournamentState.Warmup:
                    joinButton.gameObject.SetActive(true);
                    joinTextTop.text = TextTableManager.Instance.GetText("$t_join");
                    joinTextBottom.text = TextTableManager.Instance.GetText("$t_join_starts");

                    resultsButton.gameObject.SetActive(false);

                    joinButton.GetComponent<ButtonDisable>().SetEnabled(true);
                    buttonFrame.SetActive(true);
                    break;
                case TournamentState.Active:
                    joinButton.gameObject.SetActive(true);
                    joinTextTop.text = TextTableManager.Instance.GetText("$t_join");
                    joinTextBottom.text = TextTableManager.Instance.GetText("$t_join_ends");

                    resultsButton.gameObject.SetActive(false);

                    remainingText.text = TextTableManager.Instance.GetText("$t_remaining");
                    joinButton.GetComponent<ButtonDisable>().SetEnabled(true);
                    buttonFrame.SetActive(true);
                    break;
                case TournamentState.Cooldown:
                    joinButton.gameObject.SetActive(false);

                    resultsButton.gameObject.SetActive(true);
                    resultsTextTop.text = TextTableManager.Instance.GetText("$t_results_top");
                    resultsTextBottom.text = TextTableManager.Instance.GetText("$t_results_bottom");
                    // In Cooldown the results button is activated, but the frame only shows if the
                    // player paid for the tournament whose id matches the current tuning.
                    buttonFrame.SetActive(LocalPlayer.Instance.PaidForTournament && TuningManager.Instance.tournamentTuning.stats.id == LocalPlayer.Instance.TournamentId);
                    break;
                case TournamentState.Locked:
                    // Locked makes the join button non-interactable and also turns off its
                    // ButtonDisable component.
                    joinButton.interactable = false;
                    joinTextTop.text = TextTableManager.Instance.GetText("$t_UnlocksAt");
                    joinTextBottom.text = string.Empty;
                    timerText.text = " Day 15";
                    joinButton.GetComponent<ButtonDisable>().SetEnabled(false);

                    resultsButton.gameObject.SetActive(false);

                    buttonFrame.SetActive(true);
                    break;
                case TournamentState.None:
                    buttonFrame.SetActive(false);
                    break;
                case TournamentState.Invalid:
                    // Should not be able to get here
                    Debug.Log("Should not be in this state!");
                    break;
            }
        }
        // Updated on every pass that gets past the tutorial check, so the switch runs once for
        // each state change.
        prevState = currState;
    }

    public void ResultsPressed()
    {
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        TransistionEditor.Instance.ButtonPressed(resultsButton.gameObject);
        OpenFrontEndScreen.Instance.OpenTournamentResults();
    }

    public void JoinPressed()
    {
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        TransistionEditor.Instance.ButtonPressed(joinButton.gameObject);

        var sameTournament = LocalPlayer.Instance.TournamentId == TuningManager.Instance.tournamentTuning.stats.id;

        // This is the same paid-and-same-tournament test that TournamentRewardsScreen uses before
        // its rank request.
        if (LocalPlayer.Instance.PaidForTournament && sameTournament)
        {
            waitingForResponse = true;
            // Input stays off while the request is pending. JoinFailure turns it back on.
            GameAppStateManager.Instance.m_input.SetInputEnabled(false);
            ConnectionManager.Instance.Request("joinTournament", null, JoinSuccess, JoinFailure);
        }
        else
        {
            splashScreen.gameObject.SetActive(true);
        }
    }

    private void JoinSuccess(MessagePackObjectDictionary response)
    {
        waitingForResponse = false;

        // Fades the scene in over 1 second and then calls JoinCallback.
        OpenFrontEndScreen.Instance.sceneFader.FadeIn(1.0f, JoinCallback, true);

    }

    private void JoinFailure(Error error)
    {
        waitingForResponse = false;
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);

        Debug.Log("joinTournament failed");

    }

    private void JoinCallback()
    {
        // Tournament data is requested only after the fade has finished.
        GameAppStateManager.Instance.RequestTournaments();
    }

}

/*
 * Switches a tournament results screen between a leaderboard panel and a rewards panel, and sends
 * the request to claim the tournament reward. Enabling the screen opens the leaderboard view and
 * raises a static flag, which disabling clears. ClaimPressed blocks input and sends
 * "claimTournamentReward". Both callbacks restore input. On success, all front-end screens close,
 * the returned crate and the tier's tuned survivors are loaded into the crate screen, and the
 * claim button is hidden.
 */
using UnityEngine;

public class TournamentResultScreen : MonoBehaviour
{
    public GameObject m_leaderboardPanel;
    public GameObject m_rewardsPanel;
    public UnityEngine.UI.Image m_leaderboardHighlightbtn;
    public UnityEngine.UI.Image m_rewardHighlightbtn;
    public UnityEngine.UI.Button m_claimBtn;

    /// <summary>
    /// Static, so every instance shares one value, and other code can read it. It is true from
    /// OnEnable until OnDisable.
    /// </summary>
    public static bool ForceShowTournyLeaderBorads = false;

    bool waitingForResponse = false;

    private void OnEnable()
    {
        // The button argument is never read, so null is accepted here.
        OpenLeaderboardPanel(null);
        ForceShowTournyLeaderBorads = true;
    }
    private void OnDisable()
    {
        ForceShowTournyLeaderBorads = false;
    }

    public void OpenLeaderboardPanel(GameObject _button)
    {

        // Visibility is re-read from LocalPlayer each time the leaderboard tab opens. The button
        // only shows while the reward is unclaimed.
        if (m_claimBtn)
            m_claimBtn.gameObject.SetActive(!LocalPlayer.Instance.ClaimedTournamentReward);


        if (m_rewardsPanel)
        {
            m_rewardsPanel.SetActive(false);
            // Each highlight image follows its own panel, so the two highlights switch together
            // with the panels.
            m_rewardHighlightbtn.gameObject.SetActive(false);
        }

        if (m_leaderboardPanel)
        {
            m_leaderboardPanel.SetActive(true);
            m_leaderboardHighlightbtn.gameObject.SetActive(true);
        }
    }

    public void OpenRewardsPanel(GameObject _button)
    {
        if (m_rewardsPanel)
        {
            m_rewardsPanel.SetActive(true);
            m_rewardHighlightbtn.gameObject.SetActive(true);
        }

        if (m_leaderboardPanel)
        {
            m_leaderboardPanel.SetActive(false);
            m_leaderboardHighlightbtn.gameObject.SetActive(false);
        }

    }

    public void ClaimRewards()
    {
    }

    void HightlightSelectedButton()
    {
    }

    public void ClaimPressed(GameObject _button)
    {
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        TransistionEditor.Instance.ButtonPressed(_button);
        // Input stays disabled until ClaimSuccess or ClaimFailure runs, and each of them turns it
        // back on.
        waitingForResponse = true;
        GameAppStateManager.Instance.m_input.SetInputEnabled(false);
        ConnectionManager.Instance.Request("claimTournamentReward", null, ClaimSuccess, ClaimFailure);
    }

    void ClaimSuccess(MsgPack.MessagePackObjectDictionary response)
    {
        AndroidBackButton.Instance.Register_Flashing_Prompt_Unavailable();
        OpenFrontEndScreen.Instance.DismissAllScreens();


        waitingForResponse = false;
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);

        var _data = response.GetData().AsDictionary();
        MsgPack.MessagePackObject crate = _data["crates"];

        Debug.Log("Tournament response - ");
        Debug.Log(response.PrettyPrint());

        var _crateScreen = OpenFrontEndScreen.Instance.m_crateScreen;
        if (_crateScreen != null)
        {
            GameAppStateManager.Instance.m_input.SetInputEnabled(true);

            // The tier from the response indexes the tuned reward list. For example, tier 2
            // selects rewards[2], so a tier outside the list's range throws.
            var _tier = _data["tier"].AsInt32();
            var _reward = TuningManager.Instance.tournamentTuning.rewards[_tier];

            // The server crate is loaded first. The tier's survivors are added to the fake crate
            // only when the tuned reward lists at least one.
            GameAppStateManager.Instance.m_crate.LoadData(crate, "metal");


            if ( _reward.survivors.Count > 0)
            {
                GameAppStateManager.Instance.m_crate.LoadDataIntoFakeCrate(_reward.survivors);
            }




            bool _crateRolled = true;
            _crateScreen.InitCrateWithItems(_crateRolled, _tier);
        }

        // The button is hidden after every successful claim, even when no crate screen exists.
        if (m_claimBtn)
            m_claimBtn.gameObject.SetActive(false);
    }

    void ClaimFailure(Playground.Error error)
    {
        // Only input is restored, and the claim button stays visible.
        waitingForResponse = false;
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);

        Debug.Log("leaveTournament failed");

    }
}

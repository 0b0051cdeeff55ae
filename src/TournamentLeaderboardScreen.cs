/*
 * Shows the player's tournament leaderboard in a recycled scrolling list. Enabling the screen
 * makes sure an object pool of entry prefabs exists, then OnPoolCreated turns the LoopScrollRect
 * on and requests the board named by LocalPlayer.TournamentLeaderboard. RequestLeaderboard asks
 * for the player's own rank and the first page together. The page callback runs UpdateUI, which
 * resets the list and sets its item count from the cached board. Scrolling near the end fetches
 * further pages through AddNewEntries, and disabling the screen resets the list and clears the
 * pool.
 */
using System.Collections.Generic;
using Playground.App;
using UnityEngine;
using UnityEngine.UI;

public class TournamentLeaderboardScreen : MonoBehaviour
{

    private const string k_spinnerID = "leaderboard";

    private string m_format;
    private const int k_entriesPerPage = 5;
    private const int k_maxEntries = 200;
    private const float k_thresholdScrollBarValue = 0.99f;
    /// <summary>
    /// Becomes true once a page returns fewer than k_entriesPerPage rows, which stops paging until
    /// Reset clears it.
    /// </summary>
    private bool m_bReachedMax = false;

    public GameObject m_leaderboardEntryPrefab;
    public RectTransform m_contentRect;
    public Text m_personalRankText;
    public Text m_personalPosText;
    public Transform m_activeIndicator;
    public Text m_rankTypeText;

    private TournamentTuning m_tournament;

    private string m_durationFilter = "_d";

    public Transform m_allTimeButton;
    public Transform m_daysReachedButton;
    public Transform m_damageDealtButton;
    public Transform m_killCountButton;

    public LoopScrollRect loopScrollRect;

    public Scrollbar scrollbar;
    public Transform poolHolder;
    public Button m_claimButton;


    /// <summary>
    /// rawKey and activeKey hold the board key of the last request; RequestLeaderboard always sets
    /// both to the same value.
    /// </summary>
    private string rawKey = string.Empty;
    private string activeKey = string.Empty;

    /// <summary>
    /// Fills the header captions; each block skips quietly when its child or that child's Text is
    /// missing.
    /// </summary>
    void Awake()
    {
        {
            Transform trans = transform.Find("DisplayHeader/position");
            if(trans)
            {
                Text text = trans.GetComponent<Text>();
                if (text)
                {
                    text.text = TextTableManager.Instance.GetText("$lb_position_heading");
                }
            }
        }

        {
            Transform trans = transform.Find("DisplayHeader/player name");
            if(trans)
            {
                Text text = trans.GetComponent<Text>();
                if (text)
                {
                    text.text = TextTableManager.Instance.GetText("$lb_player_heading");
                }
            }
        }

        {
            Transform trans = transform.Find("DisplayHeader/type");
            if(trans)
            {
                Text text = trans.GetComponent<Text>();
                if (text)
                {
                    string winCondition = TuningManager.Instance.tournamentTuning.stats.winCondition;
                    // Maps the tournament win condition to the score column caption; an unknown
                    // code leaves the caption as it was in the scene.
                    switch(winCondition)
                    {
                        case "w_trv":
                            text.text = "DAY";
                        break;

                        case "w_dmg":
                            text.text = "DMG";
                        break;

                        case "w_kill":
                            text.text = "KILLS";
                        break;
                    }
                }
            }
        }

        {
            Transform trans = transform.Find("DisplayHeader/team");
            if(trans)
            {
                Text text = trans.GetComponent<Text>();
                if (text)
                {
                    text.text = TextTableManager.Instance.GetText("$lb_team_heading");
                }
            }
        }
    }

    void OnEnable()
    {
        GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.Leaderboards, true);
        // The scroll list stays off until the pool exists, because OnPoolCreated is what turns it
        // back on.
        loopScrollRect.enabled = false;

        if(!ObjectPoolManager.Instance.HasObjectPool(m_leaderboardEntryPrefab.name))
        {
            Debug.Log("Creating pool");
            // CreatePool reports back through OnPoolCreated; when the pool already exists,
            // OnPoolCreated is called directly, so both paths reach the same setup.
            ObjectPoolManager.Instance.CreatePool(m_leaderboardEntryPrefab, poolHolder, 10, 100, true, OnPoolCreated);
        }
        else
        {
            OnPoolCreated();
        }
    }

    void OnDisable()
    {
        // Unlike OnEnable, this checks that the manager is present before notifying it.
        if(GameAppStateManager.Instance)
        {
            GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.Leaderboards, false);
        }

        Reset();

        // Reset runs first and returns content children to poolHolder, so they are in place when
        // the pool is cleared.
        ObjectPoolManager.Instance.ClearPool(m_leaderboardEntryPrefab.name, poolHolder);
        loopScrollRect.enabled = false;
    }

    public void UpdateUI()
    {
        Reset();

        // Each pooled entry is keyed to the active board before the list is given a row count.
        foreach (RectTransform child in poolHolder)
        {
            child.GetComponent<LeaderboardsEntry>().Init(activeKey);
        }

        List<Leaderboard> leaderboard = null;
        // Reads the board the manager has cached for activeKey; if none is cached, the list stays
        // empty with count 0.
        if (!LeaderboardsManager.Instance.GetLeaderboard().TryGetValue(activeKey, out leaderboard))
        {
            Debug.LogWarning("Cant find Leaderboard");
            return;
        }

        // For example, a cached board of 5 rows sets totalCount to 5 and keeps paging open; 3 rows
        // sets 3 and also marks the end.
        AddNewEntries(leaderboard.Count);
    }

    private void OnPoolCreated()
    {
        loopScrollRect.enabled = true;
        loopScrollRect.totalCount = 0;

        RankByTournamentGroup();
        ToggleClaimButtonVisisbilty();
    }

    public void RankByTournamentGroup()
    {
        RequestLeaderboard(LocalPlayer.Instance.TournamentLeaderboard);
    }

    public void SetDuration(GameObject go)
    {
        if (go != null)
        {
            m_durationFilter = go.name;
            // The tournament board takes no duration suffix, so this requests the same board again.
            RequestLeaderboard(rawKey);
        }
        else { Debug.LogWarning("Clicked gameobject is null"); }
    }

    private void RequestLeaderboard(string a_key)
    {
        rawKey = a_key;
        activeKey = a_key;
        // The own-rank request and the first-page request run independently, so the personal texts
        // and the list can update in either order.
        LeaderboardsManager.Instance.RequestMemberInfo(activeKey, Playground.App.Manager.Instance.PKey, false,
            LeaderboardSelfRankSuccess,
            LeaderboardSelfRankFailure);
        LeaderboardsManager.Instance.GetLeaderboardsList(activeKey, 1, k_entriesPerPage, LeaderboardSuccessCallback, LeaderboardFailCallback);
    }

    private void LeaderboardSelfRankSuccess(MsgPack.MessagePackObjectDictionary response)
    {
        MsgPack.MessagePackObjectDictionary dic = response.GetData().AsDictionary();

        // The rank fills the placeholder in the localized position text; the score is first
        // formatted with the tournament's scoreFormat and then placed in the localized score text.
        m_personalPosText.text = string.Format(TextTableManager.Instance.GetText("$lb_player_position"), dic["rank"].ToString());
        // Displays the leaderboard's score instead of member_score
        m_personalRankText.text = string.Format(TextTableManager.Instance.GetText("$lb_score"), string.Format(TuningManager.Instance.tournamentTuning.stats.scoreFormat, dic["score"]));
       
    }

    private void LeaderboardSelfRankFailure(Playground.Error err)
    {
        Debug.LogWarning("LeaderboardSelfRankFailure");
        // NOT_FOUND means the player has no rank and shows the localized no-rank texts; any other
        // error is shown as a dash followed by the error name in angle brackets.
        if (err == Playground.Error.NOT_FOUND)
        {
            m_personalRankText.text = TextTableManager.Instance.GetText("$lb_no_rank_score");
            m_personalPosText.text = TextTableManager.Instance.GetText("$lb_no_rank_position");
        }
        else
        {
            m_personalRankText.text = "- <" + err.ToString() + ">";
            m_personalPosText.text = "- <" + err.ToString() + ">";
        }
    }

    private void LeaderboardSuccessCallback()
    {
        Spinner.Hide(k_spinnerID);
        UpdateUI();
    }

    private void LeaderboardFailCallback()
    {
        Spinner.Hide(k_spinnerID);
    }

    /// <summary>
    /// Re-enables all four filter buttons, then disables the pressed one to mark it as the current
    /// choice, plays the click sound and moves the indicator under it.
    /// </summary>
    private void ClickedButton(Transform a_button)
    {
        m_allTimeButton.GetComponent<Button>().interactable = true;
        m_daysReachedButton.GetComponent<Button>().interactable = true;
        m_damageDealtButton.GetComponent<Button>().interactable = true;
        m_killCountButton.GetComponent<Button>().interactable = true;

        a_button.GetComponent<Button>().interactable = false;

        TransistionEditor.Instance.ButtonPressed(a_button.gameObject);
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        SetActiveIndicatorPos(a_button);
    }

    private void SetActiveIndicatorPos(Transform a_transform)
    {
        if (m_activeIndicator == null)
        {
            Debug.LogError("Active indicator is null");
        }

        // Only x is copied from the button, so the indicator keeps its own vertical position.
        Vector2 vec = m_activeIndicator.localPosition;
        vec.x = a_transform.localPosition.x;

        m_activeIndicator.localPosition = vec;
    }

    public void OnMovementScroll()
    {
        // We dont want to query if we have reached the max anyway
        if (loopScrollRect.totalCount >= k_maxEntries || m_bReachedMax) return;

        // Requests the next k_entriesPerPage rows once the scrollbar value passes 0.99;
        // AddNewEntries then grows totalCount by the number of rows returned.
        if (scrollbar.value > k_thresholdScrollBarValue)
        {
            LeaderboardsManager.Instance.RequestNextSet(activeKey, k_entriesPerPage, AddNewEntries, LeaderboardFailCallback);
        }
    }

    private void ToggleClaimButtonVisisbilty()
    {
        if(m_claimButton)
        {
            // The claim button shows only when the player has paid for the tournament and has not
            // yet claimed its reward.
            m_claimButton.gameObject.SetActive(LocalPlayer.Instance.PaidForTournament && !LocalPlayer.Instance.ClaimedTournamentReward);
        }
    }

    /// <summary>
    /// A page of 5 adds 5 and leaves paging open; a page of 2 adds 2 and stops further requests.
    /// </summary>
    private void AddNewEntries(int a_value)
    {
        // Update the members we are showing
        if (a_value < k_entriesPerPage)
        {
            m_bReachedMax = true;
        }

        loopScrollRect.totalCount += a_value;
    }

    // Need to adjust the offset for this here, because we cant set the vertical content larger without it being larger than the window while editing the content
    // We dont mind exceeding the page during game play
    void Update()
    {
        if(m_contentRect.anchoredPosition.x != 0) m_contentRect.GetComponent<VerticalLayoutGroup>().padding.left = 886;
        else m_contentRect.GetComponent<VerticalLayoutGroup>().padding.left = 0; 
    }

    /// <summary>
    /// Returns the list to an empty state at the top: count 0, scrollbar 0 and paging reopened.
    /// Entries still under the content are moved back to poolHolder and reactivated, so the loop in
    /// UpdateUI reaches them. Unity also calls a method with this name in the editor when the
    /// component is reset.
    /// </summary>
    private void Reset()
    {
        Spinner.Hide(k_spinnerID);

        loopScrollRect.RefreshCells();
        loopScrollRect.ClearCells();

        m_contentRect.localPosition = Vector3.zero;
        loopScrollRect.totalCount = 0;
        scrollbar.value = 0;
        m_bReachedMax = false;

        foreach (RectTransform rectTransform in m_contentRect)
        {
            rectTransform.transform.SetParent(poolHolder, false);
            rectTransform.gameObject.SetActive(true);
        }
    }
}

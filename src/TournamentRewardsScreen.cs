/*
 * Builds a tournament rewards list with one row for each reward tier in the tournament tuning, and
 * shows the local player's rank and score. Awake sets fixed header texts on any header labels it
 * finds. OnEnable calls SetValues first, which puts placeholder rank and score texts in place and
 * fills the rows. After that, it asks the leaderboard service for the player's own entry, but only
 * if the player paid for the tournament whose id matches the current tuning. The success or
 * failure callback then overwrites the rank and score texts.
 */
using UnityEngine;

public class TournamentRewardsScreen : MonoBehaviour
{
    public GameObject tounamentRewardEntryPrefab;
    public Transform contentRect;

    public UnityEngine.UI.Text rank;
    public UnityEngine.UI.Text score;
    private TournamentTuning tournament = null;

    void Awake()
    {
        // Each label is found by path. A missing child or a missing Text component just skips that
        // label.
        var _t = transform.Find("DisplayHeader/position");
        if (_t)
        {
            var comp = _t.GetComponent<UnityEngine.UI.Text>();
            if (comp)
            {
                comp.text = "POSITION";
            }
        }

        _t = transform.Find("DisplayHeader/prestige");
        if (_t)
        {
            var comp = _t.GetComponent<UnityEngine.UI.Text>();
            if (comp)
            {
                comp.text = "PRESTIGE";
            }
        }
        _t = transform.Find("DisplayHeader/gems");
        if (_t)
        {
            var comp = _t.GetComponent<UnityEngine.UI.Text>();
            if (comp)
            {
                comp.text = "GEMS";
            }
        }
        _t = transform.Find("DisplayHeader/crates");
        if (_t)
        {
            var comp = _t.GetComponent<UnityEngine.UI.Text>();
            if (comp)
            {
                comp.text = "CRATES";
            }
        }

        _t = transform.Find("DisplayHeader/survivors");
        if (_t)
        {
            var comp = _t.GetComponent<UnityEngine.UI.Text>();
            if (comp)
            {
                comp.text = "SURVIVORS";
            }
        }
    }

    void OnEnable()
    {
        // Comparing the stored id with the tuning id means a payment made for another tournament
        // does not trigger a rank request.
        var sameTournament = LocalPlayer.Instance.TournamentId == TuningManager.Instance.tournamentTuning.stats.id;

        // SetValues runs before the request, so the placeholders stay on screen until a callback
        // replaces them.
        SetValues();

        if (LocalPlayer.Instance.PaidForTournament && sameTournament)
            RequestLeaderboard();
    }

    private void SetValues()
    {



        // The text-table entries are format strings. Passing an empty string gives a label with a
        // blank value.
        rank.text = string.Format(TextTableManager.Instance.GetText("$lb_player_position"), string.Empty);
        score.text = string.Format(TextTableManager.Instance.GetText("$lb_score"), string.Empty);




        tournament = TuningManager.Instance.tournamentTuning;

        // Rows are created until there is one per reward tier. Rows beyond the reward count are
        // hidden below.
        if (contentRect.transform.childCount < tournament.rewards.Count)
        {
            // Existing rows are reused, because the loop starts at the current child count. For
            // example, with 3 rows and 5 tiers, only 2 rows are instantiated. SetParent with false
            // keeps the prefab's local layout instead of its world position.
            for (int i = contentRect.transform.childCount; i < tournament.rewards.Count; ++i)
            {
                var go = Instantiate(tounamentRewardEntryPrefab);
                go.transform.SetParent(contentRect, false);
            }
        }

        for (int i = 0; i < tournament.rewards.Count; ++i)
        {
            TournamentReward _reward = tournament.rewards[i];

            // Row i always shows reward i, because rows are only appended and never reordered
            // here.
            var go = contentRect.transform.GetChild(i).gameObject;
            go.SetActive(true);
            var comp = go.GetComponent<TournamentRewardsEntry>();
            // DiactivateIcons runs before PopulateData on every shown row, whether it is new or
            // reused.
            comp.DiactivateIcons();
            comp.PopulateData(_reward);
        }

        for (int i = tournament.rewards.Count; i < contentRect.transform.childCount; ++i)
        {
            contentRect.transform.GetChild(i).gameObject.SetActive(false);
        }

    }

    void RequestLeaderboard()
    {
        // Asks for the member entry keyed by the player's PKey on the tournament leaderboard that
        // LocalPlayer stores.
        LeaderboardsManager.Instance.RequestMemberInfo(LocalPlayer.Instance.TournamentLeaderboard, Playground.App.Manager.Instance.PKey, false, LeaderboardSelfRankSuccess, LeaderboardSelfRankFailure);
    }

    void LeaderboardSelfRankSuccess(MsgPack.MessagePackObjectDictionary response)
    {
        var selfRank = response.GetData().AsDictionary();
        rank.text = string.Format(TextTableManager.Instance.GetText("$lb_player_position"), selfRank["rank"].ToString());
        // The score goes through two formats. It is first formatted with the tuning scoreFormat,
        // and that string is then placed into the text-table string. With a scoreFormat of
        // "{0:N0}", 12345 becomes "12,345".
        score.text = string.Format(TextTableManager.Instance.GetText("$lb_score"), string.Format(TuningManager.Instance.tournamentTuning.stats.scoreFormat, selfRank["score"]));
    }

    void LeaderboardSelfRankFailure(Playground.Error err)
    {
        Debug.LogWarning("LeaderboardSelfRankFailure");
        // NOT_FOUND shows the no-rank texts. Any other error shows its name, as "- <name>".
        if (err == Playground.Error.NOT_FOUND)
        {
            score.text = TextTableManager.Instance.GetText("$lb_no_rank_score");
            rank.text = TextTableManager.Instance.GetText("$lb_no_rank_position");
        }
        else
        {
            score.text = "- <" + err.ToString() + ">";
            rank.text = "- <" + err.ToString() + ">";
        }
    }
}

/*
 * Drives the tournament flow against the session's server: joining, leaving, the state and timer
 * derived from the tuning's start and end times, the end-of-tournament prompt and reward claims.
 * LogIn sets the token balance and optionally joins before creating the TournamentsManager, whose
 * state the tests wait on. Stats exposes the tuning so a test can move start and end relative to
 * Manager.ServerNowUtc, then let time pass with MenuScene.Seconds. The screens and prompts are
 * assembled in code here, with yes and join wired as persistent listeners so onClick.Invoke
 * reaches them, and Enter registers a builder for the tournaments_screen scene only for the
 * duration of one request.
 */
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Manager = Playground.App.Manager;

namespace Game.Tests
{
    public class TournamentTests : EngineTest
    {
        /// <summary>
        /// Kept across scene loads with DontDestroyOnLoad, so the manager survives the moves to
        /// tournaments_screen and base_screen.
        /// </summary>
        static TournamentsManager Tournaments()
        {
            GameObject go = new GameObject("TournamentsManager");
            Object.DontDestroyOnLoad(go);
            return go.AddComponent<TournamentsManager>();
        }

        /// <summary>
        /// Assigning start or end through this changes the times the manager's state follows once
        /// time passes.
        /// </summary>
        static TournamentStats Stats
        {
            get { return TuningManager.Instance.tournamentTuning.stats; }
        }

        /// <summary>Logged in with the tokens given, the front end and the tournaments manager; joined when asked.</summary>
        static TournamentsManager LogIn(long tokens, bool join = false)
        {
            Session.LogIn();
            MenuScene.ClearBoards();
            Change(p => p.Props["prestige_tokens"] = tokens);
            MenuScene.FrontEnd();
            // Joining is requested before the manager is created, so the player is already in the
            // tournament when it starts.
            if (join)
            {
                Request("joinTournament");
            }
            return Tournaments();
        }

        static TournamentJoinPrompt JoinPrompt(Transform parent)
        {
            // The yes button calls YesPressed when a test invokes onClick; the no button gets no
            // listener.
            TournamentJoinPrompt prompt = MenuScene.Off("JoinPrompt", parent).AddComponent<TournamentJoinPrompt>();
            prompt.title = MenuScene.At<Text>(prompt.transform, "title");
            prompt.desc = MenuScene.At<Text>(prompt.transform, "desc");
            prompt.yesButton = MenuScene.ButtonAt(prompt.transform, "yes");
            prompt.noButton = MenuScene.ButtonAt(prompt.transform, "no");
            UnityEventTools.AddPersistentListener(prompt.yesButton.onClick, prompt.YesPressed);
            return prompt;
        }

        static TournamentLeavePrompt LeavePrompt(Transform parent)
        {
            TournamentLeavePrompt prompt = MenuScene.Off("LeavePrompt", parent).AddComponent<TournamentLeavePrompt>();
            prompt.title = MenuScene.At<Text>(prompt.transform, "title");
            prompt.desc = MenuScene.At<Text>(prompt.transform, "desc");
            prompt.yesButton = MenuScene.ButtonAt(prompt.transform, "yes");
            prompt.noButton = MenuScene.ButtonAt(prompt.transform, "no");
            UnityEventTools.AddPersistentListener(prompt.yesButton.onClick, prompt.YesPressed);
            return prompt;
        }

        /// <summary>The tournaments_screen scene's screen.</summary>
        static TournamentsScreen BuildScreen()
        {
            // The root is created off and switched on only at the end, once every reference is
            // assigned; the run panel starts hidden and both prompts are built under the screen.
            GameObject root = MenuScene.Off("TournamentsScreen");
            TournamentsScreen screen = root.AddComponent<TournamentsScreen>();
            Transform t = root.transform;
            screen.title = MenuScene.At<Text>(t, "title");
            screen.winCondition = MenuScene.At<Text>(t, "win");
            screen.timeLeft = MenuScene.At<Text>(t, "timer/text");
            screen.tournyActiveMessage = MenuScene.At<Text>(t, "active/text");
            screen.leaderboardBtn = MenuScene.ButtonAt(t, "leaderboard");
            screen.join = MenuScene.ButtonAt(t, "join");
            UnityEventTools.AddPersistentListener(screen.join.onClick, screen.JoinPressed);
            screen.returnToBase = MenuScene.ButtonAt(t, "leave");
            screen.survivorUpgrades = MenuScene.ButtonAt(t, "survivors");
            screen.vanUpgrades = MenuScene.ButtonAt(t, "van");
            screen.runPanel = MenuScene.Node(t, "RunPanel", false).gameObject;
            screen.joinPrompt = JoinPrompt(t);
            screen.leavePrompt = LeavePrompt(t);
            root.SetActive(true);
            return screen;
        }

        /// <summary>The tournaments_screen scene as the game's request loads it, with its screen.</summary>
        static TournamentsScreen Enter(System.Action request)
        {
            TournamentsScreen screen = null;
            // The builder captures the screen it makes, so WaitFor can tell when the request has
            // loaded the scene.
            SceneManager.SceneBuilders["tournaments_screen"] = s => screen = BuildScreen();
            try
            {
                request();
                WaitFor(() => screen != null);
            }
            finally
            {
                // Removing the builder in finally keeps it from outliving a failed wait.
                SceneManager.SceneBuilders.Remove("tournaments_screen");
            }
            return screen;
        }

        static TournamentResultScreen Results()
        {
            TournamentResultScreen results = MenuScene.Screen<TournamentResultScreen>("Screen_TournamentResults");
            Transform t = results.transform;
            results.m_leaderboardPanel = MenuScene.Node(t, "leaderboard").gameObject;
            results.m_rewardsPanel = MenuScene.Node(t, "rewards", false).gameObject;
            results.m_leaderboardHighlightbtn = MenuScene.At<Image>(t, "tabs/leaderboard");
            results.m_rewardHighlightbtn = MenuScene.At<Image>(t, "tabs/rewards");
            results.m_claimBtn = MenuScene.ButtonAt(t, "claim");
            // The claim button passes its own object to ClaimPressed; the results screen is fully
            // built before OpenTournamentResults shows it.
            results.m_claimBtn.onClick.AddListener(() => results.ClaimPressed(results.m_claimBtn.gameObject));
            OpenFrontEndScreen.Instance.OpenTournamentResults();
            return results;
        }

        static bool InputEnabled
        {
            get { return GameAppStateManager.Instance.m_input.m_inputEnabled; }
        }

        [Fact]
        public void PayingTheEntryJoinsTheRunningTournament()
        {
            TournamentsManager manager = LogIn(120);
            WaitFor(() => manager.state == TournamentState.Active);
            TournamentsScreen screen = Enter(GameAppStateManager.Instance.RequestTournaments);
            // A running tournament's timer is given in days; the join button shows and the run
            // panel stays hidden until the player pays.
            Assert.EndsWith(" DAYS", manager.timer);
            Assert.True(screen.join.gameObject.activeSelf);
            Assert.False(screen.runPanel.activeSelf);

            screen.join.onClick.Invoke();
            Assert.True(screen.joinPrompt.gameObject.activeSelf);
            // Yes on the prompt pays the entry: 120 - 70 = 50 tokens.
            screen.joinPrompt.yesButton.onClick.Invoke();
            WaitFor(() => !screen.joinPrompt.gameObject.activeSelf);

            Assert.True(LocalPlayer.Instance.PaidForTournament);
            Assert.True(LocalPlayer.Instance.ActiveInTournament);
            Assert.Equal(70, LocalPlayer.Instance.prestigeTokens);
            Assert.True(InputEnabled);
            // The screen swaps join for the run panel only after a little over a second passes.
            MenuScene.Seconds(1.1f);
            Assert.False(screen.join.gameObject.activeSelf);
            Assert.True(screen.runPanel.activeSelf);
            Assert.True(screen.survivorUpgrades.gameObject.activeSelf);
        }

        [Fact]
        public void StateFollowsTheServerClock()
        {
            TournamentsManager manager = LogIn(0);
            long now = Manager.ServerNowUtc;

            // 3725500 ms is 1 h 2 min 5.5 s ahead, so the warm-up countdown reads 01:02:0x as
            // hours, minutes and seconds.
            Stats.start = now + 3725500;
            MenuScene.Seconds(1.1f);
            Assert.Equal(TournamentState.Warmup, manager.state);
            Assert.StartsWith("01:02:0", manager.timer);

            Stats.start = now - 1000;
            // 90061500 ms is 1 day 1 h 1 min 1.5 s, and the active timer shows whole days only,
            // singular here: 1 DAY.
            Stats.end = now + 90061500;
            MenuScene.Seconds(1.1f);
            Assert.Equal(TournamentState.Active, manager.state);
            Assert.Equal("1 DAY", manager.timer);

            // An end one second past gives Cooldown with a zero timer.
            Stats.end = now - 1000;
            MenuScene.Seconds(1.1f);
            Assert.Equal(TournamentState.Cooldown, manager.state);
            Assert.Equal("00:00:00", manager.timer);

            // Once the end lies more than the cooldown in the past, the state drops to None.
            Stats.end = now - Stats.cooldown - 1000;
            MenuScene.Seconds(1.1f);
            Assert.Equal(TournamentState.None, manager.state);

            // Even with a tournament running for another day, a record still active under t_id
            // an_earlier_one leaves the state None and sets Exiting.
            Stats.end = now + 86400000;
            Change(p =>
            {
                p.Props["t_id"] = "an_earlier_one";
                p.Props["t_active"] = true;
            });
            MenuScene.Seconds(1.1f);
            Assert.Equal(TournamentState.None, manager.state);
            Assert.True(manager.Exiting);
        }

        [Fact]
        public void JoinPromptRefusesYesWithoutTheTokensAndClosesWhenTheTournamentEnds()
        {
            // 10 tokens are below the 50-token entry, so yes stays disabled on the prompt.
            TournamentsManager manager = LogIn(10);
            WaitFor(() => manager.state == TournamentState.Active);
            TournamentJoinPrompt prompt = JoinPrompt(null);
            prompt.gameObject.SetActive(true);
            Assert.False(prompt.yesButton.interactable);

            // The prompt stays open while the tournament runs and closes on its own once the end
            // passes.
            MenuScene.Seconds(2f);
            Assert.True(prompt.gameObject.activeSelf);
            Stats.end = Manager.ServerNowUtc - 1000;
            MenuScene.Seconds(2.1f);
            Assert.False(prompt.gameObject.activeSelf);
        }

        [Fact]
        public void LeavingGoesBackToTheBase()
        {
            // Leaving ends the active run but keeps PaidForTournament, and the scene returns to
            // base_screen.
            TournamentsManager manager = LogIn(50, join: true);
            Assert.True(LocalPlayer.Instance.ActiveInTournament);
            WaitFor(() => manager.state == TournamentState.Active);
            TournamentLeavePrompt prompt = LeavePrompt(null);
            prompt.gameObject.SetActive(true);

            prompt.yesButton.onClick.Invoke();
            WaitFor(() => SceneManager.GetActiveScene().name == "base_screen");
            Assert.False(LocalPlayer.Instance.ActiveInTournament);
            Assert.True(LocalPlayer.Instance.PaidForTournament);
            Assert.True(InputEnabled);
        }

        [Fact]
        public void EndingTournamentPromptsTheActivePlayerToLeave()
        {
            TournamentsManager manager = LogIn(50, join: true);
            WaitFor(() => manager.state == TournamentState.Active);
            // Asking for the base while active in a tournament loads tournaments_screen instead,
            // as Enter waits for that scene's screen.
            TournamentsScreen screen = Enter(GameAppStateManager.Instance.RequestBase);
            MenuScene.Seconds(2.5f);
            Assert.False(OpenFrontEndScreen.Instance.IsScreenOpen("Screen_Prompt"));

            Stats.end = Manager.ServerNowUtc - 1000;
            MenuScene.Seconds(1.1f);
            Assert.Equal(TournamentState.Cooldown, manager.state);
            // At the end input is switched off first; the leave prompt appears within a further
            // 2.1 s with input back on.
            Assert.False(InputEnabled);
            MenuScene.Seconds(2.1f);
            Assert.True(OpenFrontEndScreen.Instance.IsScreenOpen("Screen_Prompt"));
            Assert.True(InputEnabled);

            // The prompt's center button takes the player back to base_screen and out of the
            // tournament.
            OpenFrontEndScreen.Instance.transform.Find("Screen_Prompt/background_panel/navigation_panel/center_button").GetComponent<Button>().onClick.Invoke();
            WaitFor(() => SceneManager.GetActiveScene().name == "base_screen");
            Assert.False(LocalPlayer.Instance.ActiveInTournament);
        }

        [Fact]
        public void ClaimGivesTheRewardOfTheRankTier()
        {
            // Joining spent the 50 tokens; the player then scores 12 against Ann's 3, placing
            // first, the only tier with a survivor icon in the rewards test.
            LogIn(50, join: true);
            MenuScene.Score(LocalPlayer.Instance.TournamentLeaderboard, 12);
            MenuScene.Score(LocalPlayer.Instance.TournamentLeaderboard, 3, "Ann");
            MenuScene.Load("tournaments_screen");
            TournamentResultScreen results = Results();
            // After the results open ForceShowTournyLeaderBorads is set; the next test shows
            // DismissAllScreens clearing it.
            Assert.True(TournamentResultScreen.ForceShowTournyLeaderBorads);
            Assert.True(results.m_claimBtn.gameObject.activeSelf);

            results.m_claimBtn.onClick.Invoke();
            // Input is off while the claim is pending; afterwards tokens, gems and the dex unlock
            // are granted, the run ends and the results close.
            Assert.False(InputEnabled);
            WaitFor(() => LocalPlayer.Instance.ClaimedTournamentReward);
            Assert.Equal(100 + 20, LocalPlayer.Instance.prestigeTokens);
            Assert.Equal(70, LocalPlayer.Instance.premiumCurrency);
            Assert.True(LocalPlayer.Instance.survivors["dex"].unlocked);
            Assert.False(LocalPlayer.Instance.ActiveInTournament);
            Assert.False(results.m_claimBtn.gameObject.activeSelf);
            Assert.False(results.gameObject.activeSelf);
            Assert.True(InputEnabled);
        }

        [Fact]
        public void ClaimWithoutARankIsRefusedAndCanBeRetried()
        {
            LogIn(50, join: true);
            MenuScene.Load("tournaments_screen");
            TournamentResultScreen results = Results();

            // No score is posted, so the claim is refused; input comes back, tokens stay at the 0
            // left after the entry, and the claim button stays for a retry.
            results.m_claimBtn.onClick.Invoke();
            WaitFor(() => InputEnabled);
            Assert.False(LocalPlayer.Instance.ClaimedTournamentReward);
            Assert.Equal(0, LocalPlayer.Instance.prestigeTokens);
            Assert.True(results.m_claimBtn.gameObject.activeSelf);

            OpenFrontEndScreen.Instance.DismissAllScreens();
            Assert.False(TournamentResultScreen.ForceShowTournyLeaderBorads);
        }

        [Fact]
        public void RewardsScreenListsEachTierOfTheTuning()
        {
            LogIn(0);
            // A LeaderboardsManager is created before the rewards screen opens.
            new GameObject("LeaderboardsManager").AddComponent<LeaderboardsManager>();
            // The row template is built and activated here and then used as the screen's prefab;
            // it holds two crate and two survivor icon slots.
            GameObject entry = MenuScene.Off("TournamentRewardEntry");
            TournamentRewardsEntry row = entry.AddComponent<TournamentRewardsEntry>();
            row.m_positionText = MenuScene.At<Text>(entry.transform, "position");
            row.m_prestigeText = MenuScene.At<Text>(entry.transform, "prestige");
            row.m_gemsText = MenuScene.At<Text>(entry.transform, "gems");
            row.m_crateIcons = Enumerable.Range(0, 2).Select(i => MenuScene.At<Image>(entry.transform, "crate" + i)).ToList();
            row.m_survivorIcons = Enumerable.Range(0, 2).Select(i => MenuScene.At<Image>(entry.transform, "survivor" + i)).ToList();
            row.m_survivorCounts = Enumerable.Range(0, 2).Select(i => MenuScene.At<Text>(entry.transform, "survivor" + i + "/count")).ToList();
            entry.SetActive(true);

            TournamentRewardsScreen screen = MenuScene.Screen<TournamentRewardsScreen>("Screen_TournamentRewards");
            screen.tounamentRewardEntryPrefab = entry;
            screen.contentRect = MenuScene.Node(screen.transform, "content");
            screen.rank = MenuScene.At<Text>(screen.transform, "rank");
            screen.score = MenuScene.At<Text>(screen.transform, "score");
            // Opening fills contentRect with one row per tuning tier, in order: positions 1, 2-10
            // and 11-100.
            OpenFrontEndScreen.Instance.OpenTournamentRewardsScreen();

            TournamentRewardsEntry[] rows = screen.contentRect.GetComponentsInChildren<TournamentRewardsEntry>();
            Assert.Equal(new[] { "1", "2-10", "11-100" }, rows.Select(r => r.m_positionText.text));
            Assert.Equal(new[] { "100", "50", "20" }, rows.Select(r => r.m_prestigeText.text));
            Assert.Equal(new[] { "50", "20", "5" }, rows.Select(r => r.m_gemsText.text));
            // Unused icon slots are hidden: the first two tiers show one crate each, and only the
            // first shows a survivor, with count x10.
            Assert.Equal(new[] { 1, 1, 0 }, rows.Select(r => r.m_crateIcons.Count(i => i.gameObject.activeSelf)));
            Assert.Equal(new[] { 1, 0, 0 }, rows.Select(r => r.m_survivorIcons.Count(i => i.gameObject.activeSelf)));
            Assert.Equal("x10", rows[0].m_survivorCounts[0].text);
        }
    }
}

/*
 * Tests the leaderboard screens against a local test server. Each test logs in, seeds scores
 * through MenuScene, builds a screen by hand from named nodes and opens it. It then polls with
 * WaitFor until the asynchronous load has filled the recycled list. LogIn always runs first,
 * before any scores are seeded or screens built, and it returns the manager whose cached boards
 * some tests read back. The helpers find rows by their rank text rather than by position, because
 * the list reuses row objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LeaderboardTests : EngineTest
    {
        /// <summary>
        /// Adds a new LeaderboardsManager component after login and the menu-scene setup calls, and
        /// returns it so a test can inspect the rows it has loaded.
        /// </summary>
        static LeaderboardsManager LogIn()
        {
            Session.LogIn();
            MenuScene.ClearBoards();
            MenuScene.FrontEnd();
            return new GameObject("LeaderboardsManager").AddComponent<LeaderboardsManager>();
        }

        /// <summary>A row of the list: rank, name, score and five team icons, each in a frame.</summary>
        static GameObject EntryPrefab()
        {
            GameObject entry = MenuScene.Off("LeaderboardEntry");
            entry.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 100);
            LeaderboardsEntry row = entry.AddComponent<LeaderboardsEntry>();
            row.m_rankText = MenuScene.At<Text>(entry.transform, "rank");
            row.m_nameText = MenuScene.At<Text>(entry.transform, "name");
            row.m_dayText = MenuScene.At<Text>(entry.transform, "day");
            row.m_survivorIcons = new List<Image>();
            // Each frame node is created before its icon so that the icon's parent is the frame.
            // Tests check team slots through that parent's activeSelf, not through the icon
            // itself.
            for (int i = 0; i < 5; i++)
            {
                MenuScene.At<Image>(entry.transform, "team/frame" + i);
                row.m_survivorIcons.Add(MenuScene.At<Image>(entry.transform, "team/frame" + i + "/icon"));
            }
            return entry;
        }

        /// <summary>The Screen_Leaderboards popup: filter buttons, own rank, and the recycled list of five visible rows.</summary>
        static LeaderboardsScreen Screen()
        {
            LeaderboardsScreen screen = MenuScene.Screen<LeaderboardsScreen>("Screen_Leaderboards");
            Transform t = screen.transform;
            screen.m_leaderboardEntryPrefab = EntryPrefab();
            screen.m_personalRankText = MenuScene.At<Text>(t, "Personal/rank");
            screen.m_personalDayText = MenuScene.At<Text>(t, "Personal/day");
            screen.m_activeIndicator = MenuScene.Node(t, "Header/indicator");
            screen.m_rankTypeText = MenuScene.At<Text>(t, "Header/type");
            screen.m_allTimeButton = MenuScene.ButtonAt(t, "Header/high").transform;
            screen.m_daysReachedButton = MenuScene.ButtonAt(t, "Header/days").transform;
            screen.m_damageDealtButton = MenuScene.ButtonAt(t, "Header/dmg").transform;
            screen.m_killCountButton = MenuScene.ButtonAt(t, "Header/kill").transform;
            screen.poolHolder = MenuScene.Node(t, "Pool");
            // This must follow the prefab assignment, because List reads the prefab's name for the
            // row pool.
            screen.loopScrollRect = List(t, screen.m_leaderboardEntryPrefab);
            screen.m_scrollView = screen.loopScrollRect.gameObject;
            screen.m_contentRect = screen.loopScrollRect.content;
            screen.scrollbar = MenuScene.At<Scrollbar>(t, "Scrollbar");
            return screen;
        }

        /// <summary>A screen's scroll view: the recycled list of the row prefab in its content.</summary>
        static LoopVerticalScrollRect List(Transform screen, GameObject rowPrefab)
        {
            GameObject view = MenuScene.Node(screen, "ScrollView").gameObject;
            view.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 500);
            RectTransform content = MenuScene.At<RectTransform>(view.transform, "Content");
            LoopVerticalScrollRect list = view.AddComponent<LoopVerticalScrollRect>();
            list.content = content;
            list.prefabPoolName = rowPrefab.name;
            return list;
        }

        static LeaderboardsEntry Row(LeaderboardsScreen screen, string rank)
        {
            // Rows are matched on their rank text because recycled rows can sit in any child
            // order. The result is null while no visible row shows that rank.
            return screen.m_contentRect.GetComponentsInChildren<LeaderboardsEntry>().FirstOrDefault(e => e.m_rankText.text == rank);
        }

        static void WaitForRows(LeaderboardsScreen screen, int count)
        {
            // Both checks are needed: totalCount can reach the target before any row has been
            // bound, so the wait also requires a visible rank 1 row.
            WaitFor(() => screen.loopScrollRect.totalCount == count && Row(screen, "1") != null);
        }

        [Fact]
        public void AllTimeBoardShowsTheTopFiveThenPagesToTheEnd()
        {
            LeaderboardsManager manager = LogIn();
            int i = 0;
            // Six named scores plus the player's own 9 make seven entries. The 9 falls between 11
            // and 3, so the personal rank is 6, the first page shows ranks 1 to 5, and ranks 6 and
            // 7 are still to load.
            foreach (long score in new long[] { 20, 18, 15, 12, 11, 3 })
            {
                MenuScene.Score("high", score, "Player " + i++, "bob,ann,,,");
            }
            MenuScene.Score("high", 9);
            LeaderboardsScreen screen = Screen();

            OpenFrontEndScreen.Instance.OpenLeaderboardsScreen();
            WaitForRows(screen, 5);
            WaitFor(() => screen.m_personalRankText.text == "6");
            Assert.Equal("DAY 9", screen.m_personalDayText.text);
            LeaderboardsEntry first = Row(screen, "1");
            Assert.Equal("Player 0", first.m_nameText.text);
            Assert.Equal("20", first.m_dayText.text);
            // The team "bob,ann,,," fills two of the five slots, so only the first two frames are
            // active.
            Assert.Equal(new[] { true, true, false, false, false }, first.m_survivorIcons.Select(icon => icon.transform.parent.gameObject.activeSelf));
            // The button of the filter in use is not interactable, and the all-time board is the
            // one shown on opening.
            Assert.False(screen.m_allTimeButton.GetComponent<Button>().interactable);

            // A scrollbar value of 1 followed by OnMovementScroll stands for reaching the end of
            // the list. That is expected to fetch the remaining two rows and raise totalCount to
            // 7.
            screen.scrollbar.value = 1f;
            screen.OnMovementScroll();
            WaitForRows(screen, 7);
            Assert.Equal(new[] { 6, 7 }, manager.GetLeaderboard()["high"].Skip(5).Select(row => row.rank));
            // Index 5 is rank 6, the player's own score, which was seeded without a name.
            Assert.Equal("NOT SET", manager.GetLeaderboard()["high"][5].name);
        }

        [Fact]
        public void FiltersPickTheDailyOrWeeklyBoardOfTheStat()
        {
            LogIn();
            // The kill filter is expected to open the daily board first. The player has no kill
            // score, so the personal rank shows the localized no-rank text.
            MenuScene.Score("kill_d", 5, "Daily");
            MenuScene.Score("kill_w", 50, "Weekly");
            LeaderboardsScreen screen = Screen();
            OpenFrontEndScreen.Instance.OpenLeaderboardsScreen();

            screen.RankByKillCount();
            WaitFor(() => Row(screen, "1") != null && Row(screen, "1").m_nameText.text == "Daily");
            Assert.False(screen.m_killCountButton.GetComponent<Button>().interactable);
            Assert.True(screen.m_allTimeButton.GetComponent<Button>().interactable);
            Assert.Equal(MenuScene.Text("$lb_no_rank_position"), screen.m_personalRankText.text);

            // The GameObject's name "_w" selects the weekly board for the same stat, which holds
            // only one entry.
            screen.SetDuration(new GameObject("_w"));
            WaitFor(() => Row(screen, "1") != null && Row(screen, "1").m_nameText.text == "Weekly");
            Assert.Equal(1, screen.loopScrollRect.totalCount);
        }

        [Fact]
        public void TournamentPlayersSeeTheTournamentTeams()
        {
            LeaderboardsManager manager = LogIn();
            PlaygroundServer.PlayerRecord rival = MenuScene.Score("high", 7, "Rival", "bob,,,,");
            // The profile is edited under the lock taken on the server's store, so the change does
            // not race the server's own access to it.
            lock (Session.Server.Store)
            {
                rival.Profile["tourny_team"] = "dex,eli,,,";
            }
            bool loaded = false;
            // The board is loaded through the manager with no screen, and the callback marks the
            // load finished. Without a tournament running, the team comes from the score's own
            // entry.
            manager.GetLeaderboardsList("high", 1, 5, () => loaded = true);
            WaitFor(() => loaded);
            Assert.Equal("bob", manager.GetLeaderboard()["high"][0].spriteId[0]);

            // Once t_active is set, the same row reports the tournament team from the profile
            // instead.
            Change(p => p.Props["t_active"] = true);
            loaded = false;
            manager.GetLeaderboardsList("high", 1, 5, () => loaded = true);
            WaitFor(() => loaded);
            Assert.Equal(new[] { "dex", "eli", "", "", "" }, manager.GetLeaderboard()["high"][0].spriteId);
        }

        [Fact]
        public void AFilterOnTheTournamentBoardLoadsThatBoardAgain()
        {
            LogIn();
            // t_board tells the tournament screen which board to load, so the score seeded next is
            // the one it shows.
            Change(p => p.Props["t_board"] = "t_group");
            MenuScene.Score("t_group", 5);
            TournamentLeaderboardScreen screen = MenuScene.Screen<TournamentLeaderboardScreen>("Screen_TournamentLeaderboard");
            Transform t = screen.transform;
            screen.m_leaderboardEntryPrefab = EntryPrefab();
            screen.m_personalRankText = MenuScene.At<Text>(t, "Personal/score");
            screen.m_personalPosText = MenuScene.At<Text>(t, "Personal/rank");
            screen.poolHolder = MenuScene.Node(t, "Pool");
            screen.loopScrollRect = List(t, screen.m_leaderboardEntryPrefab);
            screen.m_contentRect = screen.loopScrollRect.content;
            screen.m_contentRect.gameObject.AddComponent<VerticalLayoutGroup>();
            // Activating the screen starts its load, with no separate open call.
            screen.gameObject.SetActive(true);
            WaitFor(() => screen.m_personalRankText.text == "SCORE DAY 5");

            // The newer score only appears if SetDuration loads the tournament board again, which
            // moves the personal text from DAY 5 to DAY 9.
            MenuScene.Score("t_group", 9);
            screen.SetDuration(new GameObject("_w"));
            WaitFor(() => screen.m_personalRankText.text == "SCORE DAY 9");
        }
    }
}

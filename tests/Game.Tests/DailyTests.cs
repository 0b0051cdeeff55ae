/*
 * Tests for the front-end daily screens: the login calendar, the daily challenge, the achievements
 * and the announcements badge. Each test seeds the player's server record through LogIn or Change,
 * opens the screen on the front end, presses its buttons, then checks the UI and LocalPlayer. Some
 * tests rewrite tuning JSON files under the app's Data folder, and some set the server store's
 * ClockAhead to a day ahead. Each undoes its change in a finally block, so later tests see the
 * normal tuning and server clock.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.FrontEndScene;

namespace Game.Tests
{
    public class DailyTests : FrontEndTest
    {
        /// <summary>
        /// Set by each test, so its helpers and later steps can reopen or dismiss screens.
        /// </summary>
        private OpenFrontEndScreen m_screens;

        /// <summary>
        /// Whole UTC days since the Unix epoch, matching a calendar's start day: for example
        /// 1700000000000 ms / 86400000 gives 19675 after integer division.
        /// </summary>
        private static long Today
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 86400000; }
        }

        private DailyTabs OpenDaily(Action<PlaygroundServer.PlayerRecord> more)
        {
            // The record is seeded before the front end is built, so the first load already sees
            // it.
            LogIn(more: more);
            m_screens = FrontEnd();
            DailyTabs daily = Daily(m_screens);
            EngineLoop.Step();
            // One engine step runs after the tabs are fetched and before the daily screen opens.
            m_screens.OpenDaily();
            return daily;
        }

        [Fact]
        public void ClaimingTheDaysCalendarRewardGivesItAndWaitsForTomorrow()
        {
            // The calendar has four entries, and one was claimed yesterday. Entry 0 shows its
            // claimed overlay and entry 1 is the highlighted one still to claim.
            DailyTabs daily = OpenDaily(p => p.Props["dc_cal"] = Map(("id", "login_4"), ("prog", 1), ("st", Today - 1)));
            Transform days = daily.Calendar.contentRect;
            Assert.Equal(4, days.childCount);
            Assert.True(days.GetChild(0).GetComponent<CalendarEntry>().overlay.activeSelf);
            Assert.True(days.GetChild(1).GetComponent<Image>().enabled);
            Assert.False(days.GetChild(1).GetComponent<CalendarEntry>().overlay.activeSelf);
            Button claim = daily.Calendar.claimButton.GetComponent<Button>();

            Press(claim);
            // The claim completes once the button has disabled itself.
            WaitFor(() => !claim.enabled);
            Assert.Equal(25, LocalPlayer.Instance.premiumCurrency);
            Assert.Equal("25", daily.Calendar.coinScript.m_premiumCoinCount.text);
            Assert.True(days.GetChild(1).GetComponent<CalendarEntry>().overlay.activeSelf);
            Assert.True(days.GetChild(2).GetComponent<Image>().enabled);
            // Input is enabled again once the claim finishes.
            Assert.True(GameAppStateManager.Instance.m_input.m_inputEnabled);
        }

        [Fact]
        public void FinishedCalendarGivesWayToTheNextCalendarsEntriesTheNextDay()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Data", "tuning", "calendars.json");
            string tuned = File.ReadAllText(file);
            string day = "{ \"item\": \"premium_currency\", \"icon\": \"premium_currency\", \"count\": 5 }";
            // The file's closing brace is trimmed and a six-entry "login_6" calendar is appended,
            // so the file must end with '}' and hold at least one key for the leading comma. Each
            // of the six copies is the same premium currency entry.
            File.WriteAllText(file, tuned.TrimEnd().TrimEnd('}') + ", \"login_6\": [ " + string.Join(", ", new string[6].Select(_ => day)) + " ] }");
            try
            {
                // All four days were claimed, starting three days ago, so this calendar is
                // finished.
                DailyTabs daily = OpenDaily(p => p.Props["dc_cal"] = Map(("id", "login_4"), ("prog", 4), ("st", Today - 3)));
                Assert.Equal(4, daily.Calendar.contentRect.childCount);

                // The next day the server gives the next calendar, which has six days.
                PlaygroundServer.Store.ClockAhead = 86400000;
                // The day change takes effect only when the client asks the server again, and
                // reopening the screen redraws the list.
                Request("timeTillTomorrow");
                m_screens.DismissScreen();
                m_screens.OpenDaily();
                EngineLoop.Step();
                Assert.Equal(6, daily.Calendar.contentRect.childCount);
            }
            finally
            {
                PlaygroundServer.Store.ClockAhead = 0;
                // The original tuning text is written back even if an assertion failed.
                File.WriteAllText(file, tuned);
            }
        }

        [Fact]
        public void DailyChallengeCanBeClaimedOnceWhenItsCountIsReached()
        {
            DailyTabs daily = OpenDaily(p => p.Props["daily_obj"] = Map(("id", "kill_zombies"), ("done", false), ("prog", 40), ("req", 100)));
            Button claim = daily.Challenge.claimButton.GetComponent<Button>();
            Assert.False(claim.enabled);
            // The bar's fill scale is progress over requirement: 40 / 100 gives 0.4.
            Assert.Equal("40/100", daily.Challenge.progressText.text);
            Assert.Equal(0.4f, daily.Challenge.progressBarFill.rectTransform.localScale.x, 3);

            // The record now meets its requirement, and the screen is reopened so it reads the new
            // state.
            Change(p => p.Props["daily_obj"] = Map(("id", "kill_zombies"), ("done", false), ("prog", 100), ("req", 100)));
            m_screens.DismissScreen();
            m_screens.OpenDaily();
            Press(claim);
            WaitFor(() => daily.Challenge.progressText.text == "COMPLETED!");
            Assert.False(claim.enabled);
            Assert.True(daily.Challenge.glow.activeSelf);
            Assert.Equal(25, LocalPlayer.Instance.premiumCurrency);
            Assert.True(GameAppStateManager.Instance.m_input.m_inputEnabled);

            // The next day the server gives the next challenge.
            PlaygroundServer.Store.ClockAhead = 86400000;
            try
            {
                Request("timeTillTomorrow");
                m_screens.DismissScreen();
                m_screens.OpenDaily();
                // The next day's challenge starts again at no progress.
                Assert.Equal("0/5", daily.Challenge.progressText.text);
                Assert.False(daily.Challenge.glow.activeSelf);
            }
            finally
            {
                PlaygroundServer.Store.ClockAhead = 0;
            }
        }

        [Fact]
        public void FinishedAchievementIsClaimedFromItsRowAndMovesToItsNextRank()
        {
            // Kills are past rank 0's target, so they can be claimed; days survived, at 3 of 10,
            // cannot.
            LogIn(more: p => p.Props["achievements"] = Map(
                ("zombies_killed", Map(("prog", 120), ("rank", 0))),
                ("days_survived", Map(("prog", 3), ("rank", 0)))));
            m_screens = FrontEnd();
            AchievementsScreen screen = Achievements(m_screens);
            bool badge = false;
            // The handler keeps the last flag the event sends, so the test can check the badge
            // state after the claim.
            GameAppStateManager.Instance.m_gameEvent.OnAchievementChanged += unclaimed => badge = unclaimed;
            EngineLoop.Step();
            m_screens.OpenAchievementsScreen();
            Assert.True(AchievementsManager.Instance.HasUnclaimedRewards);
            AchievementEntry kills = Row(screen, AchievementIds.zombies_killed);
            AchievementEntry days = Row(screen, AchievementIds.days_survived);
            Assert.True(kills.m_claimButton.activeSelf);
            Assert.False(days.m_claimButton.activeSelf);
            Assert.Equal("3/10", days.m_progressText.text);
            // A direct claim of an unfinished achievement is refused.
            Assert.False(AchievementsManager.Instance.ClaimAchievementReward(AchievementIds.days_survived));

            Press(kills.m_claimButton.GetComponent<Button>());
            // A direct claim right after the button press is refused, so the same rank is not paid
            // twice.
            Assert.False(AchievementsManager.Instance.ClaimAchievementReward(AchievementIds.zombies_killed));
            WaitFor(() => AchievementsManager.Instance.achievements[AchievementIds.zombies_killed].currentRank == 1);
            WaitFor(() => GameAppStateManager.Instance.m_input.m_inputEnabled);
            kills = Row(screen, AchievementIds.zombies_killed);
            Assert.False(kills.m_claimButton.activeSelf);
            Assert.Equal(kills.m_filledStar, kills.m_starHolder.transform.GetChild(0).GetComponent<Image>().sprite);
            // Progress now counts toward the next rank's target, shown in short form.
            Assert.Equal("120/1K", kills.m_progressText.text);
            Assert.False(AchievementsManager.Instance.HasUnclaimedRewards);
            Assert.False(badge);
            Assert.Equal(25, LocalPlayer.Instance.premiumCurrency);
        }

        private static AchievementEntry Row(AchievementsScreen screen, AchievementIds id)
        {
            // GetComponentsInChildren skips inactive rows here, so only shown rows can match; no
            // match throws.
            foreach (AchievementEntry entry in screen.m_contentRect.GetComponentsInChildren<AchievementEntry>())
            {
                if (entry.GetAchievementId() == id)
                {
                    return entry;
                }
            }
            throw new InvalidOperationException("no row for " + id);
        }

        [Fact]
        public void NewAnnouncementLightsTheBadgeUntilTheAnnouncementsAreOpened()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Data", "tuning", "announcements.json");
            // Two announcements are written, which the badge then counts as new.
            File.WriteAllText(file, "{ \"1\": { \"id\": 1, \"Title\": \"UPDATE\", \"Body\": \"NEW SURVIVORS\", \"Timestamp\": 1700000000000 }, \"2\": { \"id\": 2, \"Title\": \"EVENT\", \"Body\": \"TOURNAMENT\", \"Timestamp\": 1700000500000 } }");
            try
            {
                LogIn();
                m_screens = FrontEnd();
                Popup(m_screens.transform, "Screen_Announcements");
                GameObject button = Root("announcements_button");
                GameObject badge = Node(button.transform, "Badge").gameObject;
                // The badge component is added before the button is activated, and one step lets
                // it light the badge.
                button.AddComponent<AnnouncementBadge>();
                button.SetActive(true);
                EngineLoop.Step();
                Assert.True(badge.activeSelf);

                m_screens.OpenAnnouncements();
                WaitFor(() => !badge.activeSelf, 2);
                m_screens.DismissScreen();
                // The condition is never true, so this runs a full second to show the badge stays
                // off after dismissal.
                Session.RunUntil(() => false, 1);
                Assert.False(badge.activeSelf);

                // After a relaunch the announcements still count as seen, so that state outlives
                // the session.
                Session.Relaunch();
                WaitFor(() => GameAppStateManager.Instance.AnnoucementManager != null);
                Assert.False(GameAppStateManager.Instance.AnnoucementManager.IsThereANewAnnouncement());
            }
            finally
            {
                // The file is deleted rather than restored, so later tests run without it.
                File.Delete(file);
            }
        }
    }
}

/*
 * Exercises the survivor book's upgrade page and roster after logging in with a chosen token count
 * and extra player props. OpenBook opens the upgrade popup, waits until the book page gives way to
 * the upgrade screen, and keeps the roster's SurvivorSort. Each test then picks a survivor with
 * OpenSurvivorUpgradesScreen and reads labels and buttons through BookPart paths built from Skills
 * and SurvivorPanel. Upgrades are settled with the server, so results are awaited with WaitFor
 * rather than asserted right after a press.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.FrontEndScene;

namespace Game.Tests
{
    public class SurvivorBookTests : FrontEndTest
    {
        private OpenFrontEndScreen m_screens;
        private SurvivorStatManager m_book;
        private SurvivorSort m_roster;

        /// <summary>
        /// The book opened from the base screen; survivors are then chosen with
        /// OpenSurvivorUpgradesScreen, which finds the page only while the book is shown.
        /// </summary>
        private void OpenBook(long tokens, System.Action<PlaygroundServer.PlayerRecord> more)
        {
            // more edits the player record before the front end is built; null leaves the record
            // as LogIn makes it.
            LogIn(tokens: tokens, more: more);
            m_screens = FrontEnd();
            m_book = Book(m_screens);
            EngineLoop.Step();
            m_screens.OpenPopup("Screen_SurvivorUpgrades");
            WaitFor(() => !m_book.m_book.activeSelf && m_book.m_upgradeScreen.activeSelf);
            // The roster is looked up only after the wait, from the book's parent, since it sits
            // beside the book rather than under it.
            m_roster = m_book.transform.parent.GetComponentInChildren<SurvivorSort>();
        }

        private Button Upgrade(string panel)
        {
            return BookPart<Button>(m_book, Skills + panel + "/skill_upgrade_button");
        }

        /// <summary>The roster's survivor ids in their shown order.</summary>
        private string Order()
        {
            // GetComponentsInChildren returns icons in hierarchy order, so the string follows the
            // roster's order, e.g. "dex,bob,ann,eli,cora".
            return string.Join(",", m_roster.m_survivorList.GetComponentsInChildren<SurvivorButtonIcon>().Select(icon => icon.name));
        }

        private string Level(string panel)
        {
            return BookPart<Text>(m_book, Skills + panel + "/skill_icon/overlay/skill_lvl").text;
        }

        [Fact]
        public void UpgradingASurvivorSpendsTokensAndCardsAndShowsTheNewLevels()
        {
            OpenBook(tokens: 100, more: p =>
            {
                // A stored level of 4 is shown as 5, one above the stored value, and ten manuals
                // fill the first rank bar.
                p.Props["s_ann"] = Survivor(true, level: 4);
                p.Props["inv_manual_ann"] = 10;
            });
            m_screens.OpenSurvivorUpgradesScreen("ann");
            Assert.Equal("ANN", BookPart<Text>(m_book, SurvivorPanel + "frame_bg/name").text);
            Assert.Equal("5", Level("level_panel"));
            // The toggle flips the page to the bio; the second press returns to the stats.
            Press(BookPart<Button>(m_book, SurvivorPanel + "toggle_button"));
            Assert.StartsWith("ANN NEVER MISSES", BookPart<Text>(m_book, "survivor_book_panel/book_panel/bio_panel/bio_body").text);
            Press(BookPart<Button>(m_book, SurvivorPanel + "toggle_button"));

            // Each upgrade is awaited before the next press; the three together cost 3 tokens, 100
            // - 97, and the next level now costs 2.
            Press(Upgrade("level_panel"));
            WaitFor(() => Level("level_panel") == "6");
            Press(Upgrade("passive_panel"));
            WaitFor(() => Level("passive_panel") == "2");
            Press(Upgrade("active_panel"));
            WaitFor(() => Level("active_panel") == "2");
            Assert.Equal(97, LocalPlayer.Instance.prestigeTokens);
            Assert.Equal("2", BookPart<Text>(m_book, Skills + "level_panel/skill_upgrade_button/upgrade_cost").text);

            // Ranking up spends the ten manuals: the bar resets to 0/20, the first star lights
            // while the second stays dim, and with 0 of 20 the button is disabled.
            Assert.Equal("10/10", BookPart<Text>(m_book, SurvivorPanel + "manual_panel/rank_slider/Fill Area/Text").text);
            Press(BookPart<Button>(m_book, SurvivorPanel + "star_panel/upgrade_rank_button"));
            WaitFor(() => LocalPlayer.Instance.survivors["ann"].rankStats.currentLvl == 1);
            Assert.Equal(m_book.m_activeRank, BookPart<Image>(m_book, SurvivorPanel + "star_panel/star_lord/star_0").sprite);
            Assert.Equal(m_book.m_inactiveRank, BookPart<Image>(m_book, SurvivorPanel + "star_panel/star_lord/star_1").sprite);
            Assert.Equal("0/20", BookPart<Text>(m_book, SurvivorPanel + "manual_panel/rank_slider/Fill Area/Text").text);
            Assert.False(BookPart<Button>(m_book, SurvivorPanel + "star_panel/upgrade_rank_button").interactable);
        }

        [Fact]
        public void LockedSurvivorsAbilitiesAndRanksCannotBeBought()
        {
            OpenBook(tokens: 100, more: p =>
            {
                // ann is at level 0 with 3 manuals, short of the 10 needed for the first rank; dex
                // is at rank 4.
                p.Props["s_ann"] = Survivor(true, level: 0);
                p.Props["inv_manual_ann"] = 3;
                p.Props["s_dex"] = Survivor(true, rank: 4);
            });
            m_screens.OpenSurvivorUpgradesScreen("ann");
            Assert.True(Upgrade("level_panel").interactable);
            // Both abilities stay locked below their required rank: the passive names rank 3, and
            // the active shows its own unlock label.
            Assert.False(Upgrade("passive_panel").interactable);
            Assert.Equal("UNLOCKED AT \nSURVIVOR RANK 3", BookPart<Text>(m_book, Skills + "passive_panel/skill_unlock").text);
            Assert.False(Upgrade("active_panel").interactable);
            Assert.True(BookPart<Text>(m_book, Skills + "active_panel/skill_unlock").gameObject.activeSelf);
            Assert.False(BookPart<Button>(m_book, SurvivorPanel + "star_panel/upgrade_rank_button").interactable);
            Assert.Equal("3/10", BookPart<Text>(m_book, SurvivorPanel + "manual_panel/rank_slider/Fill Area/Text").text);

            // cora's record is not set in this test, and its level button is disabled.
            m_screens.OpenSurvivorUpgradesScreen("cora");
            Assert.False(Upgrade("level_panel").interactable);

            // At rank 4 the rank button reads MAX RANK, the bar shows 100/100 and stays disabled,
            // and star_4 is hidden.
            m_screens.OpenSurvivorUpgradesScreen("dex");
            Assert.Equal("MAX RANK", BookPart<Text>(m_book, SurvivorPanel + "star_panel/upgrade_rank_button/Text").text);
            Assert.Equal("100/100", BookPart<Text>(m_book, SurvivorPanel + "manual_panel/rank_slider/Fill Area/Text").text);
            Assert.False(BookPart<Button>(m_book, SurvivorPanel + "star_panel/upgrade_rank_button").interactable);
            Assert.False(BookPart<Image>(m_book, SurvivorPanel + "star_panel/star_lord/star_4").gameObject.activeSelf);
        }

        [Fact]
        public void RefusedUpgradeKeepsTheLevelAndCanBeTriedAgain()
        {
            OpenBook(tokens: 10, more: null);
            m_screens.OpenSurvivorUpgradesScreen("bob");
            // Only the server's token count is zeroed, under the store's lock, so the press is
            // refused by the server.
            lock (Session.Server.Store)
            {
                Player.Props["prestige_tokens"] = 0;
            }
            Press(Upgrade("level_panel"));
            // The refusal brings the local tokens to 0; one more step runs before the level is
            // read, and bob's level still reads 1.
            WaitFor(() => LocalPlayer.Instance.prestigeTokens == 0);
            EngineLoop.Step();
            Assert.Equal("1", Level("level_panel"));

            // After Change restores 10 tokens the same press succeeds: level 1 to 2 costs one
            // token, leaving 9.
            Change(p => p.Props["prestige_tokens"] = 10);
            Press(Upgrade("level_panel"));
            WaitFor(() => Level("level_panel") == "2");
            Assert.Equal(9, LocalPlayer.Instance.prestigeTokens);
        }

        [Fact]
        public void SortButtonCyclesTheRosterThroughRarityLevelAndRank()
        {
            // ann is given level 3 and bob rank 2, dex only an unlocked record; eli and cora are
            // not set here and stay last in every order.
            OpenBook(tokens: 0, more: p =>
            {
                p.Props["s_ann"] = Survivor(true, level: 3);
                p.Props["s_bob"] = Survivor(true, rank: 2);
                p.Props["s_dex"] = Survivor(true);
            });
            SurvivorSortButton sort = m_book.transform.parent.GetComponentInChildren<SurvivorSortButton>();
            Text label = sort.GetComponentInChildren<Text>();
            // The starting order is the one the third press returns to, whose label ends in
            // RARITY.
            Assert.Equal("dex,bob,ann,eli,cora", Order());

            // The first press puts ann, with level 3, in front; the second puts bob, with rank 2,
            // in front; the label's ending is asserted after each press.
            Press(sort.GetComponent<Button>());
            Assert.Equal("ann,bob,dex,eli,cora", Order());
            Assert.EndsWith("RANK", label.text);

            Press(sort.GetComponent<Button>());
            Assert.Equal("bob,ann,dex,eli,cora", Order());
            Assert.EndsWith("STARS", label.text);

            Press(sort.GetComponent<Button>());
            Assert.Equal("dex,bob,ann,eli,cora", Order());
            Assert.EndsWith("RARITY", label.text);
        }
    }
}

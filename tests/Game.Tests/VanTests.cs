/*
 * Tests the van upgrade screen against the playground server. OpenVan logs in with given gem and
 * token balances, seeds an owned-modules map and opens the screen. Buying, upgrading and selling
 * go through the server, so the tests wait for the screen to change and then check its rows, the
 * slot count, the token balance and the damage bonuses that VanArtifactManager reports. The last
 * test follows a start-run request through the van_transport scene into game_master.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using MsgPack;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.FrontEndScene;

namespace Game.Tests
{
    public class VanTests : FrontEndTest
    {
        private OpenFrontEndScreen m_screens;
        private VanUpgradeScreen m_van;

        /// <summary>
        /// Builds the modules property as a map whose "owned" list holds one entry per module, each
        /// with its id, a fixed cost of 20 and its level.
        /// </summary>
        private static MessagePackObject Owned(params (string id, int level)[] modules)
        {
            return Map(("owned", new MessagePackObject(modules.Select(m => Map(("id", m.id), ("cost", 20), ("lvl", m.level))).ToList())));
        }

        /// <summary>The van screen of a player who has taken the van once (its tutorial done).</summary>
        private void OpenVan(int gems, long tokens, System.Action<PlaygroundServer.PlayerRecord> more)
        {
            // starting_stage is set before the caller's changes run, so `more` can still override
            // it.
            LogIn(gems, tokens, p => { p.Props["starting_stage"] = 1; more(p); });
            m_screens = FrontEnd();
            m_van = VanScreen(m_screens);
            // One engine step runs between building the screens and opening the upgrade screen.
            EngineLoop.Step();
            m_screens.OpenVanUpgradesScreen();
        }

        [Fact]
        public void BuyingAVanModuleListsItAndItsBonusReachesTheGuns()
        {
            // Two owned modules fill 2 of 3 slots, and the next module is priced at 100 tokens.
            OpenVan(20, 300, p => p.Props["modules"] = Owned(("zombie_health", 2), ("van_distance", 1)));
            Assert.True(m_van.m_buyButton.interactable);
            Assert.Equal(2, m_van.m_modules.Count);
            Assert.Equal("SLOTS USED: 2/3", m_van.m_slotsUsed.text);
            Assert.Equal("100", m_van.m_moduleCost.text);
            Assert.Equal(0.1f, VanArtifactManager.ZombieHealthModifier(), 3);
            Assert.Equal(0f, VanArtifactManager.GetSurvivorBonusDamage(GunType.Single, true));

            // The server gives one of the two modules not owned (dmg_all or dmg_single), at random.
            Press(m_van.m_buyButton);
            WaitFor(() => m_van.m_modules.Count == 3);
            // The bought module's id is read from the first entry of the owned list on the
            // server's record.
            IList owned = (IList)((HybridDictionary)Playground.App.Manager.LocalPlayer.Property("modules"))["owned"];
            string id = (string)((HybridDictionary)owned[0])["id"];
            ModuleTuning tuning = TuningManager.Instance.moduleTuning[id];
            Assert.Equal("LVL 1", Row(m_van, tuning.name).m_level.text);
            Assert.Equal("SLOTS USED: 3/3", m_van.m_slotsUsed.text);
            Assert.Equal("MAX", m_van.m_moduleCost.text);
            Assert.False(m_van.m_buyButton.interactable);
            // Buying cost 100 of the 300 tokens.
            Assert.Equal(200, LocalPlayer.Instance.prestigeTokens);
            float bonus = tuning.percentVal / 100f;
            Assert.Equal(bonus, VanArtifactManager.GetSurvivorBonusDamage(GunType.Single, true), 3);
            // For a burst gun with false passed, only dmg_all adds a bonus; dmg_single gives 0
            // there.
            Assert.Equal(id == "dmg_all" ? bonus : 0f, VanArtifactManager.GetSurvivorBonusDamage(GunType.Burst, false), 3);

            VanModule row = Row(m_van, tuning.name);
            Press(row.m_upgradeButton);
            WaitFor(() => Row(m_van, tuning.name).m_level.text == "LVL 2");
            // At level 2 the bonus doubles, and the upgrade costs 20 tokens (200 to 180).
            Assert.Equal(2 * bonus, VanArtifactManager.GetSurvivorBonusDamage(GunType.Single, true), 3);
            Assert.Equal(180, LocalPlayer.Instance.prestigeTokens);
        }

        [Fact]
        public void ModuleRowsStopAtMaxLevelLockTheVanUntilItsDayAndSellOnlyForGems()
        {
            OpenVan(5, 300, p =>
            {
                // zombie_health at level 5 reads MAX, while van_distance at highest_stage 5 shows
                // the day-12 lock and no sell button.
                p.Props["modules"] = Owned(("zombie_health", 5), ("van_distance", 1));
                p.Props["inv_VanLevel"] = 1;
                p.Props["highest_stage"] = 5;
            });
            VanModule health = Row(m_van, "SILVER BULLETS");
            Assert.Equal("MAX", health.m_upgradeButton.transform.Find("content/cost_of_upgrade").GetComponent<Text>().text);
            Assert.False(health.m_upgradeButton.interactable);

            VanModule distance = Row(m_van, "BIGGER TANK");
            Assert.Equal("UNLOCKED AFTER REACHING DAY 12", distance.m_upgradeButton.transform.Find("content/LockedText").GetComponent<Text>().text);
            Assert.False(distance.m_upgradeButton.interactable);
            Assert.Equal("+1 DAYS", distance.m_upgradeBonus.text);
            Assert.False(distance.m_sellButton.gameObject.activeSelf);

            // With only 5 gems the popup closes after ten loops, but both modules are still
            // listed, so no sale happened.
            Press(health.m_sellButton);
            Assert.True(m_van.m_sellPopup.gameObject.activeSelf);
            Press(m_van.m_sellPopup.m_yesButton);
            EngineLoop.Run(10);
            Assert.False(m_van.m_sellPopup.gameObject.activeSelf);
            Assert.Equal(2, m_van.m_modules.Count);

            // Once Change sets the record's Meta to 20, the same sale goes through and only BIGGER
            // TANK remains.
            Change(p => p.Meta = 20);
            health = Row(m_van, "SILVER BULLETS");
            Press(health.m_sellButton);
            Press(m_van.m_sellPopup.m_yesButton);
            WaitFor(() => m_van.m_modules.Count == 1);
            Assert.Equal("BIGGER TANK", m_van.m_modules[0].m_name.text);
            Assert.Equal("SLOTS USED: 1/3", m_van.m_slotsUsed.text);
        }

        [Fact]
        public void ADistanceUpgradeTakesTheNextRunsVanADayFurtherThenTheStageStarts()
        {
            VanTransitionScript van = null;
            // The callback captures the van transition script when its scene loads.
            VanScene(script => van = script);
            OpenVan(0, 300, p =>
            {
                p.Props["modules"] = Owned(("van_distance", 1));
                p.Props["inv_VanLevel"] = 1;
                // With highest_stage 11, the distance upgrade can be pressed, unlike the locked
                // row at highest_stage 5.
                p.Props["highest_stage"] = 11;
            });
            VanModule distance = Row(m_van, "BIGGER TANK");
            Assert.Equal("THE VAN TAKES YOU TO DAY 2", distance.m_description.text);

            Press(distance.m_upgradeButton);
            WaitFor(() => Row(m_van, "BIGGER TANK").m_description.text == "THE VAN TAKES YOU TO DAY 3");
            // Starting a run loads van_transport first; the test waits up to 10 for game_master to
            // become the active scene.
            ServerRequestUtils.RequestStartRun(new System.Collections.Generic.List<MessagePackObject> { "bob" }, false);
            WaitFor(() => van != null);
            Text counter = van.m_dayCounters[0];
            Assert.Equal("van_transport", SceneManager.GetActiveScene().name);
            WaitFor(() => SceneManager.GetActiveScene().name == "game_master", 10);
            // After the level-2 upgrade the van's day counter reads 3, while currentStage reads 2.
            Assert.Equal("3", counter.text);
            Assert.Equal(2, LocalPlayer.Instance.currentStage);
            Assert.True(BackgroundSceneManager.Instance);
        }
    }
}

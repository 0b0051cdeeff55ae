/*
 * Three tests drive a stage run end to end through StagePlayScene helpers: log in, start a run
 * with named survivors, call Continue to begin a day, then step the game with Until or
 * EngineLoop.Run and check state names, kills, health and rewards. Two tests wrap the run in a
 * using block around Serve, so the replaced zombie_types and waves data stays in force only for
 * that test. Until returns whether its condition came true within the given step limit, which
 * every assertion around it requires.
 */
using System.Linq;
using MsgPack;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    public class StagePlayTests : StagePlayTest
    {
        [Fact]
        public void ADayIsWonAgainstItsWaveItsCrateOpensAndTheNextDayBegins()
        {
            Session.LogIn();
            StagePlayScene s = StagePlayScene.StartRun(null, "bob", "ann");
            LootManager loot = FrontEndScene.Loot(OpenFrontEndScreen.Instance);
            FrontEndScene.DailyTabs daily = FrontEndScene.Daily(OpenFrontEndScreen.Instance);
            // The props are changed under the store's lock and before Continue, so the day starts
            // with next_crate at 0 and challenge progress at 96.
            lock (Session.Server.Store)
            {
                Player.Props["next_crate"] = 0;
                Player.Props["daily_obj"].AsDictionary()["prog"] = 96;
            }
            s.Continue();

            Assert.True(s.Until(() => s.Walking.Count > 0, 60));
            // The first walker is expected to appear at x = 10.
            Assert.Equal(10f, s.Walking[0].transform.position.x);
            Assert.True(s.Until(() => s.State != "K_STAGE_IN_PROGRESS", 1800));
            Assert.Equal("K_COMPLETED", s.State);
            // Eight kills means the default wave held eight zombies and the day was won.
            Assert.Equal(8, s.Zombies.NumZombiesKilled());

            Assert.True(s.Until(() => GameAppStateManager.Instance.IsShowingCrate, 300));
            Assert.Equal("K_AWARDING_CRATES", s.State);
            // The run waits in K_AWARDING_CRATES until the crate is opened and the puppets are
            // delivered; only then does it reach K_PRE_STAGE.
            FrontEndScene.OpenCrate(loot);
            StagePlayScene.DeliverPuppets();
            Assert.True(s.Until(() => s.State == "K_PRE_STAGE", 300));
            // Winning moves the stage from 0 to 1 and leaves the player with 30 coins.
            Assert.Equal(1, LocalPlayer.Instance.currentStage);
            Assert.Equal(30, LocalPlayer.Instance.coins);
            // The day's 8 kills pass the challenge's 100, which stops there and can be claimed.
            Assert.Equal(100, Player.Props["daily_obj"].AsDictionary()["prog"].AsInt32());
            OpenFrontEndScreen.Instance.OpenDaily();
            daily.Challenge.claimButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Session.WaitFor(() => daily.Challenge.progressText.text == "COMPLETED!");
            // The back key between days closes the popup.
            PressBack();
            Assert.False(OpenFrontEndScreen.Instance.HasActivePopup);

            s.Continue();
            Assert.True(s.Until(() => s.Walking.Count > 0, 60));
            // On the second day the first zombie's max health is 11.5, against 10 for the walker
            // met on a retried first day.
            Assert.Equal(11.5f, s.Walking[0].m_data.m_health.MaxHealth);
        }

        [Fact]
        public void ABrokenBarricadeLosesTheDaySurvivorsFleeAndTheSameWaveIsRetried()
        {
            Session.LogIn();
            // The tank's 100000 health and attack of 20 mean Ann can't kill it before it reaches
            // the barricades.
            using (StagePlayScene.Serve("zombie_types", new MessagePackObject[] { StagePlayScene.Map("id", "walker", "h", 10, "a", 1),
                StagePlayScene.Map("id", "runner", "h", 6, "a", 1), StagePlayScene.Map("id", "tank", "h", 100000, "a", 20) }))
            {
                StagePlayScene s = StagePlayScene.StartRun(null, "bob", "ann");
                s.Continue();
                SurvivorControl ann = s.Group.transform.GetChild(1).GetComponent<SurvivorControl>();

                Assert.True(s.Until(() => ann.m_data.CurrentTarget != null, 600));
                // Ann targets the walking zombie with the smallest x.
                Assert.Same(s.Walking.OrderBy(z => z.transform.position.x).First().gameObject, ann.m_data.CurrentTarget);
                // Ann's kills drop coins, which the lost day waits for until they reach the wallet; the tanks she
                // can't stop walk into the barricades.
                Assert.True(s.Until(() => s.State != "K_STAGE_IN_PROGRESS", 1800));
                Assert.Equal("K_FAILED", s.State);
                Assert.True(s.Zombies.NumZombiesKilled() > 0);
                // Single requires exactly one barricade to be inactive, that is, broken.
                BarrierControl barrier = s.Barriers.Single(b => !b.gameObject.activeSelf);
                Vector3 leaderStart = s.Group.Leader.transform.position;
                EngineLoop.Run(10);
                // Ten engine steps after the loss, the leader's x has dropped, so the group is
                // moving away.
                Assert.True(s.Group.Leader.transform.position.x < leaderStart.x);

                Assert.True(s.Until(() => s.State == "K_PRE_STAGE", 600));
                // By K_PRE_STAGE the broken barricade is active again at full health, and the
                // stage is still 0.
                Assert.True(barrier.gameObject.activeSelf);
                Assert.Equal(barrier.MaxHealth, barrier.CurrentHealth);
                Assert.Equal(0, LocalPlayer.Instance.currentStage);
                Assert.True(Object.FindObjectOfType<FrontEndModal>().transform.Find("Screen_Popup").gameObject.activeSelf);

                s.Continue();
                // Continuing after the loss counts one retry of the same stage.
                Assert.Equal(1, s.Stage.m_data.m_retryCount);
                Assert.True(s.Until(() => s.Walking.Count > 0, 60));
                Assert.Equal(10f, s.Walking[0].m_data.m_health.MaxHealth);
            }
        }

        [Fact]
        public void ABoomersDeathBlastHurtsTheZombiesWithinItsRadiusAndNoOther()
        {
            Session.LogIn();
            // The boomer has a blast radius of 6 and blast damage of 30; the waves spawn a walker,
            // then the boomer, then a walker, at times 0.5, 8.5 and 10.5.
            using (StagePlayScene.Serve("zombie_types", new MessagePackObject[] { StagePlayScene.Map("id", "walker", "h", 100, "a", 1),
                StagePlayScene.Map("id", "boomer", "h", 10, "a", 1, "e_r", 6f, "e_d", 30) },
                "waves", new MessagePackObject[] { StagePlayScene.Map("id", 0, "t", 0.5f, "s", 1f, "c", 1),
                StagePlayScene.Map("id", 1, "t", 8.5f, "s", 1f, "c", 1), StagePlayScene.Map("id", 0, "t", 10.5f, "s", 1f, "c", 1) }))
            {
                StagePlayScene s = StagePlayScene.StartRun(null, "bob");
                s.Continue();

                // The boomer 2 ahead of one walker and 8 behind the other when the leader's shot kills it.
                Assert.True(s.Until(() => s.Walking.Count == 3, 400));
                ZombieControl boomer = s.Walking.Single(z => z.name == "boomer");
                // The press is held until the boomer's health reaches zero, then released at the
                // same point.
                s.Touch.OnPointerDown(StagePlayScene.Press(boomer.transform.position));
                Assert.True(s.Until(() => boomer.m_data.m_health.IsZero(), 10));
                s.Touch.OnPointerUp(StagePlayScene.Press(boomer.transform.position));
                EngineLoop.Run(30);
                ZombieControl[] walkers = s.Walking.Where(z => z.name == "walker").OrderBy(z => z.transform.position.x).ToArray();
                // Sorted by x, the first walker is the one 8 away and keeps its 100 health; the
                // one 2 away drops to 100 − 30 = 70.
                Assert.Equal(100f, walkers[0].m_data.m_health.CurrentHealth);
                Assert.Equal(70f, walkers[1].m_data.m_health.CurrentHealth);
            }
        }
    }
}

using System.Linq;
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
            StagePlayScene s = StagePlayScene.StartRun(null, "bob");
            LootManager loot = FrontEndScene.Loot(OpenFrontEndScreen.Instance);
            lock (Session.Server.Store)
            {
                Player.Props["next_crate"] = 0;
            }
            s.Continue();

            Assert.True(s.Until(() => s.Walking.Count > 0, 60));
            ZombieControl first = s.Walking[0];
            Assert.Equal(10f, first.transform.position.x);
            BarrierControl barrier = s.Barriers[1];
            Assert.True(s.Until(() => first.transform.position.x <= barrier.transform.position.x, 600));
            StagePlayScene.Reach(first, barrier);
            EngineLoop.Run(30);
            Assert.Equal(barrier.MaxHealth - 1f, barrier.CurrentHealth, 1);

            s.Until(() =>
            {
                foreach (ZombieControl z in s.Walking.Where(z => z.transform.position.x < 9.5f && !z.m_data.m_health.IsZero()))
                {
                    StagePlayScene.Shoot(z, 100);
                }
                return s.State != "K_STAGE_IN_PROGRESS";
            }, 900);
            Assert.Equal("K_COMPLETED", s.State);
            Assert.Equal(8, s.Zombies.NumZombiesKilled());

            Assert.True(s.Until(() => GameAppStateManager.Instance.IsShowingCrate, 300));
            Assert.Equal("K_AWARDING_CRATES", s.State);
            FrontEndScene.OpenCrate(loot);
            StagePlayScene.DeliverPuppets();
            Assert.True(s.Until(() => s.State == "K_PRE_STAGE", 300));
            Assert.Equal(1, LocalPlayer.Instance.currentStage);
            Assert.Equal(30, LocalPlayer.Instance.coins);
            Assert.Equal(8, Player.Props["daily_obj"].AsDictionary()["prog"].AsInt32());

            s.Continue();
            Assert.True(s.Until(() => s.Walking.Count > 0, 60));
            Assert.Equal(11.5f, s.Walking[0].m_data.m_health.MaxHealth);
        }

        [Fact]
        public void ABrokenBarricadeLosesTheDaySurvivorsFleeAndTheSameWaveIsRetried()
        {
            Session.LogIn();
            StagePlayScene s = StagePlayScene.StartRun(null, "bob", "ann");
            s.Continue();
            SurvivorControl ann = s.Group.transform.GetChild(1).GetComponent<SurvivorControl>();
            BarrierControl barrier = s.Barriers[1];

            Assert.True(s.Until(() => ann.m_data.CurrentTarget != null, 600));
            Assert.Same(s.Walking.OrderBy(z => z.transform.position.x).First().gameObject, ann.m_data.CurrentTarget);
            // A kill drops coins, which the lost day waits for until they reach the wallet.
            StagePlayScene.Shoot(s.Walking.Last(), 1000);

            s.Until(() =>
            {
                foreach (ZombieControl z in s.Walking.Where(z => barrier.gameObject.activeSelf && z.transform.position.x <= barrier.transform.position.x && !z.m_data.IsAttacking))
                {
                    StagePlayScene.Reach(z, barrier);
                }
                return s.State != "K_STAGE_IN_PROGRESS";
            }, 1800);
            Assert.Equal("K_FAILED", s.State);
            Assert.False(barrier.gameObject.activeSelf);
            Vector3 leader = s.Group.Leader.transform.position;
            EngineLoop.Run(10);
            Assert.True(s.Group.Leader.transform.position.x < leader.x);

            Assert.True(s.Until(() => s.State == "K_PRE_STAGE", 600));
            Assert.True(barrier.gameObject.activeSelf);
            Assert.Equal(barrier.MaxHealth, barrier.CurrentHealth);
            Assert.Equal(0, LocalPlayer.Instance.currentStage);
            Assert.True(Object.FindObjectOfType<FrontEndModal>().transform.Find("Screen_Popup").gameObject.activeSelf);

            s.Continue();
            Assert.Equal(1, s.Stage.m_data.m_retryCount);
            Assert.True(s.Until(() => s.Walking.Count > 0, 60));
            Assert.Equal(10f, s.Walking[0].m_data.m_health.MaxHealth);
        }
    }
}

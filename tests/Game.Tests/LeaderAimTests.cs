/*
 * Plays the leader's gun through a stage run. Touches on the stage's touch area aim and fire, the
 * reload icon refills the magazine, and owned modules change reload time and critical coin drops.
 * Each test logs in and sets server data (zombie types by Serve, modules by OwnModule) before
 * StartRun, then drives frames with Until and EngineLoop. Reload is the shared timer that turns
 * counted frames into seconds.
 */
using System.Linq;
using System.Reflection;
using MsgPack;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Game.Tests.StagePlayScene;

namespace Game.Tests
{
    /// <summary>
    /// StartRun, Press and Map are static members brought in from StagePlayScene and the session
    /// helpers.
    /// </summary>
    public class LeaderAimTests : StagePlayTest
    {
        /// <summary>Taps the leader's reload icon, then counts the seconds until the gun is full.</summary>
        static float Reload(StagePlayScene s, LeaderControl leader)
        {
            // Frames are counted once per evaluation of the condition, so the result is frames
            // times the fixed frame time; for example, 60 frames at a frame time of 1/60 s is 1 s.
            leader.transform.Find("reload_icon").GetComponent<EventTrigger>().OnPointerClick(Press(Vector3.zero));
            int frames = 0;
            s.Until(() => { frames++; return leader.m_data.m_gun.m_ammo.IsFull(); }, 300);
            return frames * EngineLoop.FrameTime;
        }

        /// <summary>
        /// A van module as the tuning package describes it, and the player owning it at a level.
        /// </summary>
        static void OwnModule(string id, int level, params object[] values)
        {
            // Every descriptive field takes the id, and the extra values follow as key/value
            // pairs, such as percent_value and 25.
            TuningManager.Instance.moduleTuning[id] = new ModuleTuning(Map(new object[] { "name", id, "description", id, "rarity", "rare", "image", id, "stat", id }.Concat(values).ToArray()).AsDictionary());
            lock (Session.Server.Store)
            {
                // Replaces the player's whole modules entry, so only this module is owned.
                Player.Props["modules"] = Map("owned", new MessagePackObject[] { Map("id", id, "cost", 1, "lvl", level) });
            }
        }

        /// <summary>The day's zombies, tough enough to take a magazine.</summary>
        static readonly MessagePackObject[] s_tough = { Map("id", "walker", "h", 1000, "a", 1), Map("id", "runner", "h", 1000, "a", 1), Map("id", "tank", "h", 1000, "a", 1) };

        [Fact]
        public void TheLeaderShootsWhereTheFingerIsAndReloadsByItsIconOnceTheFingerIsUp()
        {
            Session.LogIn();
            using System.IDisposable tough = Serve("zombie_types", s_tough);
            StagePlayScene s = StartRun(null, "bob");
            s.Continue();
            LeaderControl leader = s.Group.Leader.GetComponent<LeaderControl>();
            LeaderData data = (LeaderData)leader.m_data;
            // Bob's gun starts with a full magazine of 12.
            Assert.Equal(12, data.m_gun.m_ammo.CurrentAmmo);

            s.Touch.OnPointerDown(Press(new Vector3(4f, 1f, 0f)));
            EngineLoop.Run(2);
            Assert.True(data.IsShooting);
            Assert.Equal(new Vector3(4f, 1f, 0f), data.CurrentAimLocation);
            s.Touch.OnDrag(Press(new Vector3(3f, -1f, 0f)));
            Assert.Equal(new Vector3(3f, -1f, 0f), data.CurrentAimLocation);
            // Reloading is refused while the finger is still down.
            leader.transform.Find("reload_icon").GetComponent<EventTrigger>().OnPointerClick(Press(Vector3.zero));
            EngineLoop.Step();
            Assert.False(data.IsReloading);
            s.Touch.OnPointerUp(Press(new Vector3(3f, -1f, 0f)));
            // Lifting the finger stops fire and clears the target.
            Assert.True(s.Until(() => !data.IsShooting, 240));
            Assert.False(data.HasTarget);

            // Each tap on a zombie is a shot that hits it, until the magazine is spent.
            Assert.True(s.Until(() => s.Walking.Count > 0, 120));
            ZombieControl zombie = s.Walking[0];
            // Each pass fires one shot and waits for the count to drop to the loop value, from 11
            // down to 0.
            for (int ammo = 11; ammo >= 0; ammo--)
            {
                s.Touch.OnPointerDown(Press(zombie.transform.position));
                Assert.True(s.Until(() => data.m_gun.m_ammo.CurrentAmmo == ammo, 30));
                s.Touch.OnPointerUp(Press(zombie.transform.position));
                Assert.True(s.Until(() => !data.IsShooting, 120));
            }
            // At most the health left after 12 plain hits, since crits can only take more.
            Assert.True(zombie.m_data.m_health.CurrentHealth <= 1000 - 12 * data.DoGetCurrentDamage());
            s.Touch.OnPointerDown(Press(zombie.transform.position));
            EngineLoop.Run(2);
            // With an empty magazine, a press only marks the gun empty.
            Assert.True(data.ShootingEmpty);
            Assert.False(data.IsShooting);
            // About one second to refill.
            Assert.InRange(Reload(s, leader), 0.95f, 1.1f);
            Assert.Equal(12, data.m_gun.m_ammo.CurrentAmmo);
        }

        [Fact]
        public void TheReloadSpeedModuleShortensTheLeadersReload()
        {
            Session.LogIn();
            OwnModule("reload_speed", 2, "percent_value", 25f);
            StagePlayScene s = StartRun(null, "bob");
            s.Continue();
            LeaderControl leader = s.Group.Leader.GetComponent<LeaderControl>();
            // Empties the magazine directly so the reload starts at once.
            leader.m_data.m_gun.m_ammo.CurrentAmmo = 0;
            // Roughly half the one-second reload of the first test.
            Assert.InRange(Reload(s, leader), 0.45f, 0.6f);
        }

        [Fact]
        public void ACriticalHitWithTheCritCoinModuleDropsAShareOfTheDaysCoinCount()
        {
            Session.LogIn();
            using (Serve("c", 650, "zombie_types", s_tough))
            {
                OwnModule("crit_coin", 1, "flat_value", 1f);
                StagePlayScene s = StartRun(null, "bob");
                // Every shot of the leader's gun a critical hit.
                Change(p => p.Props["team"].AsList()[0].AsDictionary()["gun"].AsDictionary()["critical_chance"] = 1f);
                s.Continue();
                LeaderData data = (LeaderData)s.Group.Leader.GetComponent<LeaderControl>().m_data;
                Assert.True(s.Until(() => s.Walking.Count > 0, 120));
                ZombieControl zombie = s.Walking[0];

                s.Touch.OnPointerDown(Press(zombie.transform.position));
                // Ten frames for the first shot to leave the magazine.
                Assert.True(s.Until(() => data.m_gun.m_ammo.CurrentAmmo < 12, 10));
                s.Touch.OnPointerUp(Press(zombie.transform.position));
                Assert.Equal(11, data.m_gun.m_ammo.CurrentAmmo);
                int damage = data.DoGetCurrentDamage();
                // Health falls by damage times the gun's critical multiplier, rounded away from
                // zero; for example, 7 damage at 1.5 takes 10.5, so 11.
                Assert.Equal(1000 - (damage * data.survivorProperties.gunData.criticalMultiplier).RoundAwayFromZeroToInt(), zombie.m_data.m_health.CurrentHealth);
                // The day's damage stat takes the hit before its crit.
                Assert.Equal((float)damage, typeof(DamageStatsManagerScript).GetField("m_teamDamage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(DamageStatsManagerScript.Instance));
                CoinScript[] coins = CoinManager.Instance.GetComponentsInChildren<CoinScript>();
                Assert.Equal(5, coins.Length);
                Assert.All(coins, c => Assert.Equal(2f, c.m_value));
                Assert.Equal(3f, CoinManager.Instance.StageCoinCount);
            }
        }
    }
}

/*
 * Tests for the boss days and the special zombies, driven through StagePlayScene helpers from a
 * logged-in run with survivor "bob". RunOnDay jumps a fresh run to a zero-based day and lets the
 * caller pool a boss's prefabs before Continue starts it. The other tests change server tables
 * through Serve for one block or method, then wait on Until for positions, states or kill counts.
 * Shoot deals a set amount of damage to a zombie. The later assertions check the boss flag, the
 * stage counters and the coin totals.
 */
using System;
using System.Linq;
using MsgPack;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.StagePlayScene;

namespace Game.Tests
{
    public class BossTests : StagePlayTest
    {
        /// <summary>A run on the day given (0-based), its pools for the day's boss made first.</summary>
        static StagePlayScene RunOnDay(int day, Action<StagePlayScene> pools = null)
        {
            // The order matters: the run starts before FromDay moves it to the day, and pools must
            // exist before Continue begins the day.
            Session.LogIn();
            StagePlayScene s = StartRun(null, "bob");
            FromDay(day, "bob");
            pools?.Invoke(s);
            s.Continue();
            return s;
        }

        [Fact]
        public void ABossWaveFollowsTheDaysWaveAndBeatingItWinsTheDay()
        {
            // The fifth day brings the server's first boss: its tank wave.
            StagePlayScene s = RunOnDay(4);
            // The boss indicator shows before the day's first wave is cleared.
            Assert.True(s.Zombies.m_bossIndicator.activeSelf);

            // The day's normal wave is cleared first; only then does the boss fight state begin.
            Assert.True(s.ClearWave("K_BOSS_IN_PROGRESS"));
            Assert.True(s.Zombies.isZombieBossWave);
            Assert.NotNull(s.Zombies.m_boss.GetComponent<BossWaveControl>());
            Assert.True(UIManager.Instance.IsPopupActive());
            Assert.True(s.Until(() => s.Walking.Count(z => z.name == "tank") == 2, 120));
            // The third argument is xUnit's decimal precision, not a tolerance in units.
            Assert.Equal(64f, s.Walking.First(z => z.name == "tank").m_data.m_health.MaxHealth, 3);

            Assert.True(s.ClearWave("K_COMPLETED", 300));
            Assert.True(s.Stage.m_data.m_beatBoss);
            Assert.Equal("tank wave", s.Stage.m_data.BossTemplateName);
            Assert.True(s.Until(() => s.State == "K_PRE_STAGE", 600));
            // Zero-based day 4 won moves the player to stage 5.
            Assert.Equal(5, LocalPlayer.Instance.currentStage);
            // The next boss battle is 9, the zero-based tenth day that the totem summoner test
            // starts on.
            Assert.Equal(9, LocalPlayer.Instance.nextBossBattle);
        }

        [Fact]
        public void TheTotemSummonerIsShieldedByItsTotemThrowsAtTheBarricadesAndFallsOnceItIsDown()
        {
            // The second boss, on the tenth day.
            StagePlayScene s = RunOnDay(9, r =>
            {
                // The summoner and its five hands are pooled under the zombie root before
                // Continue, so the boss wave can take them.
                Pool(r.Zombies.transform, TotemSummoner(), 1);
                Pool(r.Zombies.transform, Zombie<HandControl>("totem_hand"), 5);
            });

            Assert.True(s.ClearWave("K_BOSS_IN_PROGRESS"));
            TotemSummonerBossControl boss = s.Zombies.m_boss.GetComponent<TotemSummonerBossControl>();
            Assert.Equal(new Vector2(6f, 0f), (Vector2)boss.transform.position);
            // Exactly one hand is walking; Single throws if there are none or several.
            HandControl totem = s.Walking.OfType<HandControl>().Single();
            GameObject puppet = boss.transform.Find("puppet").gameObject;
            GameObject body = boss.transform.Find("body").gameObject;

            // The boss hides its body behind the puppet while its totem stands, then summons
            // walkers.
            Assert.True(s.Until(() => puppet.activeSelf, 90));
            Assert.True(s.Until(() => !body.activeSelf, 90));
            Assert.True(s.Until(() => s.Walking.Any(z => z.name == "walker"), 300));

            Assert.True(s.Until(() => s.Barriers.Sum(b => b.MaxHealth - b.CurrentHealth) > 0f, 300));
            // The damage is summed over all barricades as lost health, so it does not matter which
            // one was hit.
            Assert.Equal(7f, s.Barriers.Sum(b => b.MaxHealth - b.CurrentHealth), 3);

            // Killing the totem brings the body back, and only then do shots lower the boss's
            // health.
            Shoot(totem, 100);
            Assert.True(s.Until(() => body.activeSelf, 10));
            Shoot(boss, 25);
            Assert.Equal(88f, boss.m_data.m_health.CurrentHealth);

            // The overkill shot ends the fight whatever health is left.
            Shoot(boss, 1000);
            Assert.True(s.ClearWave("K_COMPLETED", 300));
            Assert.True(s.Stage.m_data.m_beatBoss);
        }

        [Fact]
        public void TheBoomerKingWalksInTakesShotsAtItsDamageRateSendsItsMinionsAndShotDownWinsTheDay()
        {
            // The third boss, on the fifteenth day.
            StagePlayScene s = RunOnDay(14);

            Assert.True(s.ClearWave("K_BOSS_IN_PROGRESS"));
            BoomerKingBossControl king = s.Zombies.m_boss.GetComponent<BoomerKingBossControl>();
            // The king enters at x 9 moving at 0.6 and walks toward smaller x, so the next wait
            // sees it pass 8.5.
            Assert.Equal(0.6f, king.m_data.Speed, 3);
            Assert.Equal(9f, king.transform.position.x);
            Assert.True(s.Until(() => king.transform.position.x < 8.5f, 150));
            Shoot(king, 25);
            Assert.Equal(188f, king.m_data.m_health.CurrentHealth);
            // Its minions arrive as walkers while it advances.
            Assert.True(s.Until(() => s.Walking.Count(z => z.name == "walker") == 2, 240));

            Shoot(king, 1000);
            Assert.True(s.ClearWave("K_COMPLETED", 600));
            Assert.True(s.Stage.m_data.m_beatBoss);
            Assert.True(s.Until(() => s.State == "K_PRE_STAGE", 600));
            // Zero-based day 14 won moves the player to stage 15.
            Assert.Equal(15, LocalPlayer.Instance.currentStage);
        }

        [Fact]
        public void TheBoomerKingReachingTheBarricadeLosesTheDay()
        {
            StagePlayScene s = RunOnDay(14);
            Assert.True(s.ClearWave("K_BOSS_IN_PROGRESS"));
            BoomerKingBossControl king = s.Zombies.m_boss.GetComponent<BoomerKingBossControl>();
            // Left unshot, the king keeps walking until it reaches x -3 or beyond.
            Assert.True(s.Until(() => king.transform.position.x <= -3f, 900));
            // Its smash at the barricade ends the fight as lost once its minions are gone too.
            Assert.True(s.Until(() => !king, 120));
            Assert.True(s.ClearWave("K_FAILED"));
            Assert.False(s.Stage.m_data.m_beatBoss);
        }

        [Fact]
        public void ALeaperLeapsLandsWalksOnAndIsShotDead()
        {
            Session.LogIn();
            // Serve swaps in these table entries only for the using block and puts the old ones
            // back when it ends.
            using (Serve("zombie_types", new MessagePackObject[] { Map("id", "leaper", "h", 10, "a", 1) },
                "waves", new MessagePackObject[] { Map("id", 0, "t", 0.5f, "s", 1f, "c", 1, "v_i", 10f) }))
            {
                StagePlayScene s = StartRun(null, "bob");
                s.Continue();
                Assert.True(s.Until(() => s.Walking.Count == 1, 60));
                LeaperZombieControl leaper = s.Walking.OfType<LeaperZombieControl>().Single();
                float start = leaper.transform.position.y;
                // The leaper first rises more than 0.5 above where it was spawned before it lands.
                Assert.True(s.Until(() => leaper.transform.position.y > start + 0.5f, 30));
                Assert.True(s.Until(() => ((LeaperZombieData)leaper.m_data).HasLanded, 120));
                // It lands in the leaper's target area, within the last frame's move of its aim.
                float landed = leaper.transform.position.x;
                float aim = ((LeaperZombieData)leaper.m_data).TargetPosiiton.x;
                Assert.InRange(aim, -2.5f, -1.5f);
                Assert.InRange(landed, aim - 0.34f, aim + 0.34f);
                // After landing it walks on toward smaller x, at least 0.2 past its landing point.
                Assert.True(s.Until(() => leaper.transform.position.x < landed - 0.2f, 120));

                Shoot(leaper, 100);
                Assert.True(s.Until(() => s.State == "K_COMPLETED", 120));
                // Only one zombie was served, so the completed day counts that single kill.
                Assert.Equal(1, s.Zombies.NumZombiesKilled());
            }
        }

        [Fact]
        public void TheTreasureZombieShowsUpDropsItsCoinsAsItIsShotAndLeavesWhenKilled()
        {
            // The server's first treasure day, the fourth, its walker late enough to leave the coins to the treasure zombie.
            Session.LogIn();
            using IDisposable late = Serve("waves", new MessagePackObject[] { Map("id", 0, "t", 30f, "s", 1f, "c", 1) });
            StagePlayScene s = StartRun(null, "bob");
            FromDay(3, "bob");
            s.Continue();
            GameObject treasure = s.Zombies.m_treasureZombie;
            Assert.True(s.Until(() => treasure.transform.Find("puppet").gameObject.activeSelf, 120));
            // The treasure zombie shows up between x 2 and 6.
            Assert.InRange(treasure.transform.position.x, 2f, 6f);

            LeaderData leader = (LeaderData)s.Group.Leader.GetComponent<LeaderControl>().m_data;
            Transform body = treasure.GetComponentInChildren<ShooterTargetScript>().transform;
            // The leader's taps wherever it shows, the gun reloaded by its icon when spent, until it dies.
            bool down = false;
            int ammo = 0;
            // The predicate runs every step as a small state machine. A held press is released as
            // soon as the ammo falls below the count taken when it began, so each tap fires one
            // shot. A spent, idle gun is reloaded by its icon. A new press starts only when the
            // leader is not shooting and the puppet is visible.
            Assert.True(s.Until(() =>
            {
                if (down && leader.m_gun.m_ammo.CurrentAmmo < ammo)
                {
                    s.Touch.OnPointerUp(Press(body.position));
                    down = false;
                }
                else if (leader.m_gun.m_ammo.CurrentAmmo == 0 && !leader.IsReloading)
                {
                    s.Group.Leader.transform.Find("reload_icon").GetComponent<UnityEngine.EventSystems.EventTrigger>().OnPointerClick(Press(Vector3.zero));
                }
                else if (!down && !leader.IsShooting && treasure.transform.Find("puppet").gameObject.activeSelf)
                {
                    ammo = leader.m_gun.m_ammo.CurrentAmmo;
                    s.Touch.OnPointerDown(Press(body.position));
                    down = true;
                }
                // The loop ends when the treasure zombie's object is deactivated, not when its
                // health reaches zero.
                return !treasure.activeSelf;
            }, 1200));
            // Gone, it offers its death coins' worth again for an ad; no thanks resumes the day.
            Assert.True(RunScene.IsOpen("Screen_UpsellTreasureZombiePrompt"));
            UpsellTreasureZombiePromptScreen upsell = OpenFrontEndScreen.Instance.GetComponentInChildren<UpsellTreasureZombiePromptScreen>();
            Assert.Equal("YOU GOT 15 COINS!", upsell.m_baseCoinsText.text);
            // The cancel handler is invoked directly, and the game must be unpaused afterwards.
            upsell.transform.Find("Main Panel/CancelButton").GetComponent<Button>().onClick.Invoke();
            Assert.False(GameplayStateManager.Instance.Paused);
            // Two coins of 3 as each fifth of its health went, five more as it died.
            Assert.True(s.Until(() => CoinManager.Instance.StageCoinCount == 39f, 300));
        }

        [Fact]
        public void ParatroopersDropInAndLeapersLeapAndEitherFallsDeadWhenShotInTheAir()
        {
            Session.LogIn();
            // Two types are served, so the first two wave entries spawn paratroopers and the third
            // spawns a leaper.
            using (Serve("zombie_types", new MessagePackObject[] { Map("id", "para", "h", 10, "a", 1, "v_f", 3f), Map("id", "leaper", "h", 10, "a", 1) },
                "waves", new MessagePackObject[] { Map("id", 0, "t", 0.5f, "s", 1f, "c", 1), Map("id", 0, "t", 0.6f, "s", 1f, "c", 1), Map("id", 1, "t", 0.5f, "s", 1f, "c", 1, "v_i", 10f) }))
            {
                StagePlayScene s = StartRun(null, "bob");
                // Two para prefabs are pooled before Continue, one for each paratrooper wave
                // entry.
                Pool(s.Zombies.transform, Zombie<ParaZombieControl, ParaZombieView>("para"), 2);
                s.Continue();
                Assert.True(s.Until(() => s.Walking.Count == 3, 60));
                ParaZombieControl[] paras = s.Walking.OfType<ParaZombieControl>().ToArray();
                LeaperZombieControl leaper = s.Walking.OfType<LeaperZombieControl>().Single();
                EngineLoop.Run(3);
                // After three runs the first paratrooper is still high above the field.
                Assert.True(paras[0].transform.position.y > 7f);
                Assert.InRange(paras[0].transform.position.x, 1f, 5f);
                float start = leaper.transform.position.y;
                EngineLoop.Run(9);
                Assert.True(leaper.transform.position.y > start);

                // Both are shot while still in the air.
                Shoot(paras[1], 100);
                Shoot(leaper, 100);
                Assert.True(s.Until(() => s.Zombies.NumZombiesKilled() == 2, 120));
                // The shot paratrooper falls dead below its drop height instead of staying in the
                // air.
                Assert.True(paras[1].transform.position.y < 7f);

                // The untouched paratrooper lands and walks in past x 1 before it is shot.
                Assert.True(s.Until(() => paras[0].transform.position.x < 1f, 300));
                Shoot(paras[0], 100);
                Assert.True(s.Until(() => s.State == "K_COMPLETED", 120));
            }
        }
    }
}

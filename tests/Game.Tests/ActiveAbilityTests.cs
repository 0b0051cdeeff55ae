/*
 * Drives a run through the scene helpers and presses survivor ability buttons by invoking their
 * onClick. It steps the engine loop frame by frame to check pausing, cooldown countdowns, targeted
 * touches and air strike damage, and that a second targeted ability is locked while one waits for
 * its target. Playing shortens every team member's active cooldown in the player's record before
 * the first day starts, so cooldowns run out within a few simulated seconds. Frame budgets are
 * written as seconds divided by EngineLoop.FrameTime.
 */
using System.Linq;
using MsgPack;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ActiveAbilityTests : RunTest
    {
        /// <summary>The run's team with a short cooldown (set by the server on the team), playing its first day.</summary>
        static StagePlayScene Playing(float cooldown, params string[] team)
        {
            StagePlayScene run = RunScene.StartRun(team);
            // The cooldown is written into the record after StartRun but before Continue, so the
            // day that starts reads the shortened value; Playing(2f, "bob") sets every
            // team/active/cooldown entry to 2.
            Change(p =>
            {
                foreach (MessagePackObject member in p.Props["team"].AsList())
                {
                    member.AsDictionary()["active"].AsDictionary()["cooldown"] = cooldown;
                }
            });
            run.Continue();
            Assert.Equal("K_STAGE_IN_PROGRESS", run.State);
            EngineLoop.Step();
            return run;
        }

        static Button Press(int slot)
        {
            Button button = RunScene.AbilityButton(slot).GetComponent<Button>();
            // Invoking onClick skips the interactable check that OnPointerClick makes, so a press
            // fires even on a locked button; the tests read interactable themselves to see the
            // lock.
            button.onClick.Invoke();
            return button;
        }

        static Text Countdown(int slot)
        {
            return RunScene.AbilityButton(slot).transform.Find("Ability_Text").GetComponent<Text>();
        }

        [Fact]
        public void AbilityRunsForItsDurationThenCoolsDownUntilReadyAgain()
        {
            RunScene.Returning(p => RunScene.Survivor(p, "bob")["level_cl"] = 4);
            using System.IDisposable tough = StagePlayScene.Serve("zombie_types", new MessagePackObject[] { StagePlayScene.Map("id", "walker", "h", 1000, "a", 1) },
                "waves", new MessagePackObject[] { StagePlayScene.Map("id", 0, "t", 0.5f, "s", 1f, "c", 1) });
            StagePlayScene run = Playing(2f, "bob");
            Button button = RunScene.AbilityButton(0).GetComponent<Button>();
            Assert.True(button.interactable);
            // Up to 400 frames are allowed for the single served walker to appear; its 1000 health
            // keeps it alive through the shots below.
            Assert.True(run.Until(() => run.Walking.Count > 0, 400));
            ZombieControl zombie = run.Walking[0];

            Press(0);
            // A press pauses the game until the ability popup ends; one frame after that, the use
            // is recorded and the button is locked, and no countdown shows while the ability runs.
            Assert.True(GameplayStateManager.Instance.Paused);
            RunScene.AbilityPopupEnds();
            EngineLoop.Step();
            Assert.Single(LocalPlayer.Instance.team[0].active.stageUses);
            Assert.False(button.interactable);
            Assert.False(Countdown(0).gameObject.activeSelf);

            // Bob's golden guns: the leader's shot is an exploding bullet, its explosion taken from the gun effects' pool where it hit.
            Vector3 aim = zombie.transform.position;
            run.Touch.OnPointerDown(StagePlayScene.Press(aim));
            // Pointer down on the zombie starts shooting; up to 30 frames are allowed for a hit to
            // land before the pointer is lifted.
            Assert.True(run.Until(() => zombie.m_data.m_health.CurrentHealth < 1000, 30));
            run.Touch.OnPointerUp(StagePlayScene.Press(aim));
            ExplosiveBulletPFX explosion = GunPfxManager.Instance.GetComponentInChildren<ExplosiveBulletPFX>();
            Assert.Equal(aim, explosion.transform.position);
            // Its burst over, the effect goes back to the pool, and the leader's next exploding hit takes it again.
            SurvivorData leader = run.Group.Leader.GetComponent<LeaderControl>().m_data;
            Assert.True(run.Until(() => !explosion.gameObject.activeSelf && !leader.IsShooting, 120));
            float health = zombie.m_data.m_health.CurrentHealth;
            aim = zombie.transform.position;
            run.Touch.OnPointerDown(StagePlayScene.Press(aim));
            Assert.True(run.Until(() => zombie.m_data.m_health.CurrentHealth < health, 30));
            run.Touch.OnPointerUp(StagePlayScene.Press(aim));
            Assert.True(explosion.gameObject.activeSelf);
            Assert.Equal(aim, explosion.transform.position);

            // The countdown appears only once the ability's run is over; with a FrameTime of 0.02
            // s the budget would be 275 frames, and the pattern accepts any shown value from 00:02
            // to 00:07.
            Assert.True(EngineLoop.RunUntil(() => Countdown(0).gameObject.activeSelf, (int)(5.5f / EngineLoop.FrameTime)));
            Assert.Matches("^00:0[2-7]$", Countdown(0).text);
            Assert.False(button.interactable);

            // The button unlocks when the cooldown ends, and the countdown is hidden again at that
            // point.
            Assert.True(EngineLoop.RunUntil(() => button.interactable, (int)(8f / EngineLoop.FrameTime)));
            Assert.False(Countdown(0).gameObject.activeSelf);
        }
    
        static void Touch(StagePlayScene run, float x, float y)
        {
            // Only the press raycast's world position is filled in, at (x, y, 0), and only pointer
            // down is sent, with no matching pointer up.
            PointerEventData touch = new PointerEventData(EventSystem.current);
            touch.pointerPressRaycast = new RaycastResult { worldPosition = new Vector3(x, y, 0f) };
            run.Touch.OnPointerDown(touch);
        }

        [Fact]
        public void TargetedAbilityTakesItsTouchesOnlyInsideTheTargetArea()
        {
            RunScene.Returning();
            StagePlayScene run = Playing(2f, "ann", "bob");
            Button bob = RunScene.AbilityButton(1).GetComponent<Button>();
            // In the default record bob's button is locked and shows its unlock text, so only
            // ann's ability is used.
            Assert.False(bob.interactable);
            Assert.True(RunScene.AbilityButton(1).transform.Find("Ability_UnlockText").gameObject.activeSelf);

            Press(0);
            RunScene.AbilityPopupEnds();
            Assert.True(ActiveAbilitiesManager.Instance.HasTargetableActive());

            Touch(run, 10f, 0f);
            Touch(run, 0f, 0f);
            Touch(run, 2f, 1f);
            // Touches at (10, 0), (0, 0) and (2, 1) are refused and the ability keeps waiting; the
            // touch at (-2, -1) is taken, and one frame later the countdown shows.
            Assert.True(ActiveAbilitiesManager.Instance.HasTargetableActive());
            Touch(run, -2f, -1f);
            Assert.False(ActiveAbilitiesManager.Instance.HasTargetableActive());
            EngineLoop.Step();
            Assert.True(Countdown(0).gameObject.activeSelf);
        }

        [Fact]
        public void AirStrikeBombFallsWhereTouchedAndItsExplosionAsItLeavesItsFallHurtsTheZombiesWithinItsRadiusOnly()
        {
            RunScene.Returning();
            using (StagePlayScene.Serve("zombie_types", new MessagePackObject[] { StagePlayScene.Map("id", "walker", "h", 1000, "a", 1) },
                "waves", new MessagePackObject[] { StagePlayScene.Map("id", 0, "t", 0.5f, "s", 1f, "c", 1), StagePlayScene.Map("id", 0, "t", 6f, "s", 1f, "c", 1) }))
            {
                StagePlayScene run = Playing(2f, "ann");
                // Two served waves give two walkers; near is the one with the smallest x and far
                // the one with the largest.
                Assert.True(run.Until(() => run.Walking.Count == 2, 400));
                ZombieControl near = run.Walking.OrderBy(z => z.transform.position.x).First();
                ZombieControl far = run.Walking.OrderBy(z => z.transform.position.x).Last();
                Press(0);
                RunScene.AbilityPopupEnds();
                Transform camera = CameraManager.Instance.transform;
                Vector3 rest = camera.localPosition;

                Vector2 target = near.transform.position;
                Touch(run, target.x, target.y);
                EngineLoop.Run(3);
                AirStrikeBomb bomb = Object.FindObjectOfType<AirStrikeBomb>();
                // The bomb lands exactly on the touched point; three frames on it is still
                // falling, the camera is at rest and no damage is done yet.
                Assert.Equal(target, (Vector2)bomb.transform.position);
                Animator animator = bomb.GetComponent<Animator>();
                Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("fall"));
                Assert.Equal(rest, camera.localPosition);
                Assert.Equal(1000f, near.m_data.m_health.CurrentHealth);

                // The explosion shakes the camera and hurts the zombie under it, not the one 2 radii away.
                Assert.True(EngineLoop.RunUntil(() => camera.localPosition != rest, 30));
                Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("fall"));
                // The explosion takes 100 of the near walker's 1000 health, while the far one,
                // more than 4 units along x from the bomb, keeps all 1000.
                Assert.Equal(900f, near.m_data.m_health.CurrentHealth);
                Assert.True(far.transform.position.x - bomb.transform.position.x > 4f);
                Assert.Equal(1000f, far.m_data.m_health.CurrentHealth);
            }
        }

        [Fact]
        public void TwoTargetedAbilitiesNeverRunTogether()
        {
            RunScene.Returning(p =>
            {
                RunScene.Survivor(p, "dex")["unlocked"] = true;
                RunScene.Survivor(p, "dex")["level_cl"] = 4;
            });
            // Dex is unlocked in the record, so his button starts interactable.
            StagePlayScene run = Playing(2f, "ann", "dex");
            Button frag = RunScene.AbilityButton(1).GetComponent<Button>();
            Assert.True(frag.interactable);

            Press(0);
            RunScene.AbilityPopupEnds();
            EngineLoop.Step();
            // While ann's ability waits for its target, dex's button is locked and its timer image
            // turns black.
            Assert.False(frag.interactable);
            Assert.Equal(Color.black, RunScene.AbilityButton(1).transform.Find("Ability_Timer").GetComponent<Image>().color);

            for (int i = 0; i < 3; i++)
            {
                // Three touches at the origin, then one frame, free dex's button again.
                Touch(run, 0f, 0f);
            }
            EngineLoop.Step();
            Assert.True(frag.interactable);
        }
    }
}

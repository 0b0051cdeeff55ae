/*
 * Tests for the Cheater debug switches and the debug overlays during a stage run. Cheater's
 * autokill flag is static, so Dispose clears it for later tests. The other cheats are checked by
 * their direct effect on survivors, barricade heights, time scale and the stage state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CheatTests : StagePlayTest
    {
        public override void Dispose()
        {
            // Clears the static switch so autokill cannot carry into later tests.
            Cheater.willAutokill = false;
            base.Dispose();
        }

        [Fact]
        public void AutokillClearsEveryWaveAndWinsTheDay()
        {
            Session.LogIn();
            StagePlayScene s = StagePlayScene.StartRun(null, "bob");
            new GameObject("Cheater").AddComponent<Cheater>();
            s.Continue();
            Assert.True(s.Until(() => s.Walking.Count > 0, 60));

            // Autokill is turned on only after zombies are walking, so it has something to kill.
            Cheater.willAutokill = true;
            // This waits for any state other than in progress, so the next assertion also catches
            // a lost day.
            Assert.True(s.Until(() => s.State != "K_STAGE_IN_PROGRESS", 900));
            Assert.Equal("K_COMPLETED", s.State);
            Assert.True(s.Zombies.NumZombiesKilled() > 0);
        }

        [Fact]
        public void StageCheatsSpareTheLeaderMoveBarricadesBackAndForthAndLoseTheDay()
        {
            Session.LogIn();
            StagePlayScene s = StagePlayScene.StartRun(null, "bob", "ann");
            // The heights are saved so the two toggles can be checked against them: one move goes
            // down 100, the second comes back.
            float[] heights = s.Barriers.Select(b => b.transform.position.y).ToArray();

            Cheater.DisableAllies();
            // Of "bob" and "ann", only the Leader-tagged survivor remains.
            Assert.Equal(new[] { "Leader" }, Object.FindObjectsOfType<SurvivorControl>().Select(c => c.gameObject.tag).ToArray());

            Cheater.MoveBarricade();
            Assert.Equal(heights.Select(y => y - 100f), s.Barriers.Select(b => b.transform.position.y));
            Cheater.MoveBarricade();
            Assert.Equal(heights, s.Barriers.Select(b => b.transform.position.y));
            Cheater.DestroyBarricade();
            Assert.DoesNotContain(s.Barriers, b => b.gameObject.activeSelf);

            Cheater.ToggleFastForward();
            Assert.Equal(20f, Time.timeScale);
            Cheater.ToggleFastForward();
            Assert.Equal(1f, Time.timeScale);

            s.Continue();
            Cheater.LoseGame();
            // The state is read without stepping, so losing takes effect at once.
            Assert.Equal("K_FAILED", s.State);
        }

        [Fact]
        public void DebugOverlaysSwitchThemselvesOff()
        {
            GameObject pkey = new GameObject("DebugPKey");
            pkey.AddComponent<DebugPKey>();
            GameObject spawnName = new GameObject("DebugSpawnTemplateName");
            spawnName.AddComponent<DebugSpawnTemplateName>();
            // One step is enough for both overlays to switch themselves off.
            EngineLoop.Step();

            Assert.False(pkey.activeSelf);
            Assert.False(spawnName.activeSelf);
        }
    }
}

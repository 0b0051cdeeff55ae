/*
 * Drives the flee-to-prestige path of a run from the day's flee button through the prestige
 * screen, checking both an ended run and a kept run. Fleeing sets up a returning player with 7
 * tokens and 2 runs, builds the prestige popups, registers a base screen builder and starts a run.
 * It then presses the stage's flee button. Each test then answers the prestige screen its own way.
 * It checks the server record, the active scene and the base screen's token counter and flying
 * tokens.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PrestigeTests : RunTest
    {
        /// <summary>
        /// Set only by the base_screen builder that Fleeing registers, so a non-null value means
        /// the base screen was built after this test's flee.
        /// </summary>
        static RunScene.BaseScreen s_base;

        /// <summary>The flee button pressed on the run's day, after the fifth day's boss is beaten when asked.</summary>
        static PrestigeScreen Fleeing(bool beatBoss)
        {
            // Returning also sets runs to 2, so the later asserts expect 3 runs when the run ends
            // and 2 when it is kept.
            RunScene.Returning(p => p.Props["prestige_tokens"] = 7);
            PrestigeScreen screen = RunScene.PrestigePopups();
            // Cleared before the builder is registered, so the WaitFor calls below cannot pass on
            // a base screen left from an earlier test.
            s_base = null;
            RunScene.Register("base_screen", s => s_base = RunScene.BuildBaseScreen());
            StagePlayScene run = RunScene.StartRun("ann");
            if (beatBoss)
            {
                // Runs up to the day whose boss gives the boss tokens asserted below, and
                // ClearWave must then reach the next pre-stage before the flee.
                StagePlayScene.FromDay(4, "ann");
                run.Continue();
                Assert.True(run.ClearWave("K_PRE_STAGE", 1500));
            }
            // RunScene.Extend wires this button to the stage's ShowPrestigeUI, as the prefab does.
            run.Stage.GetStageView().m_fleeButton.onClick.Invoke();
            Assert.True(RunScene.IsOpen("Screen_Prestige"));
            return screen;
        }

        [Fact]
        public void FleeingEndsTheRunAndItsTokensFlyToTheCounter()
        {
            PrestigeScreen screen = Fleeing(true);
            Assert.Equal("K_PRESTIGE_SCREEN", StagePlayScene.Current.State);
            Assert.Equal("1", screen.m_survivalValueText.text);
            Assert.Equal("5", screen.m_bossValueText.text);
            // The total is the sum of the two earnings, 1 for survival plus 5 for the boss, so 6.
            Assert.Equal("6", screen.m_totalText.text);

            screen.m_fleeButton.GetComponent<Button>().onClick.Invoke();
            Assert.True(RunScene.IsOpen("Screen_UpsellPrestigePrompt"));
            // Declining the double-medals upsell is what lets the run end and the base screen
            // load.
            Object.FindObjectOfType<UpsellPrestigePromptScreen>().CancelUpsell();
            WaitFor(() => s_base != null && SceneManager.GetActiveScene().name == "base_screen");

            // The earned 6 is added to the starting 7, giving 13, and the run count rises from 2
            // to 3.
            Assert.Equal(13, RunScene.Read(p => p.Props["prestige_tokens"].AsInt32()));
            Assert.Equal(3, RunScene.Read(p => p.Props["runs"].AsInt32()));
            Assert.False(LocalPlayer.Instance.isOnRun);
            // The counter still shows the old 7, because it only rises as the flying tokens land.
            Assert.Equal("7", s_base.Counter.m_presitageTokenCount.text);

            Assert.True(EngineLoop.RunUntil(() => s_base.Tokens.Cast<Transform>().Any(t => t.gameObject.activeSelf), 90));
            // The transition flag stays set while tokens are in flight; once it clears, the
            // counter must read the new 13.
            Assert.True(EngineLoop.RunUntil(() => !GameAppStateManager.Instance.m_data.ShowingPrestigeTransition, 300));
            Assert.Equal("13", s_base.Counter.m_presitageTokenCount.text);
            // The 40 token objects stay under the holder after landing, and all of them end up
            // inactive.
            Assert.Equal(40, s_base.Tokens.childCount);
            Assert.DoesNotContain(s_base.Tokens.Cast<Transform>(), t => t.gameObject.activeSelf);
        }
    
        [Fact]
        public void CancellingTheFleeGoesBackToTheDayAndKeepsTheRun()
        {
            PrestigeScreen screen = Fleeing(true);

            screen.m_cancelButton.GetComponent<Button>().onClick.Invoke();
            Assert.True(StagePlayScene.Current.Until(() => StagePlayScene.Current.State == "K_PRE_STAGE", 30));
            // The condition is never met, so this runs the session for the full limit, letting any
            // late close or scene load show up before the asserts.
            Session.RunUntil(() => false, 0.5);

            Assert.False(RunScene.IsOpen("Screen_Prestige"));
            Assert.True(RunScene.Read(p => p.Props["on_run"].AsBoolean()));
            // Cancelling keeps the run, so runs stays at the 2 that Returning set and the stage
            // scene stays active.
            Assert.Equal(2, RunScene.Read(p => p.Props["runs"].AsInt32()));
            Assert.Equal("game_master", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void FleeingWithNothingEarnedAsksFirstThenEndsTheRun()
        {
            PrestigeScreen screen = Fleeing(false);

            screen.m_fleeButton.GetComponent<Button>().onClick.Invoke();
            // With nothing earned, the flee button asks through the generic prompt instead of
            // offering the upsell.
            Assert.False(RunScene.IsOpen("Screen_UpsellPrestigePrompt"));
            Assert.True(RunScene.IsOpen("Screen_Prompt"));
            // No, by its button or by the back key, closes the question and stays on the screen;
            // the next back key press leaves the screen for the day.
            Transform answers = RunScene.Screens.transform.Find("Screen_Prompt/background_panel/navigation_panel");
            answers.Find("right_button").GetComponent<Button>().onClick.Invoke();
            Assert.False(RunScene.IsOpen("Screen_Prompt"));
            Assert.True(RunScene.IsOpen("Screen_Prestige"));
            screen.m_fleeButton.GetComponent<Button>().onClick.Invoke();
            PressBack();
            Assert.False(RunScene.IsOpen("Screen_Prompt"));
            Assert.True(RunScene.IsOpen("Screen_Prestige"));
            PressBack();
            Assert.False(RunScene.IsOpen("Screen_Prestige"));
            Assert.True(StagePlayScene.Current.Until(() => StagePlayScene.Current.State == "K_PRE_STAGE", 30));

            // Opens the prestige screen again from the day to test the yes path on the same
            // prompt.
            StagePlayScene.Current.Stage.GetStageView().m_fleeButton.onClick.Invoke();
            screen.m_fleeButton.GetComponent<Button>().onClick.Invoke();
            // The left button confirms, and the run ends with nothing earned.
            answers.Find("left_button").GetComponent<Button>().onClick.Invoke();
            WaitFor(() => s_base != null && SceneManager.GetActiveScene().name == "base_screen");

            Assert.Equal(3, RunScene.Read(p => p.Props["runs"].AsInt32()));
            // No tokens were earned, so the count stays at the starting 7 even though the run
            // count rises to 3.
            Assert.Equal(7, RunScene.Read(p => p.Props["prestige_tokens"].AsInt32()));
            EngineLoop.Run(60);
            Assert.False(GameAppStateManager.Instance.m_data.ShowingPrestigeTransition);
            // After 60 engine steps no token transition has started, and no token object was
            // activated.
            Assert.DoesNotContain(s_base.Tokens.Cast<Transform>(), t => t.gameObject.activeSelf);
        }
    }
}

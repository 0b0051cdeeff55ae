/*
 * Checks the pause screen, focus loss and the back key against scenes built in code. InGame
 * readies a returning player on the game_master scene with a playing stage and a front end. Each
 * test then sends focus changes, back presses or screen calls, and reads which screen is open and
 * whether play is paused.
 */
using MsgPack;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PauseTests : EngineTest
    {
        /// <summary>A returning player past the tutorials (the back key only shows a hint during them) in a day.</summary>
        static PauseScene.FrontEnd InGame()
        {
            // The empty scene load comes before the stage and front end are built, so the load
            // does not clear them.
            RunScene.Returning();
            PauseScene.LoadEmpty("game_master");
            PauseScene.PlayingStage();
            PauseScene.FrontEnd fe = PauseScene.BuildFrontEnd();
            // One frame so the new components start before the test presses anything.
            EngineLoop.Step();
            return fe;
        }

        [Fact]
        public void LosingFocusMidRunPausesUntilThePlayerResumes()
        {
            PauseScene.FrontEnd fe = InGame();
            EngineLoop.SendApplicationFocus(false);
            // Before a run starts, focus loss does not pause.
            Assert.False(GameplayStateManager.Instance.Paused);
            EngineLoop.SendApplicationFocus(true);

            bool started = false;
            // Starts the tutorial run through the server so the player is on a run.
            ConnectionManager.Instance.Request("startTutorial", new MessagePackObjectDictionary { { "crate", "starter_crate_male" } }, r => started = true);
            Assert.True(Session.RunUntil(() => started && LocalPlayer.Instance.isOnRun, 5), Session.LastLog);
            EngineLoop.SendApplicationFocus(false);
            Assert.True(fe.Pause.gameObject.activeSelf);
            // Pause stops game time.
            Assert.Equal(0f, Time.timeScale);
            EngineLoop.SendApplicationFocus(true);
            // Regaining focus leaves the game paused until resume.
            EngineLoop.Step();
            Assert.True(GameplayStateManager.Instance.Paused);

            fe.Pause.OnResumeClicked(null);
            Assert.False(fe.Pause.gameObject.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            // The back key during play opens the pause again.
            PressBack();
            Assert.True(fe.Pause.gameObject.activeSelf);
        }

        [Fact]
        public void QuitAsksFirstAndTheBackKeyClosesTheQuestionNotThePause()
        {
            PauseScene.FrontEnd fe = InGame();
            fe.Screens.OpenPauseScreen();

            fe.Pause.OnQuitClicked(null);
            Assert.True(fe.Pause.m_confirmPrompt.activeSelf);

            // Back first closes the open question, leaving the pause up.
            PressBack();
            Assert.False(fe.Pause.m_confirmPrompt.activeSelf);
            Assert.True(fe.Pause.gameObject.activeSelf);
            Assert.True(GameplayStateManager.Instance.Paused);

            PressBack();
            Assert.False(fe.Pause.gameObject.activeSelf);
            Assert.False(GameplayStateManager.Instance.Paused);
        }

        [Theory]
        [InlineData("base_screen")]
        [InlineData("team_select")]
        public void InALobbySceneTheBackKeyOpensAndClosesTheExitPrompt(string scene)
        {
            // No stage is built here, so the back key answers with the exit prompt.
            RunScene.Returning();
            PauseScene.LoadEmpty(scene);
            PauseScene.FrontEnd fe = PauseScene.BuildFrontEnd();
            EngineLoop.Step();

            PressBack();
            Assert.True(fe.ExitPrompt.activeSelf);
            PressBack();
            Assert.False(fe.ExitPrompt.activeSelf);

            PressBack();
            Assert.True(fe.ExitPrompt.activeSelf);
            fe.ExitPrompt.GetComponent<ExitGamePrompt>().DismissScreen();
            Assert.False(fe.ExitPrompt.activeSelf);
            PressBack();
            Assert.True(fe.ExitPrompt.activeSelf);

            // Exit only asks the engine to quit, which the test reads back.
            fe.ExitPrompt.GetComponent<ExitGamePrompt>().ExitGame();
            Assert.True(EngineLoop.QuitRequested);
        }

        [Fact]
        public void BetweenDaysTheBackKeyOpensAndClosesTheExitPrompt()
        {
            PauseScene.FrontEnd fe = InGame();
            // A stage that is not playing stands for the time between days.
            StageManager.Instance.m_data.IsStagePlaying = false;

            PressBack();
            Assert.True(fe.ExitPrompt.activeSelf);
            Assert.False(GameplayStateManager.Instance.Paused);
            PressBack();
            Assert.False(fe.ExitPrompt.activeSelf);
        }
    }
}

using MsgPack;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PauseTests : EngineTest
    {
        const string k_onPlaying = "BackButtonClicked_OnPlaying";
        const string k_baseScreen = "BackButtonClicked_BaseScreen";
        const string k_betweenDays = "BackButtonClicked_BetweenDays";

        static PauseScene.FrontEnd InGame()
        {
            PauseScene.LoadEmpty("game_master");
            if (SoundManager.Instance == null)
            {
                PlayerPrefs.SetInt("sfx_level", 0);
                PlayerPrefs.SetInt("bgm_level", 0);
                PauseScene.Sound();
            }
            PauseScene.PlayingStage();
            PauseScene.FrontEnd fe = PauseScene.BuildFrontEnd();
            EngineLoop.Step();
            return fe;
        }

        [Fact]
        public void LosingFocusMidRunPausesUntilThePlayerResumes()
        {
            Session.LogIn();
            PauseScene.FrontEnd fe = InGame();
            EngineLoop.SendApplicationFocus(false);
            Assert.False(GameplayStateManager.Instance.Paused);
            EngineLoop.SendApplicationFocus(true);

            bool started = false;
            ConnectionManager.Instance.Request("startTutorial", new MessagePackObjectDictionary { { "crate", "starter_crate_male" } }, r => started = true);
            Assert.True(Session.RunUntil(() => started && LocalPlayer.Instance.isOnRun, 5), Session.LastLog);
            EngineLoop.SendApplicationFocus(false);
            Assert.True(fe.Pause.gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            EngineLoop.SendApplicationFocus(true);
            EngineLoop.Step();
            Assert.True(GameplayStateManager.Instance.Paused);

            fe.Pause.OnResumeClicked(null);
            Assert.False(fe.Pause.gameObject.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            fe.PressBack(k_onPlaying);
            Assert.True(fe.Pause.gameObject.activeSelf);
        }

        [Fact]
        public void QuitAsksFirstAndTheBackKeyClosesTheQuestionNotThePause()
        {
            PauseScene.FrontEnd fe = InGame();
            fe.Screens.OpenPauseScreen();

            fe.Pause.OnQuitClicked(null);
            Assert.True(fe.Pause.m_confirmPrompt.activeSelf);

            fe.PressBack(k_onPlaying);
            Assert.False(fe.Pause.m_confirmPrompt.activeSelf);
            Assert.True(fe.Pause.gameObject.activeSelf);
            Assert.True(GameplayStateManager.Instance.Paused);

            fe.PressBack(k_onPlaying);
            Assert.False(fe.Pause.gameObject.activeSelf);
            Assert.False(GameplayStateManager.Instance.Paused);
        }

        [Fact]
        public void OnTheBaseScreenTheBackKeyOpensAndClosesTheExitPrompt()
        {
            PauseScene.LoadEmpty("base_screen");
            PauseScene.FrontEnd fe = PauseScene.BuildFrontEnd();
            EngineLoop.Step();

            fe.PressBack(k_baseScreen);
            Assert.True(fe.ExitPrompt.activeSelf);
            fe.PressBack(k_baseScreen);
            Assert.False(fe.ExitPrompt.activeSelf);

            fe.PressBack(k_baseScreen);
            Assert.True(fe.ExitPrompt.activeSelf);
            fe.ExitPrompt.GetComponent<ExitGamePrompt>().DismissScreen();
            Assert.False(fe.ExitPrompt.activeSelf);
            fe.PressBack(k_baseScreen);
            Assert.True(fe.ExitPrompt.activeSelf);

            fe.ExitPrompt.GetComponent<ExitGamePrompt>().ExitGame();
            Assert.True(EngineLoop.QuitRequested);
        }

        [Fact]
        public void BetweenDaysTheBackKeyOpensAndClosesTheExitPrompt()
        {
            PauseScene.FrontEnd fe = InGame();
            StageManager.Instance.m_data.IsStagePlaying = false;

            fe.PressBack(k_betweenDays);
            Assert.True(fe.ExitPrompt.activeSelf);
            Assert.False(GameplayStateManager.Instance.Paused);
            fe.PressBack(k_betweenDays);
            Assert.False(fe.ExitPrompt.activeSelf);
        }
    }
}

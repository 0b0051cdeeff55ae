/*
 * Tests the in-run auto button, which moves AIManager's mode from Play to Auto to AutoPlus and
 * back to Play. Each move hands the leader between LeaderControl and AI control through a
 * SurvivorControl, and the chosen mode is saved in PlayerPrefs under AutoPlayButton.k_aiMode.
 * Unlock flags in the player's record decide which modes a press may reach and whether a saved
 * mode is restored when a run starts. The last two tests buy Auto Plus with gems through its
 * popup, once with enough gems and once without.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class AutoPlayTests : RunTest
    {
        static void Unlocked(PlaygroundServer.PlayerRecord p, bool plus)
        {
            // auto_unlocked is always set; plus decides auto_plus_unlocked.
            p.Props["auto_unlocked"] = true;
            p.Props["auto_plus_unlocked"] = plus;
        }

        static Button AutoButton(StagePlayScene run)
        {
            return run.Stage.GetStageView().m_autoPlayButtonInGame.GetComponent<Button>();
        }

        static string Label(StagePlayScene run)
        {
            return AutoButton(run).transform.Find("Label").GetComponent<Text>().text;
        }

        static bool LeaderUnderAI(StagePlayScene run)
        {
            // The AI has the leader when its LeaderControl is gone but a SurvivorControl is
            // present.
            return run.Group.Leader.GetComponent<LeaderControl>() == null && run.Group.Leader.GetComponent<SurvivorControl>() != null;
        }

        [Fact]
        public void AutoButtonCyclesTheModesAndTheLeaderFollows()
        {
            RunScene.Returning(p => Unlocked(p, true));
            Popups();
            StagePlayScene run = RunScene.StartRun("ann", "bob");
            AIContinueRun autoContinue = run.AI.GetComponent<AIContinueRun>();
            Assert.Equal(AIMode.Play, AIManager.Instance.CurrentMode);
            // The label names the mode the next press goes to: AUTO in Play, + in Auto, PLAY in
            // AutoPlus.
            Assert.Equal("AUTO", Label(run));

            AutoButton(run).onClick.Invoke();
            // The leader's control is swapped over frames, so up to 30 are allowed.
            Assert.True(EngineLoop.RunUntil(() => LeaderUnderAI(run), 30));
            Assert.Equal(AIMode.Auto, AIManager.Instance.CurrentMode);
            Assert.Equal((int)AIMode.Auto, PlayerPrefs.GetInt(AutoPlayButton.k_aiMode));
            Assert.Equal("+", Label(run));
            Assert.True(RunScene.IsOpen("Screen_AutoPlayTooltip"));
            // IsAutoProgressActive is off in Auto, on in AutoPlus and off again after the return
            // to Play.
            Assert.False(autoContinue.IsAutoProgressActive);

            AutoButton(run).onClick.Invoke();
            Assert.Equal(AIMode.AutoPlus, AIManager.Instance.CurrentMode);
            Assert.Equal("PLAY", Label(run));
            Assert.True(autoContinue.IsAutoProgressActive);
            Assert.True(RunScene.IsOpen("Screen_AutoPlayPlusTooltip"));

            AutoButton(run).onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => run.Group.Leader.GetComponent<LeaderControl>() != null, 30));
            // Back in Play, only one SurvivorControl is left under the leader.
            Assert.Single(run.Group.Leader.GetComponentsInChildren<SurvivorControl>());
            Assert.Equal(AIMode.Play, AIManager.Instance.CurrentMode);
            Assert.False(autoContinue.IsAutoProgressActive);
        }

        [Fact]
        public void ModesNotUnlockedAreSkippedAndASavedModeNeedsItsUnlock()
        {
            RunScene.Returning(p =>
            {
                Unlocked(p, true);
                p.Props["t_active"] = true;
            });
            Popups();
            PlayerPrefs.SetInt(AutoPlayButton.k_aiMode, (int)AIMode.AutoPlus);
            StagePlayScene run = RunScene.StartRun("ann");
            // The saved AutoPlus is not restored here: the run starts in Play, and the presses
            // that follow go from Auto straight back to Play without reaching AutoPlus.
            Assert.Equal(AIMode.Play, AIManager.Instance.CurrentMode);

            AutoButton(run).onClick.Invoke();
            Assert.Equal(AIMode.Auto, AIManager.Instance.CurrentMode);
            AutoButton(run).onClick.Invoke();
            Assert.Equal(AIMode.Play, AIManager.Instance.CurrentMode);

            Change(p => p.Props["auto_unlocked"] = false);
            // With auto_unlocked cleared mid-run, a press from Play reaches no other mode and
            // stays in Play, and the label still reads PLAY.
            AutoButton(run).onClick.Invoke();
            Assert.Equal(AIMode.Play, AIManager.Instance.CurrentMode);
            Assert.Equal("PLAY", Label(run));
        }

        [Fact]
        public void SavedAutoPlusUpgradesTheTeamAndStartsTheNextDayByItself()
        {
            RunScene.Returning(p => Unlocked(p, true));
            PlayerPrefs.SetInt(AutoPlayButton.k_aiMode, (int)AIMode.AutoPlus);
            // The front end's crate screen, there before the run.
            LootManager loot = FrontEndScene.Loot(OpenFrontEndScreen.Instance);
            // The run starts with 100 coins; the AI spends some of them raising every member's gun
            // level, and each purchase shows its panel's purchase effect.
            StagePlayScene run = RunScene.StartRun(100, "ann", "bob");
            Change(p => p.Props["next_crate"] = 0);
            // With both modes unlocked and AutoPlus saved, this run starts in AutoPlus.
            Assert.Equal(AIMode.AutoPlus, AIManager.Instance.CurrentMode);

            WaitFor(() => LocalPlayer.Instance.team.Values.All(m => m.gunLevel.currentLvl > 0));
            Assert.True(LocalPlayer.Instance.coins < 100);
            Assert.True(RunScene.UpgradePanel("ann").m_purchaseSFX.activeSelf);
            Assert.True(RunScene.UpgradePanel("bob").m_purchaseSFX.activeSelf);
            Assert.True(LeaderUnderAI(run));

            // 5.5 seconds of frames pass before the wait for the pre-stage to end.
            EngineLoop.Run((int)(5.5f / EngineLoop.FrameTime));
            WaitFor(() => !run.Stage.m_data.IsPreStage);

            // The day won brings a crate: once tapped its cards turn by themselves, and 2 s after the
            // last one is revealed the crate closes, so the crate flag is down again.
            Assert.True(run.Until(() => GameAppStateManager.Instance.IsShowingCrate, 3000));
            FrontEndScene.Tap(loot.transform.Find("Crate/crate_controller/crate").gameObject);
            Assert.True(run.Until(() => GameAppStateManager.Instance.m_crate.CrateList.Count == 0, 1200));
            // 2.5 s of frames covers the 2 s before the crate closes.
            EngineLoop.Run((int)(2.5f / EngineLoop.FrameTime));
            Assert.False(GameAppStateManager.Instance.IsShowingCrate);
        }

        [Fact]
        public void BuyingAutoPlusSpendsGemsAndUnlocksIt()
        {
            RunScene.Returning(p =>
            {
                Unlocked(p, false);
                p.Meta = 150;
            });
            AutoPlayPlusPopupScreen popup = RunScene.AutoPlusPopups();
            StagePlayScene run = RunScene.StartRun("ann");
            GameObject plus = run.Stage.GetStageView().m_autoPlayPlusButtonInGame;

            plus.GetComponent<Button>().onClick.Invoke();
            Assert.True(RunScene.IsOpen("Screen_AutoPlayPlus"));
            // Opening the popup pauses the game; the purchase lifts the pause.
            Assert.True(GameplayStateManager.Instance.Paused);
            Button buy = popup.transform.Find("Main Panel/navigation_panel/BuyButton").GetComponent<Button>();
            Assert.True(buy.interactable);

            popup.OnBuyClick();
            WaitFor(() => RunScene.IsOpen("Screen_AutoPlayPlusUnlocked"));

            Assert.False(GameplayStateManager.Instance.Paused);
            Assert.True(LocalPlayer.Instance.autoPlusUnlocked);
            // The purchase costs 100 gems here, from 150 down to 50, and the plus button is hidden
            // once Auto Plus is unlocked.
            Assert.Equal(50, LocalPlayer.Instance.premiumCurrency);
            Assert.False(plus.activeSelf);
        }

        [Fact]
        public void AutoPlusIsRefusedWithoutEnoughGems()
        {
            RunScene.Returning(p => Unlocked(p, false));
            AutoPlayPlusPopupScreen popup = RunScene.AutoPlusPopups();
            StagePlayScene run = RunScene.StartRun("ann");

            run.Stage.GetStageView().m_autoPlayPlusButtonInGame.GetComponent<Button>().onClick.Invoke();
            // The buy button is locked, and OnBuyClick is called directly past it; the purchase is
            // still refused.
            Assert.False(popup.transform.Find("Main Panel/navigation_panel/BuyButton").GetComponent<Button>().interactable);

            popup.OnBuyClick();
            // A condition that never holds, with a budget of 1, lets the session run for that
            // whole budget before the state is checked.
            Session.RunUntil(() => false, 1);

            Assert.False(LocalPlayer.Instance.autoPlusUnlocked);
            // The gems stay at 20 and Auto Plus stays locked, with its button still shown.
            Assert.Equal(20, LocalPlayer.Instance.premiumCurrency);
            Assert.False(RunScene.IsOpen("Screen_AutoPlayPlusUnlocked"));
            Assert.True(run.Stage.GetStageView().m_autoPlayPlusButtonInGame.activeSelf);
        }

        static void Popups()
        {
            // Both tooltip screens are registered so the mode changes can open them.
            RunScene.Popup("Screen_AutoPlayTooltip");
            RunScene.Popup("Screen_AutoPlayPlusTooltip");
        }
    }
}

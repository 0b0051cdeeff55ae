/*
 * Checks the tutorial lessons on the upgrade and base screens. Each test logs in, sets the
 * player's server props with Change, and builds a front end with tutorials turned on through
 * MenuScene. The TutorialManager entry points are called directly, and time is advanced with
 * MenuScene.Seconds or single EngineLoop steps. Lessons are checked by their modal text against
 * localized keys, by the objects they show or hide, and by the input flag, which is off after a
 * trigger until the lesson appears. Flags the tutorial saves are read back from the server record.
 */
using MsgPack;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests : EngineTest
    {
        static bool InputEnabled
        {
            // This is false between a tutorial trigger and its lesson appearing, and true again
            // afterwards.
            get { return GameAppStateManager.Instance.m_input.m_inputEnabled; }
        }

        /// <summary>A first run on the day given (the stage is the day less one).</summary>
        static void FirstRunOnDay(int day)
        {
            // The stage is the day less one, so day 4 gives stage 3; on_run makes it a run in
            // progress.
            Change(p =>
            {
                p.Props["on_run"] = true;
                p.Props["stage"] = day - 1;
            });
        }

        [Fact]
        public void DayFourUpgradeScreenLeadsToTheCrateStore()
        {
            Session.LogIn();
            FirstRunOnDay(4);
            MenuScene.FrontEnd(tutorials: true);
            StageView view = MenuScene.Stage();

            // On day 4 the upgrade screen starts the crate lesson at once: the crates button shows
            // and input is blocked.
            TutorialManager.Instance.OnShowUpgrades();
            Assert.True(TutorialManager.Instance.CrateStarted);
            Assert.True(view.m_cratesButton.activeSelf);
            Assert.False(InputEnabled);
            WaitFor(() => LocalPlayer.Instance.tutorialCrateDone);
            // The finished crate lesson is saved on the server under tutorial.crate.
            Assert.True(Player.Props["tutorial"].AsDictionary()["crate"].AsBoolean());

            TutorialScreen modal = MenuScene.TutorialModal;
            // 1.9 seconds is long enough for the delayed store intro to appear with the full
            // overlay.
            MenuScene.Seconds(1.9f);
            Assert.True(modal.gameObject.activeSelf);
            Assert.Equal(MenuScene.Text("$tut_store_intro"), MenuScene.Message(modal));
            Assert.True(view.m_fullOverlay.activeSelf);
            Assert.True(InputEnabled);

            // Opening the store hides the intro and the overlay; after 0.6 seconds the buy message
            // appears.
            GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.Store, true);
            Assert.False(modal.gameObject.activeSelf);
            Assert.False(view.m_fullOverlay.activeSelf);
            MenuScene.Seconds(0.6f);
            Assert.True(modal.gameObject.activeSelf);
            Assert.Equal(MenuScene.Text("$tut_store_buy_message"), MenuScene.Message(modal));
        }

        [Fact]
        public void UpgradeScreenGivesTheLessonOfTheDay()
        {
            Session.LogIn();
            // bob is unlocked first so that a one-survivor team of bob can start a run.
            Change(p => p.Props["s_bob"].AsDictionary()["unlocked"] = true);
            Request("startRun", new MessagePackObjectDictionary { { "team", new MessagePackObject(new[] { new MessagePackObject("bob") }) } });
            FirstRunOnDay(2);
            Change(p => p.Props["coins"] = 1000000);
            MenuScene.FrontEnd(tutorials: true);
            StageView view = MenuScene.Stage();
            Transform lesson = view.m_upgradeHUD.transform.Find("Screen_TutorialUpgrade");
            // The arrow on the first upgrade frame marks the day-2 lesson.
            GameObject leaderArrow = GameObject.Find("UI").transform.Find("InfoPanel/SurvivorUpgradePanel/Layout/Panel/UpgradeFrame1/Arrow").gameObject;

            TutorialManager.Instance.OnShowUpgrades();
            Assert.True(TutorialManager.Instance.ShouldHideContinueButton);
            Assert.False(InputEnabled);
            MenuScene.Seconds(1.1f);
            Assert.True(lesson.gameObject.activeSelf);
            Assert.Equal(MenuScene.Text("$upgrade_day2_message"), MenuScene.Message(lesson));
            Assert.True(leaderArrow.activeSelf);
            Assert.True(InputEnabled);

            // The same run moved to day 5 gets a different lesson in the shared tutorial modal.
            FirstRunOnDay(5);
            TutorialManager.Instance.OnShowUpgrades();
            Assert.False(InputEnabled);
            MenuScene.Seconds(1.1f);
            Assert.Equal(MenuScene.Text("$upgrade_day5_message"), MenuScene.Message(MenuScene.TutorialModal));
            Assert.True(InputEnabled);

            // Day 6 adds the prestige lesson instead of the crate lesson, and input stays blocked.
            FirstRunOnDay(6);
            TutorialManager.Instance.OnShowUpgrades();
            Assert.NotNull(TutorialManager.Instance.GetComponentInChildren<TutorialPrestige>());
            Assert.False(TutorialManager.Instance.CrateStarted);
            Assert.False(InputEnabled);
        }

        [Fact]
        public void BaseScreenRunsTheBookLessonBeforeTheVanLesson()
        {
            Session.LogIn();
            Change(p =>
            {
                p.Props["runs"] = 1;
                p.Props["highest_stage"] = 9;
            });
            MenuScene.FrontEnd(tutorials: true);
            MenuScene.Load("base_screen");
            // The base screen's panels and buttons are built at the paths the tutorial looks them
            // up by.
            Transform ui = new GameObject("UI").transform;
            Button start = MenuScene.ButtonAt(ui, "RunPanelFrame/RunPanel/ContinueButton");
            MenuScene.Node(ui, "RunPanelFrame/RunPanel/ContinueButton_glow");
            GameObject survivors = MenuScene.Node(ui, "ContextualContentPanel/SurvivorUpgrades").gameObject;
            GameObject van = MenuScene.Node(ui, "ContextualContentPanel/VanUpgrades").gameObject;
            VanUpgradeScreen vanScreen = MenuScene.Screen<VanUpgradeScreen>("Screen_VanUpgrades");
            GameObject back = MenuScene.Node(vanScreen.transform, "TopPanel/back_button").gameObject;
            MenuScene.At<ScrollRect>(vanScreen.transform, "ScrollView");
            OpenFrontEndScreen.Instance.m_vanUpgrade = vanScreen;

            // While the survivor book lesson runs, there is no van lesson yet: only the survivor
            // panel shows and Start is not interactable.
            TutorialManager.Instance.SetupFrontEnd();
            Assert.NotNull(TutorialManager.Instance.GetComponentInChildren<TutorialSurvivorBook>());
            Assert.Null(TutorialManager.Instance.VanTutorial);
            Assert.True(survivors.activeSelf);
            Assert.False(van.activeSelf);
            Assert.False(start.interactable);
            // The book intro text appears one frame after setup.
            EngineLoop.Step();
            Assert.Equal(MenuScene.Text("$book_intro_message"), MenuScene.Message(MenuScene.TutorialModal));

            // With bob at these levels, the next setup moves past the book lesson to the van
            // lesson.
            Change(p => p.Props["s_bob"] = new MessagePackObject(new MessagePackObjectDictionary
            {
                { "unlocked", true }, { "rank_cl", 0 }, { "level_cl", 1 }, { "level_uc", 1 },
                { "Passive", new MessagePackObject(new MessagePackObjectDictionary { { "cl", 0 }, { "uc", 1 } }) },
                { "Active", new MessagePackObject(new MessagePackObjectDictionary { { "cl", 0 }, { "uc", 1 } }) },
            }));
            TutorialManager.Instance.SetupFrontEnd();
            Assert.NotNull(TutorialManager.Instance.VanTutorial);
            Assert.False(survivors.activeSelf);
            Assert.True(van.activeSelf);
            // The van lesson's flag is saved on the server.
            WaitFor(() => Player.Props["tutorial"].AsDictionary()["van"].AsBoolean());

            // Opening the van screen puts the lesson into its Info step and hides the back button.
            GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.Van, true);
            Assert.Equal(TutorialVan.State.Info, TutorialManager.Instance.VanTutorial.VanState);
            Assert.False(back.activeSelf);
            // A starting stage on the server brings back both panels and the Start button on the
            // next frame.
            Change(p => p.Props["starting_stage"] = 1);
            EngineLoop.Step();
            Assert.True(survivors.activeSelf && van.activeSelf && start.interactable);
            // After 0.6 seconds the van lesson moves from Info to Use.
            MenuScene.Seconds(0.6f);
            Assert.Equal(TutorialVan.State.Use, TutorialManager.Instance.VanTutorial.VanState);
        }
    }
}

/*
 * Tests when the rate prompt appears, how its answers change the player's rate_new counters and a
 * PlayerPrefs flag, and the separate native rate dialog's session wait. Prompt wires the prompt
 * screen's heading, message and two buttons to child objects. LogIn combines this with a logged-in
 * player whose counters are set directly. Each test then adds a RatePromptController or
 * RateDialogController on a new object. It advances time with MenuScene.Seconds and reads the
 * result from RateNew, the prompt's active state or PlayerPrefs.
 */
using MsgPack;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class RatePromptTests : StagePlayTest
    {
        /// <summary>
        /// The screen's text and button fields are assigned by hand to child objects found or made
        /// under it, so the controller has something to fill and click.
        /// </summary>
        static RatePrompt Prompt()
        {
            RatePrompt prompt = MenuScene.Screen<RatePrompt>("Screen_RatePrompt");
            prompt.heading = MenuScene.At<Text>(prompt.transform, "heading");
            prompt.message = MenuScene.At<Text>(prompt.transform, "message");
            prompt.buttonYes = MenuScene.ButtonAt(prompt.transform, "yes");
            prompt.buttonNo = MenuScene.ButtonAt(prompt.transform, "no");
            return prompt;
        }

        /// <summary>A player who finished the tutorial and the van escort, with the rate counters given.</summary>
        static RatePrompt LogIn(long timesShown, long timesBeaten)
        {
            Session.LogIn();
            // starting_stage 1 stands for a player past the van escort; NoPromptBeforeTheVanEscort
            // sets it back to 0 to block the prompt.
            Change(p =>
            {
                p.Props["auto_unlocked"] = true;
                p.Props["starting_stage"] = 1;
                MenuScene.Prop(p, "rate_new")["timesShown"] = timesShown;
                MenuScene.Prop(p, "rate_new")["timesScoreBeaten"] = timesBeaten;
            });
            MenuScene.FrontEnd();
            return Prompt();
        }

        /// <summary>
        /// Read from the current player record on each access, so WaitFor loops see counter changes
        /// as the server makes them.
        /// </summary>
        static MessagePackObjectDictionary RateNew
        {
            get { return MenuScene.Prop(Player, "rate_new"); }
        }

        [Fact]
        public void BeatingTheBestDayTwiceAsksForAReview()
        {
            // A player whose best is the third day, taken by the van to the second: only the days
            // won past the best count.
            Session.LogIn();
            StagePlayScene s = StagePlayScene.StartRun(p =>
            {
                p.Props["auto_unlocked"] = true;
                p.Props["highest_stage"] = 2;
            }, "bob");
            StagePlayScene.FromDay(1, "bob");
            LootManager loot = FrontEndScene.Loot(OpenFrontEndScreen.Instance);
            for (int day = 1; day <= 3; day++)
            {
                s.Continue();
                Assert.True(s.ClearWave(day == 3 ? "K_AWARDING_CRATES" : "K_PRE_STAGE", 1500));
                // With a best of day 2, day 1 reaches it without passing it and adds nothing; day
                // 2 gives 1 and day 3 gives 2.
                Assert.Equal(day - 1, RateNew["timesScoreBeaten"].AsInt32());
            }
            Assert.True(s.Until(() => GameAppStateManager.Instance.IsShowingCrate, 300));
            FrontEndScene.OpenCrate(loot);
            StagePlayScene.DeliverPuppets();
            Assert.True(s.Until(() => s.State == "K_PRE_STAGE", 300));
            RatePrompt prompt = Prompt();
            // The controller is added only after the crate is opened and the stage is back in
            // pre-stage, so its check sees the final counter of 2.
            new GameObject("rate").AddComponent<RatePromptController>();

            MenuScene.Seconds(3.5f);
            Assert.False(prompt.gameObject.activeSelf);
            // Hidden at 3.5 seconds and shown by 4.5 seconds, so the prompt appears between those
            // times after the controller starts.
            MenuScene.Seconds(1f);
            Assert.True(prompt.gameObject.activeSelf);
            Assert.Equal(MenuScene.Text("$rate_prompt_title"), prompt.heading.text);

            prompt.buttonYes.onClick.Invoke();
            Assert.Equal(MenuScene.Text("$rate_prompt_desc_android"), prompt.message.text);
            // The first yes answers the heading question and switches the message to the store
            // text; the showing is counted only now.
            WaitFor(() => RateNew["timesShown"].AsInt32() == 1);

            prompt.buttonYes.onClick.Invoke();
            WaitFor(() => RateNew["didReview"].AsBoolean());
            Assert.False(prompt.gameObject.activeSelf);
            // The second yes records the review on the server and sets the presented flag in
            // PlayerPrefs to 1.
            Assert.Equal(1, PlayerPrefs.GetInt(RatePromptController.presentedPrefNew));
        }

        [Fact]
        public void EachShowingRaisesTheBarByOneBeat()
        {
            // With one showing already counted, two beats are not enough and the prompt stays
            // hidden.
            RatePrompt prompt = LogIn(1, 2);
            GameObject controller = new GameObject("rate");
            controller.AddComponent<RatePromptController>();
            MenuScene.Seconds(5f);
            Assert.False(prompt.gameObject.activeSelf);

            // The first controller is removed before the counter is raised, so only the new
            // controller's check decides the outcome.
            Object.Destroy(controller);
            // Raising the beats to 3 with one showing is enough to show the prompt.
            Change(p => MenuScene.Prop(p, "rate_new")["timesScoreBeaten"] = 3);
            new GameObject("rate").AddComponent<RatePromptController>();
            MenuScene.Seconds(5f);
            Assert.True(prompt.gameObject.activeSelf);
        }

        [Fact]
        public void NoPromptBeforeTheVanEscort()
        {
            RatePrompt prompt = LogIn(0, 5);
            // Even with no showings and 5 beats, a starting stage of 0 keeps the prompt hidden.
            Change(p => p.Props["starting_stage"] = 0);
            new GameObject("rate").AddComponent<RatePromptController>();
            MenuScene.Seconds(5f);
            Assert.False(prompt.gameObject.activeSelf);
        }

        [Fact]
        public void DecliningFeedbackStopsThePromptOnlyAtTheShowLimit()
        {
            RatePrompt prompt = LogIn(0, 2);

            OpenFrontEndScreen.Instance.OpenRatePrompt();
            prompt.buttonNo.onClick.Invoke();
            // Declining the rating turns the prompt into a feedback request instead of closing it.
            Assert.Equal(MenuScene.Text("$feedback_prompt_desc"), prompt.message.text);
            prompt.buttonNo.onClick.Invoke();
            Assert.False(prompt.gameObject.activeSelf);
            // After the first double decline the presented flag is still 0, so the prompt can come
            // back.
            Assert.Equal(0, PlayerPrefs.GetInt(RatePromptController.presentedPrefNew));

            WaitFor(() => RateNew["timesShown"].AsInt32() == 1);
            // The timeTillTomorrow request is sent between the two showings, before the prompt is
            // opened again.
            Request("timeTillTomorrow");
            OpenFrontEndScreen.Instance.OpenRatePrompt();
            prompt.buttonNo.onClick.Invoke();
            prompt.buttonNo.onClick.Invoke();
            // At the second showing the same two declines set the flag to 1, which stops the
            // prompt.
            Assert.Equal(1, PlayerPrefs.GetInt(RatePromptController.presentedPrefNew));
        }

        [Fact]
        public void RemindLaterPushesTheNativeDialogBackThreeSessions()
        {
            Session.LogIn();
            MenuScene.FrontEnd();
            PlayerPrefs.SetInt("num_sessions", 5);
            new GameObject("dialog").AddComponent<RateDialogController>();
            MenuScene.Seconds(3f);
            // Without auto_unlocked, the dialog does not set any wait, so sessions_to_wait stays
            // 0.
            Assert.Equal(0, PlayerPrefs.GetInt("sessions_to_wait"));

            Change(p => p.Props["auto_unlocked"] = true);
            new GameObject("dialog").AddComponent<RateDialogController>();
            MenuScene.Seconds(3f);
            // With auto_unlocked at session 5, the wait becomes 3.
            Assert.Equal(3, PlayerPrefs.GetInt("sessions_to_wait"));

            new GameObject("dialog").AddComponent<RateDialogController>();
            MenuScene.Seconds(3f);
            // A second dialog at the same session count leaves the wait at 3.
            Assert.Equal(3, PlayerPrefs.GetInt("sessions_to_wait"));

            PlayerPrefs.SetInt("num_sessions", 8);
            new GameObject("dialog").AddComponent<RateDialogController>();
            MenuScene.Seconds(3f);
            // At session 8, which is the earlier 5 plus the wait of 3, the wait rises by 3 more,
            // to 6.
            Assert.Equal(6, PlayerPrefs.GetInt("sessions_to_wait"));
        }
    }
}

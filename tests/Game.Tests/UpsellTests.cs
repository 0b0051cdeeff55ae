/*
 * Drives three rewarded-ad upsell prompts (treasure zombie, crate and prestige) through the engine
 * test harness. Each test logs in, may seed player properties with Change, opens the front end and
 * then calls the prompt's open method on OpenFrontEndScreen. WatchAd shows a prepare-ad popup, and
 * since no ad ever arrives, advancing simulated time past the wait drives the no-ad path. The
 * tests then check the session flags in Data, the screen that follows, and the reward granted
 * after that screen is confirmed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class UpsellTests : EngineTest
    {
        /// <summary>
        /// The prepare-ad popup, found by child name under the modal; its activeSelf tells whether
        /// the ad wait is still running.
        /// </summary>
        static GameObject PrepareAdPopup
        {
            get { return Object.FindObjectOfType<FrontEndModal>().transform.Find("Screen_Popup2").gameObject; }
        }

        /// <summary>
        /// The screen the crate and prestige prompts show when the ad wait runs out.
        /// </summary>
        static Transform AdTimeout
        {
            get { return OpenFrontEndScreen.Instance.transform.Find("Screen_Ad_Timeout"); }
        }

        /// <summary>
        /// Reads a popup's heading by a fixed child path; if the path is missing, Find returns null
        /// and the call throws.
        /// </summary>
        static string Heading(Transform popup)
        {
            return popup.Find("background_panel/info_panel/text_heading").GetComponent<Text>().text;
        }

        static GameSessionData Data
        {
            get { return GameAppStateManager.Instance.m_data; }
        }

        [Fact]
        public void TreasureZombieRewardIsGrantedWhenNoAdComes()
        {
            Session.LogIn();
            Change(p =>
            {
                // A 40 reward with tz_premium true pays out in gems, so the diamond image must
                // show and the coin image stay hidden.
                p.Props["tz_reward"] = 40;
                p.Props["tz_premium"] = true;
            });
            MenuScene.FrontEnd();
            UpsellTreasureZombiePromptScreen upsell = MenuScene.At<UpsellTreasureZombiePromptScreen>(OpenFrontEndScreen.Instance.transform, "Screen_UpsellTreasureZombiePrompt");
            TreasureZombieAdReturnPrompt reward = MenuScene.At<TreasureZombieAdReturnPrompt>(OpenFrontEndScreen.Instance.transform, "Screen_UpsellTreasureZombieResume");

            // Opening the prompt pauses gameplay, which is asserted right away and undone only by
            // DismissPrompt at the end.
            OpenFrontEndScreen.Instance.OpenTreasureZombieUpsellPrompt(40);
            Assert.True(GameplayStateManager.Instance.Paused);
            Assert.True(upsell.m_diamondsImage.activeSelf);
            Assert.False(upsell.m_coinsImage.activeSelf);

            upsell.WatchAd();
            Assert.True(PrepareAdPopup.activeSelf);
            // Cancelling while the ad is being prepared does not close the upsell; it stays active
            // until the wait ends.
            upsell.CancelUpsell();
            Assert.True(upsell.gameObject.activeSelf);
            // The wait ends between 9.5 s and 10.5 s: the popup is still up after 9.5 s and gone
            // after one more second.
            MenuScene.Seconds(9.5f);
            Assert.True(PrepareAdPopup.activeSelf);
            MenuScene.Seconds(1f);
            Assert.False(PrepareAdPopup.activeSelf);
            Assert.False(upsell.gameObject.activeSelf);
            Assert.True(Data.UserWatchedTreasureZombieData);
            Assert.True(reward.gameObject.activeSelf);
            // The reward prompt shows at once but its OK button stays hidden until WaitFor sees it
            // appear.
            Assert.False(reward.m_okBtn.activeSelf);

            WaitFor(() => reward.m_okBtn.activeSelf);
            Assert.Equal("YOU'VE EARNED <color=#00FDFB>40 GEMS</color> FROM WATCHING THAT VIDEO!", reward.m_currencyBonusText.text);
            // The expected balance is the 20 gems held before plus the 40-gem reward.
            Assert.Equal(20 + 40, LocalPlayer.Instance.premiumCurrency);
            reward.DismissPrompt();
            Assert.False(GameplayStateManager.Instance.Paused);
        }

        [Fact]
        public void CrateUpsellTimeoutRedeemsTheBetterCrate()
        {
            Session.LogIn();
            MenuScene.FrontEnd();
            // A crate store screen is built inactive and assigned before the prompt opens, and the
            // watch button is wired by hand.
            OpenFrontEndScreen.Instance.m_crateStore = MenuScene.Off("Screen_CrateStore", OpenFrontEndScreen.Instance.transform).AddComponent<StoreScreen>();
            UpsellPromptScreen upsell = MenuScene.Screen<UpsellPromptScreen>("Screen_UpsellCratePrompt");
            upsell.watchAdButton = MenuScene.ButtonAt(upsell.transform, "watch");

            OpenFrontEndScreen.Instance.OpenCrateUpsellPrompt("free_crate");
            upsell.WatchAd();
            Assert.True(PrepareAdPopup.activeSelf);
            // After 11 s the upsell closes and the timeout screen shows the failed-ad heading, yet
            // UserWatchedCrateAd is still set.
            MenuScene.Seconds(11f);
            Assert.False(upsell.gameObject.activeSelf);
            Assert.True(AdTimeout.gameObject.activeSelf);
            Assert.Equal(MenuScene.Text("$popup_ad_failed_heading"), Heading(AdTimeout));
            Assert.True(Data.UserWatchedCrateAd);

            // Pressing the timeout screen's button redeems the crate; the items granted are
            // counted as the sum of every inv_manual_ property, expected to be 3.
            AdTimeout.Find("background_panel/navigation_panel/Button").GetComponent<Button>().onClick.Invoke();
            WaitFor(() => Player.Props.ContainsKey("free_crate_tc"));
            Assert.Equal(3, Player.Props.Where(kv => kv.Key.AsString().StartsWith("inv_manual_")).Sum(kv => kv.Value.AsInt32()));
        }

        [Fact]
        public void PrestigeUpsellTimeoutStillDoublesTheMedals()
        {
            Session.LogIn();
            Change(p =>
            {
                // The level and boss rewards add to 14 free medals, shown with a doubled total of
                // 28.
                p.Props["prestige_level_reward"] = 10;
                p.Props["prestige_boss_reward"] = 4;
            });
            MenuScene.FrontEnd();
            new GameObject("TournamentsManager").AddComponent<TournamentsManager>();
            // The prestige flee screen is assembled by hand: the component is disabled, its two
            // buttons and child nodes are created at fixed paths, then the object is activated.
            GameObject prestige = MenuScene.Off("Screen_Prestige_Flee", OpenFrontEndScreen.Instance.transform);
            PrestigeScreen flee = prestige.AddComponent<PrestigeScreen>();
            flee.enabled = false;
            flee.m_cancelButton = MenuScene.ButtonAt(prestige.transform, "back").gameObject;
            flee.m_fleeButton = MenuScene.ButtonAt(prestige.transform, "flee").gameObject;
            MenuScene.At<Text>(prestige.transform, "PrestigeScreen/DayValue");
            MenuScene.Node(prestige.transform, "PrestigeScreen/bg_panel");
            MenuScene.At<RectTransform>(prestige.transform, "BottomPanel");
            prestige.SetActive(true);
            UpsellPrestigePromptScreen upsell = MenuScene.Screen<UpsellPrestigePromptScreen>("Screen_UpsellPrestigePrompt");
            upsell.m_prestigeText = MenuScene.At<Text>(upsell.transform, "medals");
            upsell.watchAdButton = MenuScene.ButtonAt(upsell.transform, "watch");

            OpenFrontEndScreen.Instance.OpenPrestigeUpsellPrompt();
            Assert.Equal("14 FREE MEDALS\n(28 TOTAL)", upsell.m_prestigeText.text);
            // Gameplay is paused before the ad, so ShowingPrestigeTransition stays false until the
            // timeout button is pressed, gameplay resumes and 1.2 s pass.
            GameplayStateManager.Instance.RequestPause();
            upsell.WatchAd();
            MenuScene.Seconds(11f);
            Assert.False(upsell.gameObject.activeSelf);
            Assert.True(AdTimeout.gameObject.activeSelf);
            Assert.True(Data.UserWatchedPrestigeAd);
            Assert.False(Data.ShowingPrestigeTransition);

            AdTimeout.Find("background_panel/navigation_panel/Button").GetComponent<Button>().onClick.Invoke();
            GameplayStateManager.Instance.RequestResume();
            MenuScene.Seconds(1.2f);
            Assert.True(Data.ShowingPrestigeTransition);
            Assert.True(Data.UserWatchedPrestigeAd);
        }
    }
}

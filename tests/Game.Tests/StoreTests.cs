/*
 * Drives the store's crate and gem tabs through the front end and checks both the client's counts
 * and the server record after each purchase. Most tests call OpenStore first, which logs in with a
 * gem balance, fills the three fields and opens the crate screen; Buy then presses a crate's buy
 * button by its shown name. A successful purchase is followed by waiting for IsShowingCrate and
 * then OpenCrate, which brings the store back and empties the crate list. The free-crate timer
 * test skips the store and writes free_crate_* props into the player record, reading the status
 * after each Change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.FrontEndScene;

namespace Game.Tests
{
    public class StoreTests : FrontEndTest
    {
        /// <summary>
        /// Set only by OpenStore, so the free-crate timer test, which logs in directly, leaves
        /// these null.
        /// </summary>
        private OpenFrontEndScreen m_screens;
        private StoreScreen m_store;
        private LootManager m_loot;

        /// <summary>
        /// gems becomes the player's starting premium currency; in the first test, 100 less a
        /// 50-gem crate leaves 50.
        /// </summary>
        private void OpenStore(int gems)
        {
            LogIn(gems);
            m_screens = FrontEnd();
            m_store = Store(m_screens);
            m_loot = Loot(m_screens);
            EngineLoop.Step();
            m_screens.OpenCrateScreen();
        }

        /// <summary>
        /// Looks only in the crate scroll content, so gem packs are found with Item on
        /// m_premiumScrollViewContent instead.
        /// </summary>
        private void Buy(string name)
        {
            StoreItem item = Item(m_store.m_crateScrollViewContent, name);
            Press(item.m_buyButton.GetComponent<Button>());
        }

        [Fact]
        public void BuyingACrateWithGemsSpendsThemAndOpensItsCards()
        {
            OpenStore(gems: 100);
            Assert.Equal("50", Item(m_store.m_crateScrollViewContent, "SILVER CRATE").m_displayPrice.text);

            Buy("SILVER CRATE");
            WaitFor(() => GameAppStateManager.Instance.IsShowingCrate);
            // The store is hidden while the crate shows and comes back after OpenCrate.
            Assert.False(m_store.gameObject.activeSelf);
            Crate crate = GameAppStateManager.Instance.m_crate.CrateList[0];
            Assert.Equal(3, crate.itemList.Count);
            Assert.Equal(5, crate.prestigeTokens);
            // Every card's survivor is already unlocked while the crate is still showing, before
            // OpenCrate runs.
            Assert.All(crate.itemList, card => Assert.True(LocalPlayer.Instance.survivors[card.id].unlocked));

            OpenCrate(m_loot);
            Assert.True(m_store.gameObject.activeSelf);
            Assert.Empty(GameAppStateManager.Instance.m_crate.CrateList);
            // 100 - 50 = 50, matched by the local count and the coin display.
            Assert.Equal(50, LocalPlayer.Instance.premiumCurrency);
            Assert.Equal(5, LocalPlayer.Instance.prestigeTokens);
            Assert.Equal("50", m_store.m_coinDisplayScript.m_premiumCoinCount.text);
        }

        [Fact]
        public void ClaimingTheFreeCrateStartsItsTimerAndBuyingItMeanwhileCostsGems()
        {
            OpenStore(gems: 50);
            UpsellPromptScreen upsell = CrateUpsell(m_screens);
            StoreItem free = Item(m_store.m_crateScrollViewContent, "FREE CRATE");
            EngineLoop.Step();
            Assert.Equal("CLAIM NOW!", free.m_promoInfoLabel.text);

            // Claiming the free crate first offers an upsell; declining it still grants the free
            // crate, here holding a single card.
            Press(free.m_freeButton.GetComponent<Button>());
            Assert.True(m_screens.IsScreenOpen("Screen_UpsellCratePrompt"));
            upsell.DeclineUpsell();
            WaitFor(() => GameAppStateManager.Instance.IsShowingCrate);
            Assert.Single(GameAppStateManager.Instance.m_crate.CrateList[0].itemList);
            OpenCrate(m_loot);

            // Once the claim settles the crate waits on its timer: the label counts down from just
            // under four hours, the free button hides and the buy button takes its place.
            EngineLoop.Run(31);
            Assert.Equal(FreeCrateStatus.Available_At, GameAppStateManager.Instance.m_freeCrate.m_status);
            Assert.StartsWith("FREE IN 03:59:", free.m_promoInfoLabel.text);
            Assert.False(free.m_freeButton.activeSelf);
            Assert.True(free.m_buyButton.activeInHierarchy);
            Assert.Equal(50, LocalPlayer.Instance.premiumCurrency);

            // While it waits, the crate can be bought at its price, and no more once the gems run short.
            Buy("FREE CRATE");
            WaitFor(() => GameAppStateManager.Instance.IsShowingCrate);
            OpenCrate(m_loot);
            // The free crate's gem price is 50 - 20 = 30; with 20 left, the second Buy opens
            // Screen_Prompt instead of buying.
            Assert.Equal(20, LocalPlayer.Instance.premiumCurrency);
            Buy("FREE CRATE");
            Assert.True(m_screens.IsScreenOpen("Screen_Prompt"));
            EngineLoop.Run(10);
            Assert.Empty(GameAppStateManager.Instance.m_crate.CrateList);
            // Player.Meta is the server record's gem count; it stays 20, so the refused buy spent
            // nothing there.
            Assert.Equal(20, Player.Meta);
        }

        [Fact]
        public void FreeCrateWaitsTheFirstTimerThenTheTimerUpToTheDailyCap()
        {
            LogIn();
            FreeCrate free = GameAppStateManager.Instance.m_freeCrate;
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            // free_crate_lc is a millisecond timestamp set 360000 ms, six minutes, back; with
            // free_crate_tc 0 and free_crate_cc 1 the status is Available.
            Change(p => { p.Props["free_crate_tc"] = 0; p.Props["free_crate_cc"] = 1; p.Props["free_crate_lc"] = now - 360000; });
            Assert.Equal(FreeCrateStatus.Available, free.m_status);

            // Raising free_crate_tc to 1 makes the same six-minute-old claim wait, and the
            // countdown reads 03:5x.
            Change(p => p.Props["free_crate_tc"] = 1);
            Assert.Equal(FreeCrateStatus.Available_At, free.m_status);
            Assert.StartsWith("03:5", free.GetNextCrateTime());

            // 14460000 ms is four hours and one minute, so the wait is over; free_crate_cc 3 then
            // gives Max_Reach while 2 gives Available, putting the cap at three.
            Change(p => { p.Props["free_crate_lc"] = now - 14460000; p.Props["free_crate_cc"] = 3; });
            Assert.Equal(FreeCrateStatus.Max_Reach, free.m_status);
            Change(p => p.Props["free_crate_cc"] = 2);
            Assert.Equal(FreeCrateStatus.Available, free.m_status);
        }

        [Fact]
        public void GemPackIsRefusedByTheBillingStandIn()
        {
            OpenStore(gems: 20);
            m_store.OnPremiumViewClick();
            StoreItem pack = Item(m_store.m_premiumScrollViewContent, "POUCH OF GEMS");
            Assert.Equal("$0.99", pack.m_iapPrice.text);
            FrontEndPopup popup = UnityEngine.Object.FindObjectOfType<FrontEndModal>().transform.Find("Screen_Popup").GetComponent<FrontEndPopup>();

            // Two rounds show that a refused purchase leaves nothing behind: each time input is
            // off while the buy is pending, the popup reports PurchasingUnavailable with input
            // back on, and its button closes it.
            for (int attempt = 0; attempt < 2; attempt++)
            {
                Press(pack.m_buyButton.GetComponent<Button>());
                Assert.False(GameAppStateManager.Instance.m_input.m_inputEnabled);
                WaitFor(() => popup.gameObject.activeSelf);
                Assert.Contains("PurchasingUnavailable", popup.transform.Find("main_panel/message_text").GetComponent<Text>().text);
                Assert.True(GameAppStateManager.Instance.m_input.m_inputEnabled);
                Press(popup.transform.Find("main_panel/button").GetComponent<Button>());
                Assert.False(popup.gameObject.activeSelf);
            }
            // Neither the local nor the server gem count moved.
            Assert.Equal(20, LocalPlayer.Instance.premiumCurrency);
            Assert.Equal(20, Player.Meta);
        }

        [Fact]
        public void CrateBeyondTheGemsOffersMoreGemsWithoutAskingTheServer()
        {
            // 20 gems cannot cover the 50-gem silver crate, so a prompt opens instead of a
            // purchase.
            OpenStore(gems: 20);
            Buy("SILVER CRATE");
            Assert.True(m_screens.IsScreenOpen("Screen_Prompt"));
            // Ten engine runs give any reply time to land; none does, so no crate is queued and
            // ann stays locked.
            EngineLoop.Run(10);
            Assert.Empty(GameAppStateManager.Instance.m_crate.CrateList);
            Assert.False(LocalPlayer.Instance.survivors["ann"].unlocked);

            // The prompt's right button leads to the gem store.
            Button moreGems = m_screens.transform.Find("Screen_Prompt/background_panel/navigation_panel/right_button").GetComponent<Button>();
            Press(moreGems);
            Assert.True(m_store.IsGemsStoreOpen());
        }

        [Fact]
        public void CrateRefusedByTheServerShowsWhyAndCanBeBoughtAgain()
        {
            OpenStore(gems: 100);
            // Only the server record is lowered, under the lock on Session.Server.Store, so the
            // purchase is attempted and refused there.
            lock (Session.Server.Store)
            {
                Player.Meta = 10;
            }
            Buy("SILVER CRATE");
            // The refusal shows Screen_Error, hands input back, skips the crate and brings the
            // local count down to the server's 10.
            WaitFor(() => m_screens.IsScreenOpen("Screen_Error"));
            Assert.False(GameAppStateManager.Instance.IsShowingCrate);
            Assert.True(GameAppStateManager.Instance.m_input.m_inputEnabled);
            Assert.Equal(10, LocalPlayer.Instance.premiumCurrency);

            m_screens.DismissScreen();
            // With the record raised again through Change, the same buy succeeds: 100 - 50 = 50.
            Change(p => p.Meta = 100);
            Buy("SILVER CRATE");
            WaitFor(() => GameAppStateManager.Instance.IsShowingCrate);
            Assert.Equal(50, LocalPlayer.Instance.premiumCurrency);
        }
    }
}

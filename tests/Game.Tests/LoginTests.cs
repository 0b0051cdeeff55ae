/*
 * Tests the login flow across a relaunch. Each test logs in, then changes the server's account
 * store or the cached PlayerPrefs and relaunches. The engine then runs until the player is logged
 * in or the expected popup appears. The checks cover the player key, the server's account count,
 * the popup texts and the online and guest flags. Every read or write of Session.Server.Store
 * happens inside a lock on that store.
 */
using System.Linq;
using PlaygroundServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Manager = Playground.App.Manager;

namespace Game.Tests
{
    /// <summary>Job 2: the cached login on relaunch, a refused login, and linking a guest to Google Play.</summary>
    public class LoginTests : EngineTest
    {
        [Fact]
        public void RelaunchLogsTheCachedGuestIntoTheSamePlayerWithoutAPrompt()
        {
            Session.LogIn();
            long pKey = Manager.LocalPlayer.Key;
            int accounts;
            lock (Session.Server.Store)
            {
                accounts = Session.Server.Store.Accounts.Count;
            }

            // The relaunch starts from the credentials cached by the first login, so no new
            // account should be made.
            Session.Relaunch();

            Assert.True(Session.RunUntil(Session.IsLoggedIn, 20), Session.LastLog);
            Assert.Equal(pKey, Manager.LocalPlayer.Key);
            lock (Session.Server.Store)
            {
                Assert.Equal(accounts, Session.Server.Store.Accounts.Count);
            }
            // An empty heading on the two-button popup is taken to mean the sign-in prompt never
            // appeared.
            Assert.Equal(string.Empty, Prompts.Text(Prompts.Popup("Screen_Popup_2_button"), "heading_text"));
        }

        [Fact]
        public void ARefusedCachedLoginShowsTheErrorAndItsButtonReconnectsTheKeptGuest()
        {
            Session.LogIn();
            long pKey = Manager.LocalPlayer.Key;
            Account account;
            lock (Session.Server.Store)
            {
                account = Session.Server.Store.Accounts.Values.Single(a => a.PKey == pKey);
            }
            string pass = account.Pass;
            lock (Session.Server.Store)
            {
                // With the stored password changed, the cached credentials no longer match, so the
                // relaunch login is refused.
                account.Pass = "changed";
            }

            Session.Relaunch();
            Assert.True(Session.RunUntil(() => Object.FindObjectOfType<FrontEndModal>() != null && Prompts.Popup("Screen_Popup").activeInHierarchy, 10), Session.LastLog);
            GameObject popup = Prompts.Popup("Screen_Popup");
            Assert.Equal("ERROR", Prompts.Text(popup, "heading_text"));
            Assert.Equal("THAT USER NAME IS ALREADY TAKEN.", Prompts.Text(popup, "message_text"));
            Assert.Equal("RECONNECT", popup.transform.Find("main_panel/button").GetComponentInChildren<Text>().text);
            // The refusal leaves the client offline but still marked as a guest, so the kept guest
            // can be reused.
            Assert.False(Manager.IsOnline);
            Assert.True(ConnectionManager.IsGuestAccount);

            lock (Session.Server.Store)
            {
                // The original password goes back before the button is pressed, so the reconnect
                // with the kept guest can succeed.
                account.Pass = pass;
            }
            Prompts.Press(popup, "button");

            Assert.True(Session.RunUntil(Session.IsLoggedIn, 20), Session.LastLog);
            Assert.Equal(pKey, Manager.LocalPlayer.Key);
        }

        [Fact]
        public void ACachedGooglePlayAccountRefusedBySignInOffersTheGuestAgain()
        {
            Session.LogIn();
            long pKey = Manager.LocalPlayer.Key;
            // Marking the cached account type as Google Play sends the relaunch through sign-in,
            // which here ends at the sign-in prompt instead.
            PlayerPrefs.SetInt(Manager.PlaygroundAccountTypeLocation, (int)Playground.AccountType.GOOGLE);

            Session.Relaunch();
            Assert.True(Session.RunUntil(() => Object.FindObjectOfType<FrontEndPopup3>() != null, 10), Session.LastLog);
            Assert.Equal("Better With Google Play", Prompts.Text(Prompts.Popup("Screen_Popup_2_button"), "heading_text"));
            Assert.False(Manager.IsOnline);
            Assert.True(FirstScene.AnswerSignInPromptAsGuest());

            Assert.True(Session.RunUntil(Session.IsLoggedIn, 20), Session.LastLog);
            Assert.True(ConnectionManager.IsGuestAccount);
            // Answering as guest logs in a different player, not the one cached before.
            Assert.NotEqual(pKey, Manager.LocalPlayer.Key);
        }

        [Fact]
        public void SignInAtTheFirstLaunchPromptLogsInTheDeviceAccount()
        {
            Session.LogIn();
            // Clearing every PlayerPrefs key removes the cached login, so the relaunch behaves as
            // a first launch and shows the sign-in prompt.
            PlayerPrefs.DeleteAll();

            Session.Relaunch();
            Assert.True(Session.RunUntil(() => Object.FindObjectOfType<FrontEndPopup3>() != null, 10), Session.LastLog);
            Prompts.Press(Prompts.Popup("Screen_Popup_2_button"), "button");

            Assert.True(Session.RunUntil(Session.IsLoggedIn, 20), Session.LastLog);
            long pKey = Manager.LocalPlayer.Key;
            lock (Session.Server.Store)
            {
                // The sign-in account is looked up by the device's unique identifier, and its
                // player key must match the logged-in player.
                Assert.Equal(pKey, Session.Server.Store.Accounts[SystemInfo.deviceUniqueIdentifier].PKey);
                Assert.NotEqual("pass", Session.Server.Store.Accounts[SystemInfo.deviceUniqueIdentifier].Pass);
            }
        }

        [Fact]
        public void LinkingTheGuestToGooglePlayIsRefusedAndKeepsTheGuest()
        {
            Session.LogIn();
            long pKey = Manager.LocalPlayer.Key;
            GameObject row = new GameObject("link_row");
            new GameObject("label").transform.SetParent(row.transform, false);
            row.transform.Find("label").gameObject.AddComponent<Text>();
            GameObject link = new GameObject("link_button");
            // The button stays inactive while its components are added, so LinkAccount only wakes
            // once the row, label and Button exist.
            link.SetActive(false);
            link.transform.SetParent(row.transform, false);
            Button button = link.AddComponent<Button>();
            link.AddComponent<LinkAccount>();
            link.SetActive(true);
            Assert.True(button.interactable);

            button.onClick.Invoke();

            GameObject error = OpenFrontEndScreen.Instance.transform.Find("Screen_Error").gameObject;
            Assert.True(Session.RunUntil(() => error.activeSelf, 5), Session.LastLog);
            // The error screen's message must end with the NET_GENERIC code.
            Assert.EndsWith("(NET_GENERIC)", error.transform.Find("background_panel/info_panel/text_message").GetComponent<Text>().text);
            Assert.True(Manager.IsOnline);
            Assert.True(ConnectionManager.IsGuestAccount);
            lock (Session.Server.Store)
            {
                // Exactly one account still points at the player, so the refused link created no
                // second account.
                Assert.Single(Session.Server.Store.Accounts.Values, a => a.PKey == pKey);
            }
        }
    }
}

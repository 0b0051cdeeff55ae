/*
 * Tests for boot, guest login and the three front-end popups: the idle timeout, the lost network
 * and the forced update. Each test logs in through Session, then changes a static (reachability,
 * server script version) or calls the app state manager. It then steps the engine with
 * Session.RunUntil or EngineLoop.Step. Assertions cover the active scene, online state, the player
 * key and the popup's text. Prompts finds each popup under the FrontEndModal by child path and
 * presses its buttons the way a player would.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Manager = Playground.App.Manager;

namespace Game.Tests
{
    /// <summary>Job 1: boot and guest login; the idle timeout, network error and forced update prompts.</summary>
    public class BootTests : EngineTest
    {
        /// <summary>
        /// Puts back the two statics that tests change, so each test starts online with server
        /// script version 1. The base disposal runs last, after these resets.
        /// </summary>
        public override void Dispose()
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            PlaygroundServer.Scripts.Version = 1;
            base.Dispose();
        }

        [Fact]
        public void FirstLaunchLogsInANewGuestAndOpensTheSurvivorSelectScene()
        {
            Session.LogIn();

            // A first launch ends with a new guest account, so login lands on the survivor select
            // scene rather than on play.
            Assert.Equal("init_survivor_select_screen", SceneManager.GetActiveScene().name);
            Assert.True(ConnectionManager.IsGuestAccount);
            Assert.Equal(2, PlayerPrefs.GetInt("reload_version"));
            long pKey = Manager.LocalPlayer.Key;
            // The enumeration runs under the store's lock, so no other holder of that lock can
            // change the accounts while they are read.
            lock (Session.Server.Store)
            {
                // Exactly one stored account has the local key, so this login created one guest
                // and no duplicate.
                Assert.Single(Session.Server.Store.Accounts.Values, a => a.PKey == pKey);
            }
            Assert.False(LocalPlayer.Instance.hasUnlockedSurvivors);
        }

        [Fact]
        public void IdleTimeoutDisconnectsAndItsButtonReconnectsTheSamePlayer()
        {
            Session.LogIn();
            long pKey = Manager.LocalPlayer.Key;

            GameAppStateManager.Instance.IdleTimeout();
            // The popup is looked up before the scene switch and checked after it, so the same
            // object stays active across the return to the first scene.
            GameObject popup = Prompts.Popup("Screen_Popup");
            Assert.True(Session.RunUntil(() => SceneManager.GetActiveScene().name == FirstScene.Name, 2));
            Assert.True(popup.activeInHierarchy);
            Assert.Equal("ARE YOU STILL THERE?", Prompts.Text(popup, "heading_text"));
            // Nothing reconnects on its own: after this wait the game must still be offline.
            Session.RunUntil(() => Manager.IsOnline, 1.5);
            Assert.False(Manager.IsOnline);

            Prompts.Press(popup, "button");

            // The last log line is the failure message, so a reconnect that never happens shows
            // why.
            Assert.True(Session.RunUntil(Session.IsLoggedIn, 20), Session.LastLog);
            // Reconnecting keeps the player key, so the button logs back into the same account
            // rather than a new guest.
            Assert.Equal(pKey, Manager.LocalPlayer.Key);
        }

        [Fact]
        public void IdleTimeoutWaitsWhileACrateIsShowing()
        {
            Session.LogIn();

            GameAppStateManager.Instance.IsShowingCrate = true;
            GameAppStateManager.Instance.IdleTimeout();
            // The condition is never true, so this only runs the engine for the whole span.
            Session.RunUntil(() => false, 0.2);

            Assert.True(Manager.IsOnline);
            Assert.False(Prompts.Popup("Screen_Popup").activeInHierarchy);
        }

        [Fact]
        public void LosingTheNetworkShowsTheErrorUntilItReturnsAndTheGameReconnects()
        {
            Session.LogIn();
            long pKey = Manager.LocalPlayer.Key;

            Application.internetReachability = NetworkReachability.NotReachable;
            // One engine step is enough for the lost reachability to drop the connection and show
            // the error popup.
            EngineLoop.Step();
            GameObject popup = Prompts.Popup("Screen_Popup2");
            Assert.False(Manager.IsOnline);
            Assert.True(popup.activeInHierarchy);
            Assert.Equal("NO NETWORK CONNECTION.", Prompts.Text(popup, "message_text"));
            Session.RunUntil(() => Manager.IsOnline, 1.5);
            Assert.False(Manager.IsOnline);

            // No button is pressed: restoring reachability alone must reconnect and hide the
            // error.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

            Assert.True(Session.RunUntil(Session.IsLoggedIn, 20), Session.LastLog);
            Assert.False(popup.activeInHierarchy);
            Assert.Equal(pKey, Manager.LocalPlayer.Key);
        }

        [Fact]
        public void AReplyOfANewerServerVersionFailsTheRequestAndForcesTheUpdatePrompt()
        {
            Session.LogIn();
            // The server now reports a higher script version than the client expects.
            PlaygroundServer.Scripts.Version = 10;
            bool succeeded = false;
            Playground.Error failure = Playground.Error.NONE;

            ConnectionManager.Instance.Request("timeTillTomorrow", null, r => succeeded = true, e => failure = e);
            // The request fails with a network error even though the server answered.
            Assert.True(Session.RunUntil(() => failure != Playground.Error.NONE, 5));
            // One more step lets the update prompt open after the failure callback.
            EngineLoop.Step();

            Assert.False(succeeded);
            Assert.Equal(Playground.Error.NET_CONN_EXCEPTION, failure);
            GameObject popup = Prompts.Popup("Screen_Popup");
            Assert.True(popup.activeInHierarchy);
            Assert.Equal("A NEW VERSION IS AVAILABLE. PLEASE UPDATE THE GAME.", Prompts.Text(popup, "message_text"));
            // The background overlay is active, so the prompt covers the screen.
            Assert.True(popup.transform.Find("bg_overlay").gameObject.activeSelf);
            // Pressing the button leaves the prompt open, so the update cannot be dismissed.
            Prompts.Press(popup, "button");
            EngineLoop.Step();
            Assert.True(popup.activeInHierarchy);
        }
    }

    /// <summary>The front-end modal's popups as the player sees and presses them.</summary>
    internal static class Prompts
    {
        public static GameObject Popup(string name)
        {
            // Takes the first FrontEndModal in the scene; a missing child name makes gameObject
            // throw.
            return Object.FindObjectOfType<FrontEndModal>().transform.Find(name).gameObject;
        }

        public static string Text(GameObject popup, string name)
        {
            // Text labels sit under the popup's main_panel child.
            return popup.transform.Find("main_panel/" + name).GetComponent<Text>().text;
        }

        /// <summary>A press: as Unity's event system does, an exception in a click handler is logged.</summary>
        public static void Press(GameObject popup, string button)
        {
            try
            {
                // The exception is logged, not thrown, so a failing handler does not end the test
                // here; it shows up in the log.
                popup.transform.Find("main_panel/" + button).GetComponent<Button>().onClick.Invoke();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

/*
 * Runs a fresh guest login through Session, makes the game's SDK calls through ConnectionManager
 * and the leaderboard, mailbox and inventory objects, and checks what reaches the game. Answers
 * arrive over frames, so each check runs engine frames with Session.RunUntil until a flag set by a
 * callback flips, with a five-second limit. Server-side data is edited directly on the in-process
 * store, always under a lock on it. The tests cover an answered request, a declined answer, a
 * failed request, a request with no connection, and a retried load.
 */
using System;
using System.Collections.Generic;
using MsgPack;
using Playground;
using Playground.Extension;
using PlaygroundServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Manager = Playground.App.Manager;

namespace Game.Tests
{
    /// <summary>Job 25: the SDK calls the game makes, and how a request's refusal, failure or lack of connection reach it.</summary>
    public class SdkTests : EngineTest
    {
        [Fact]
        public void ScriptRequestsMessagesAndPlayerPropertiesReachTheGame()
        {
            Session.LogIn();
            Assert.True(Session.RunUntil(() => GameAppStateManager.Instance.TimeTillNextDay > 0, 5));
            // Seconds left until the next UTC midnight: if now modulo 86400 is 86000, this gives
            // 400.
            double tillTomorrow = 86400 - DateTimeOffset.UtcNow.ToUnixTimeSeconds() % 86400;
            // The five-second margin covers the time between the game receiving its value and this
            // line running.
            Assert.InRange(GameAppStateManager.Instance.TimeTillNextDay, tillTomorrow - 5, tillTomorrow + 5);

            // A message takes no callback, so the name change is seen only by polling the local
            // player.
            ConnectionManager.Instance.Message("set_lb_name", new MessagePackObjectDictionary { { "name", "Zed" } });
            Assert.True(Session.RunUntil(() => LocalPlayer.Instance.LeaderboardName == "Zed", 5));

            // The coins are changed on the server without telling the game, so only a later reply
            // can bring them over.
            lock (Session.Server.Store)
            {
                Session.Server.Store.Players[Manager.LocalPlayer.Key].Props["coins"] = 1234;
            }
            bool answered = false;
            // Any answered request will do here; the updated player arrives with the reply, so
            // coins are checked only after it.
            ConnectionManager.Instance.Request("timeTillTomorrow", null, r => answered = true);
            Assert.True(Session.RunUntil(() => answered, 5));
            Assert.Equal(1234, LocalPlayer.Instance.coins);
        }

        [Fact]
        public void ALeaderboardPageListsItsPlayersByRankAndTheMailboxLoads()
        {
            Session.LogIn();
            ConnectionManager.Instance.Message("set_lb_name", new MessagePackObjectDictionary { { "name", "Zed" } });
            lock (Session.Server.Store)
            {
                PlayerRecord other = Session.Server.Store.NewPlayer();
                other.Profile["name"] = "Ace";
                // Five comma-separated team slots with only the first two filled; the test expects
                // index 1 to read "bob".
                other.Profile["stage_d_team"] = "ann,bob,,,";
                Session.Server.Store.SetScore("stage_d", other.PKey, 30);
                // The higher score ranks first, so Ace at 30 is rank 1 and Zed at 12 is rank 2.
                Session.Server.Store.SetScore("stage_d", Manager.LocalPlayer.Key, 12);
            }
            LeaderboardsManager boards = new GameObject("LeaderboardsManager").AddComponent<LeaderboardsManager>();
            bool loaded = false;
            // GENERIC marks "not answered yet"; the Sync callback replaces it with the real
            // result.
            Error mailbox = Error.GENERIC;

            boards.GetLeaderboardsList("stage_d", 1, 5, () => loaded = true);
            Manager.LocalMailbox.Sync(err => mailbox = err);

            // One frame loop waits for both the leaderboard page and the mailbox.
            Assert.True(Session.RunUntil(() => loaded && mailbox != Error.GENERIC, 5));
            List<Leaderboard> page = boards.GetLeaderboard()["stage_d"];
            Assert.Equal(2, page.Count);
            Assert.Equal(("Ace", 1, 30, "bob"), (page[0].name, page[0].rank, page[0].score, page[0].spriteId[1]));
            // Zed has no team in his profile, yet the test expects five sprite entries.
            Assert.Equal(("Zed", 2, 12, 5), (page[1].name, page[1].rank, page[1].score, page[1].spriteId.Count));
            Assert.Equal(Error.OK, mailbox);
            Assert.Empty(Manager.LocalMailbox.Info.Mail);
        }

        [Fact]
        public void ADeclinedRequestAnswersTheCallerAndAFailedOneOpensTheErrorScreen()
        {
            Session.LogIn();
            MessagePackObjectDictionary declined = null;
            // NONE marks "no failure yet"; only the error callback changes it.
            Error failed = Error.NONE;
            GameObject error = OpenFrontEndScreen.Instance.transform.Find("Screen_Error").gameObject;

            // An empty team is declined by the server: the answer comes back through the normal
            // callback with success false and reason "no_team", and no error screen opens.
            ConnectionManager.Instance.Request("startRun", new MessagePackObjectDictionary { { "team", new MessagePackObject(new List<MessagePackObject>()) } }, r => declined = r);
            Assert.True(Session.RunUntil(() => declined != null, 5));
            Assert.False(declined.GetSuccess());
            Assert.Equal("no_team", declined.GetResponse());
            Assert.False(error.activeSelf);

            bool answered = false;
            // This request fails with NOT_FOUND. The error callback runs instead of the answer
            // callback, and the error screen shows the request name and error in capitals.
            ConnectionManager.Instance.Request("claimTournamentReward", null, r => answered = true, e => failed = e);
            Assert.True(Session.RunUntil(() => failed != Error.NONE, 5));
            Assert.False(answered);
            Assert.Equal(Error.NOT_FOUND, failed);
            Assert.True(error.activeSelf);
            Assert.Equal("REQUEST FAILED", ErrorText(error, "text_heading"));
            Assert.Equal("CLAIMTOURNAMENTREWARD FAILED: NOT_FOUND", ErrorText(error, "text_message"));
        }

        [Fact]
        public void ARequestWithoutAConnectionFailsAtOnce()
        {
            Session.LogIn();
            // The connection is dropped before the request is sent.
            ConnectionManager.Instance.IdleDisconnect();
            Error failed = Error.NONE;
            bool answered = false;

            // There are no frames between the call and the asserts, so the failure and the error
            // screen must both happen during this call.
            ConnectionManager.Instance.Request("timeTillTomorrow", null, r => answered = true, e => failed = e);

            Assert.False(answered);
            Assert.Equal(Error.NET_CONN_NOT_OPENED, failed);
            GameObject error = OpenFrontEndScreen.Instance.transform.Find("Screen_Error").gameObject;
            Assert.True(error.activeSelf);
            Assert.Equal("SERVER CONNECTION HAS NOT BEEN RE-ESTABLISHED.", ErrorText(error, "text_message"));
        }

        [Fact]
        public void AFailedInventoryLoadAnswersTheCallerAndTheNextInitLoadsIt()
        {
            Session.LogIn();
            // The first load at login has to finish before the inventory is destroyed; otherwise
            // the later Init calls would race it.
            Assert.True(Session.RunUntil(() => Inventory.hasData, 5));
            Inventory.Destroy();
            Error first = Error.GENERIC;
            Error second = Error.GENERIC;

            // Pointing at a package that does not exist makes the load fail with NOT_FOUND. The
            // finally block restores the name so the second Init and later tests load the real
            // package.
            Inventory.PackageName = "missing";
            try
            {
                Inventory.Init(err => first = err);
                Assert.True(Session.RunUntil(() => first != Error.GENERIC, 5));
            }
            finally
            {
                Inventory.PackageName = "inventory";
            }
            Assert.Equal(Error.NOT_FOUND, first);

            Inventory.Init(err => second = err);
            Assert.True(Session.RunUntil(() => second != Error.GENERIC, 5));
            // A successful inventory load reports Error.NONE, while the mailbox sync above reports
            // Error.OK.
            Assert.Equal(Error.NONE, second);
            Assert.True(Inventory.hasData);
        }

        private static string ErrorText(GameObject error, string name)
        {
            // The heading and message texts sit under the same panel path inside the error screen.
            return error.transform.Find("background_panel/info_panel/" + name).GetComponent<Text>().text;
        }
    }
}

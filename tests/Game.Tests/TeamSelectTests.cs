/*
 * Drives the team selection screen against the server. Each test first sets up a returning
 * player's server data with RunScene.Returning. Open then registers scene builders, asks the game
 * for the team screen, and waits until that scene is active. Survivors are dragged into slots,
 * Start is pressed, and the result is checked in the active scene, the open screens and the
 * player's props read back from the server with RunScene.Read.
 */
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class TeamSelectTests : RunTest
    {
        static RunScene.TeamSelect Open()
        {
            RunScene.TeamSelect scene = null;
            // The builder's result is captured so the test can drive the screen it built.
            RunScene.Register("team_select", s => scene = RunScene.BuildTeamSelect());
            // An empty builder lets a started run load "game_master" without building anything.
            RunScene.Register("game_master", s => { });
            GameAppStateManager.Instance.RequestTeam();
            // Both conditions are needed: the builder has run and the scene is active.
            WaitFor(() => scene != null && SceneManager.GetActiveScene().name == "team_select");
            return scene;
        }

        static string[] ServerTeam()
        {
            // The server's team, in slot order, as survivor ids.
            return RunScene.Read(p => p.Props["team"].AsList().Select(m => m.AsDictionary()["id"].AsString()).ToArray());
        }

        [Fact]
        public void DraggedTeamStartsTheRunOnTheServer()
        {
            // Raising bob's level changes his damage value, so the label check below uses the
            // current tuning.
            RunScene.Returning(p => RunScene.Survivor(p, "bob")["level_cl"] = 2);
            RunScene.TeamSelect scene = Open();

            // Drag returns whether the survivor was accepted; slot 0 is the leader.
            Assert.True(scene.Drag("bob", 0));
            Assert.True(scene.Drag("ann", 1));
            float teamBonus = LocalPlayer.Instance.survivors["bob"].passive.CurrentValue;
            Assert.True(teamBonus > 0f);
            // The sum of both survivors' damage per second times one plus the leader's passive,
            // truncated by the int cast; damage of 40 and 20 with a passive of 0.25 gives 75.
            int expected = (int)((TeamPower.CalculateDPS("bob") + TeamPower.CalculateDPS("ann")) * (1f + teamBonus));
            Assert.Equal(expected.ToString(), scene.Builder.m_damageTextLabel.text);

            scene.Start.onClick.Invoke();
            WaitFor(() => SceneManager.GetActiveScene().name == "game_master");

            // The server keeps the dragged order, leader first.
            Assert.Equal(new[] { "bob", "ann" }, ServerTeam());
            Assert.True(LocalPlayer.Instance.isOnRun);
            Assert.Equal("bob", LocalPlayer.Instance.team[0].id);
        }
    
        [Fact]
        public void OnlyUnlockedSurvivorsJoinAndAfterTheFirstRunTheLeaderComesFirst()
        {
            RunScene.Returning(p => p.Props["runs"] = 1);
            RunScene.TeamSelect scene = Open();

            // cora is refused, and ann is refused slot 1 while slot 0 is still empty; the same
            // survivor is then accepted as leader in slot 0.
            Assert.False(scene.Drag("cora", 0));
            Assert.False(scene.Drag("ann", 1));
            Assert.True(scene.Drag("ann", 0));
            Assert.True(scene.Drag("bob", 1));
            Assert.Equal(2, scene.Builder.GetCurrentCount());
        }

        [Fact]
        public void StartWithoutALeaderShowsAnErrorAndSendsNothing()
        {
            RunScene.Returning();
            RunScene.TeamSelect scene = Open();

            scene.Start.onClick.Invoke();
            // The condition is never true, so this just runs frames for half a second to give any
            // request time to reach the server.
            Session.RunUntil(() => false, 0.5);

            Assert.True(RunScene.IsOpen("Screen_Error"));
            Assert.Equal("PLEASE CHOOSE A LEADER FOR THE TEAM!", RunScene.Screens.transform.Find("Screen_Error/background_panel/info_panel/text_message").GetComponent<UnityEngine.UI.Text>().text);
            // on_run is still false on the server, which shows no run was started.
            Assert.False(RunScene.Read(p => p.Props["on_run"].AsBoolean()));
            Assert.Equal("team_select", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void StartPastTheFirstDayOffersTheVanBonusBeforeStarting()
        {
            RunScene.Returning(p =>
            {
                p.Props["starting_stage"] = 3;
                p.Props["highest_stage"] = 5;
            });
            RunScene.TeamSelect scene = Open();
            Assert.True(scene.Drag("ann", 0));

            scene.Start.onClick.Invoke();
            // With starting_stage 3, Start opens the van prompt and leaves on_run false on the
            // server.
            WaitFor(() => RunScene.IsOpen("Screen_UpsellVanPrompt"));

            Assert.True(LocalPlayer.Instance.vanAdBonus > 0);
            Assert.False(RunScene.Read(p => p.Props["on_run"].AsBoolean()));
            Assert.Equal("team_select", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void StartPastTheFirstDayStartsTheRunLaterWhenTheBonusRequestFails()
        {
            RunScene.Returning(p => p.Props["starting_stage"] = 3);
            RunScene.TeamSelect scene = Open();
            Assert.True(scene.Drag("ann", 0));
            // The rules dictionary is edited in place, so the game's next request sees the new
            // value; the old value is saved here and put back in the finally block.
            MsgPack.MessagePackObjectDictionary rules = Session.Server.Store.Rules;
            MsgPack.MessagePackObject bonus = rules["van_ad_bonus_per_stage"];
            lock (Session.Server.Store)
            {
                // An unreadable bonus value makes the bonus request fail, which opens the error
                // screen.
                rules["van_ad_bonus_per_stage"] = "unreadable";
            }

            try
            {
                scene.Start.onClick.Invoke();
                WaitFor(() => RunScene.IsOpen("Screen_Error"));
            }
            finally
            {
                lock (Session.Server.Store)
                {
                    rules["van_ad_bonus_per_stage"] = bonus;
                }
            }
            Assert.Equal("team_select", SceneManager.GetActiveScene().name);

            // The run still starts on the server without the prompt; the longer limit allows for
            // that delay.
            WaitFor(() => RunScene.Read(p => p.Props["on_run"].AsBoolean()), 15);
            Assert.False(RunScene.IsOpen("Screen_UpsellVanPrompt"));
        }
    }
}

using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SoundTests : EngineTest
    {
        /// <summary>
        /// Reads a prop from the server's record under the store's lock, the same lock
        /// Session.Change holds while it edits the record. The prop's value is expected to be a
        /// string.
        /// </summary>
        static string ServerProp(string key)
        {
            lock (Session.Server.Store)
            {
                return Player.Props[key].AsString();
            }
        }

        [Fact]
        public void FirstLaunchTakesItsLevelsFromThePlayerAndAnOldInstallMovesItsPrefsToTheServer()
        {
            // This is a fresh guest on empty prefs, so the levels come from the player, and the
            // effects level is written back to PlayerPrefs as High.
            Session.LogIn();
            SoundManager sound = SoundManager.Instance;
            Assert.Equal(0f, PauseScene.Mixer(sound, "sfxVol"));
            Assert.Equal(-7f, PauseScene.Mixer(sound, "musicVol"));
            Assert.Equal((int)SoundManager.VolumeLevel.High, PlayerPrefs.GetInt("sfx_level", -1));

            // Saves what an older install would leave behind: version 1 plus the legacy level and
            // AI-mode keys. Relaunch saves these and boots the game again.
            PlayerPrefs.SetInt("reload_version", 1);
            PlayerPrefs.SetInt("sfx_volume", (int)SoundManager.VolumeLevel.Low);
            PlayerPrefs.SetInt("music_volume", (int)SoundManager.VolumeLevel.Mute);
            PlayerPrefs.SetInt(AutoPlayButton.k_aiMode, (int)AIMode.Auto);
            Session.Relaunch();

            // The cleanup counts as finished once it writes version 2; the test waits up to five
            // seconds of paced frames for that.
            Assert.True(Session.RunUntil(() => PlayerPrefs.GetInt("reload_version", 0) == 2, 5), Session.LastLog);
            Assert.False(PlayerPrefs.HasKey("sfx_volume"));
            Assert.False(PlayerPrefs.HasKey("music_volume"));
            Assert.False(PlayerPrefs.HasKey(AutoPlayButton.k_aiMode));
            // Each legacy value reaches the server as its enum name, and the music level the game
            // then holds is the Mute that was moved.
            Assert.Equal("Low", ServerProp("cfg_sfx_volume"));
            Assert.Equal("Mute", ServerProp("cfg_bgm_volume"));
            Assert.Equal("Auto", ServerProp("gp_aiMode"));
            Assert.Equal(SoundManager.VolumeLevel.Mute, LocalPlayer.Instance.bgmVolumeLevel);
        }

        [Fact]
        public void SavedLevelsReachTheMixerAndEachSceneSelectsItsMusic()
        {
            PlayerPrefs.SetInt("sfx_level", (int)SoundManager.VolumeLevel.Low);
            PlayerPrefs.SetInt("bgm_level", (int)SoundManager.VolumeLevel.Medium);
            // The manager is built after the saved levels are set, so one frame later Low and
            // Medium show as -40 and -27.
            SoundManager sound = PauseScene.Sound();
            EngineLoop.Step();

            Assert.Equal(-40f, PauseScene.Mixer(sound, "sfxVol"));
            Assert.Equal(-27f, PauseScene.Mixer(sound, "musicVol"));
            AudioSource music = PauseScene.Music(sound);
            Assert.Equal("title", music.clip.name);

            // After the stage scene loads, the same manager and music source still exist and
            // switch to the clip the scene's selector asks for.
            PauseScene.LoadEmpty("game_master");
            new GameObject("music").AddComponent<BGMSelector>().m_bgmType = SoundBGM.Boss;
            EngineLoop.Step();

            Assert.True(sound);
            Assert.Equal("boss", music.clip.name);
            Assert.True(music.isPlaying);
        }

        [Fact]
        public void MusicChangedDuringAPauseWaitsForTheResume()
        {
            PlayerPrefs.SetInt("sfx_level", 0);
            PlayerPrefs.SetInt("bgm_level", 0);
            SoundManager sound = PauseScene.Sound();
            EngineLoop.Step();
            AudioSource music = PauseScene.Music(sound);

            // While music is paused, a transition swaps the clip at once but leaves it stopped;
            // resuming starts it.
            sound.PauseMusic(true);
            sound.TransitionTo(SoundBGM.Level);
            Assert.Equal("level", music.clip.name);
            Assert.False(music.isPlaying);

            sound.PauseMusic(false);
            Assert.True(music.isPlaying);
        }

        [Fact]
        public void LevelsSetWhileMutedApplyOnlyOnUnmute()
        {
            PlayerPrefs.SetInt("sfx_level", 0);
            PlayerPrefs.SetInt("bgm_level", 0);
            SoundManager sound = PauseScene.Sound();
            EngineLoop.Step();

            // While muted, both groups sit at -80 whatever level is set; unmuting applies the
            // levels set in the meantime, Medium effects at -20 and Low music at -47.
            sound.MuteAll(true);
            sound.SetSfxLevel(SoundManager.VolumeLevel.Medium);
            sound.SetMusicLevel(SoundManager.VolumeLevel.Low);
            Assert.Equal(-80f, PauseScene.Mixer(sound, "sfxVol"));
            Assert.Equal(-80f, PauseScene.Mixer(sound, "musicVol"));

            sound.MuteAll(false);
            Assert.Equal(-20f, PauseScene.Mixer(sound, "sfxVol"));
            Assert.Equal(-47f, PauseScene.Mixer(sound, "musicVol"));
        }

        [Fact]
        public void PrefCleanupWithNoLegacyKeysCompletesAtOnceAndRemovesItself()
        {
            GameObject go = new GameObject("app");
            PrefCleanupHandler cleanup = go.AddComponent<PrefCleanupHandler>();
            int completed = 0;
            cleanup.RegisterForCallback(() => completed++);

            // With no legacy keys, the callback runs once within a frame and the handler component
            // is destroyed, while its GameObject stays.
            cleanup.StartCleanup();
            EngineLoop.Step();

            Assert.Equal(1, completed);
            Assert.False(cleanup);
            Assert.True(go);
        }
    }
}

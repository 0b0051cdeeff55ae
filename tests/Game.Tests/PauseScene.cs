using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>
    /// The scene pieces the sound, pause and back-key tests need, laid out as the game's prefabs hold
    /// them: the sound manager with its mixer and music, and the front-end canvas with its screens.
    /// </summary>
    public static class PauseScene
    {
        static AudioClip Clip(string name)
        {
            AudioClip clip = (AudioClip)Activator.CreateInstance(typeof(AudioClip), true);
            clip.name = name;
            return clip;
        }

        /// <summary>The SoundManager prefab: BGMManager with one clip per phase, SoundManager with the mixer.</summary>
        public static SoundManager Sound()
        {
            GameObject go = Inactive("SoundManager");
            BGMManager bgm = go.AddComponent<BGMManager>();
            bgm.m_bgmTitle = Clip("title");
            bgm.m_bgmVan = Clip("van");
            bgm.m_bgmMenu = Clip("menu");
            bgm.m_bgmLevel = Clip("level");
            bgm.m_bgmBoss = Clip("boss");
            go.AddComponent<SoundManager>().m_masterMixer = new AudioMixer();
            go.SetActive(true);
            return go.GetComponent<SoundManager>();
        }

        public static AudioSource Music(SoundManager sound)
        {
            return sound.GetComponentsInChildren<AudioSource>().First(s => s.loop);
        }

        public static float Mixer(SoundManager sound, string parameter)
        {
            float value;
            return sound.m_masterMixer.GetFloat(parameter, out value) ? value : float.NaN;
        }

        /// <summary>Makes sceneName the active scene, empty whatever builder the start registered for it.</summary>
        public static void LoadEmpty(string sceneName)
        {
            Action<Scene> builder;
            bool had = SceneManager.SceneBuilders.TryGetValue(sceneName, out builder);
            SceneManager.SceneBuilders.Remove(sceneName);
            SceneManager.LoadScene(sceneName);
            EngineLoop.Step();
            if (had)
            {
                SceneManager.SceneBuilders[sceneName] = builder;
            }
        }

        public class FrontEnd
        {
            public OpenFrontEndScreen Screens;
            public PauseScreen Pause;
            public GameObject ExitPrompt;
        }

        /// <summary>
        /// The in-game persistent objects (GameplayStateManager, a tutorial manager with the tutorial
        /// done, the AI manager, the button animator) and the front-end canvas with OpenFrontEndScreen
        /// and AndroidBackButton and the screens they look up by name.
        /// </summary>
        public static FrontEnd BuildFrontEnd()
        {
            new GameObject("GameplayStateManager").AddComponent<GameplayStateManager>();
            GameObject tutorial = Inactive("TutorialManager");
            tutorial.AddComponent<TutorialManager>().m_enabled = false;
            tutorial.SetActive(true);
            new GameObject("AIManager").AddComponent<AIManager>();
            new GameObject("TransistionEditor").AddComponent<TransistionEditor>();

            // After a login the front_end scene has made the screen already.
            FrontEnd fe = new FrontEnd();
            fe.Screens = UnityEngine.Object.FindObjectOfType<OpenFrontEndScreen>();
            GameObject canvas = fe.Screens != null ? fe.Screens.gameObject : Inactive("FrontEndCanvas");
            if (fe.Screens == null)
            {
                canvas.AddComponent<Canvas>();
                fe.Screens = canvas.AddComponent<OpenFrontEndScreen>();
            }
            fe.Screens.m_crateHolder = Child(canvas, "CrateHolder", false);

            GameObject pause = Child(canvas, "Screen_Pause", false);
            fe.Pause = pause.AddComponent<PauseScreen>();
            fe.Pause.m_quitButton = Child(pause, "quit_button", true);
            fe.Pause.m_quitButton.AddComponent<Button>();
            fe.Pause.m_quitButton.AddComponent<ButtonDisable>();
            fe.Pause.m_confirmPrompt = Child(pause, "confirm_prompt", false);

            fe.ExitPrompt = Child(canvas, "Screen_ExitGamePrompt", false);
            fe.ExitPrompt.AddComponent<ExitGamePrompt>();
            FrontEndScene.BackKey(canvas.transform);
            canvas.GetComponent<AndroidBackButton>().m_confirmPrompt = fe.Pause.m_confirmPrompt;
            canvas.SetActive(true);
            return fe;
        }

        /// <summary>
        /// The main camera and a stage manager whose stage is playing (its FSM built; its updates left
        /// to the stage tests).
        /// </summary>
        public static StageManager PlayingStage()
        {
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<UnityEngine.EventSystems.Physics2DRaycaster>();
            GameObject go = Inactive("StageManager");
            StageManager stage = go.AddComponent<StageManager>();
            stage.enabled = false;
            go.SetActive(true);
            stage.m_data.IsStagePlaying = true;
            return stage;
        }

        static GameObject Inactive(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        static GameObject Child(GameObject parent, string name, bool active)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }
    }
}

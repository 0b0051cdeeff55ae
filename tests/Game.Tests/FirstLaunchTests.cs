/*
 * Drives the first-launch choice from login to the run's scene. The constructor registers a
 * builder that makes the choice screen whenever its scene loads. The test then logs in, adds the
 * scene fader, picks the boy and starts, and waits for game_master. BuildInitScreen lays out only
 * the paths the screen's component looks up, and Child reuses a node by name so shared parents are
 * made once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 3: the first-launch screen, pick the boy or the girl and start the tutorial run.</summary>
    public class FirstLaunchTests : EngineTest
    {
        private const string k_scene = "init_survivor_select_screen";

        /// <summary>
        /// Registered per test, since the base constructor runs first and clears every scene
        /// builder.
        /// </summary>
        public FirstLaunchTests()
        {
            SceneManager.SceneBuilders[k_scene] = scene => BuildInitScreen();
        }

        /// <summary>
        /// The builder is removed before the base reset so it does not outlive this test class.
        /// </summary>
        public override void Dispose()
        {
            SceneManager.SceneBuilders.Remove(k_scene);
            base.Dispose();
        }

        [Fact]
        public void PickingTheBoyStartsTheTutorialRunWithHisSurvivor()
        {
            Session.LogIn();
            AddSceneFader();
            Transform screen = Object.FindObjectOfType<InitScreen>().transform;
            Button start = screen.Find("StartGamePanel/start_button").GetComponent<Button>();
            // The start button stays off until a choice is made.
            Assert.False(start.interactable);

            screen.Find("choice_panel/male/Button").GetComponent<Button>().onClick.Invoke();
            Assert.True(start.interactable);
            Assert.True(screen.Find("choice_panel/male/highlight").gameObject.activeSelf);
            Assert.False(screen.Find("choice_panel/female/highlight").gameObject.activeSelf);
            start.onClick.Invoke();

            // Allows ten seconds of game time for the request and the scene change; on failure the
            // session's last log becomes the assertion message.
            Assert.True(Session.RunUntil(() => SceneManager.GetActiveScene().name == "game_master", 10), Session.LastLog);
            Assert.True(LocalPlayer.Instance.isOnRun);
            Assert.True(LocalPlayer.Instance.survivors["bob"].unlocked);
            Assert.Equal("bob", LocalPlayer.Instance.GetTeamMember(0).id);
        }

        /// <summary>The first-launch scene: the boy and girl choices and the start button.</summary>
        private static void BuildInitScreen()
        {
            // The root stays inactive while the tree is built, so InitScreen's Awake runs only on
            // activation, once every child it finds is in place.
            GameObject root = new GameObject("InitScreen");
            root.SetActive(false);
            foreach (string choice in new[] { "male", "female" })
            {
                // The second pass finds the choice_panel made by the first and adds the female
                // panel beside male.
                Transform panel = Child(Child(root.transform, "choice_panel"), choice);
                Child(panel, "Button").gameObject.AddComponent<Button>();
                Child(panel, "highlight");
            }
            Transform startButton = Child(Child(root.transform, "StartGamePanel"), "start_button");
            startButton.gameObject.AddComponent<Button>();
            startButton.gameObject.AddComponent<Image>();
            Child(startButton, "Text").gameObject.AddComponent<Text>();
            Child(root.transform.Find("StartGamePanel"), "start_glow");
            root.AddComponent<InitScreen>();
            root.SetActive(true);
        }

        /// <summary>The front end's scene fader, which the start leaves out (the first launch's choice needs it).</summary>
        private static void AddSceneFader()
        {
            GameObject fader = new GameObject("SceneFader");
            fader.AddComponent<FadeScript>().m_image = fader.AddComponent<RawImage>();
            // OpenFrontEndScreen.Instance has to exist already after the login above.
            OpenFrontEndScreen.Instance.sceneFader = fader.AddComponent<SceneFader>();
        }

        /// <summary>
        /// Looks one level down only and makes the child if it is missing, so repeated calls with
        /// one name return the same node.
        /// </summary>
        private static Transform Child(Transform parent, string name)
        {
            Transform found = parent.Find(name);
            if (found == null)
            {
                found = new GameObject(name).transform;
                found.SetParent(parent, false);
            }
            return found;
        }
    }
}

/*
 * Builds in code the menu and stage objects that the front-end and tutorial tests drive, and seeds
 * the server fixture's boards and player data. Node is the base of the builders: it walks a slash
 * path and makes whatever is missing. At, ButtonAt and the larger builders layer components on
 * Node, so calling them again on a path reuses the objects already there. FrontEnd needs the
 * logged-in front end's OpenFrontEndScreen and FrontEndModal, and ends with one frame so the new
 * components start. Writes to the fixture's store are made under its lock.
 */
using System;
using System.Collections.Generic;
using MsgPack;
using PlaygroundServer;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// What the menu scenes would hold for the leaderboards, tournaments, tutorials, ad upsells and
    /// rate prompt (the scenes' content is not in the tree), and the player's standing set on the
    /// server stand-in.
    /// </summary>
    public static class MenuScene
    {
        // Server fixture ------------------------------------------------------------------------




        public static MessagePackObjectDictionary Prop(PlayerRecord p, string key)
        {
            // The named property of a server player record, read as a MessagePack map.
            return p.Props[key].AsDictionary();
        }

        /// <summary>Empties the server's leaderboards, which outlive each test's player.</summary>
        public static void ClearBoards()
        {
            lock (Session.Server.Store)
            {
                Session.Server.Store.Boards.Clear();
            }
        }

        /// <summary>A score of a player on a server board; a new player under that name when none is given.</summary>
        public static PlayerRecord Score(string board, long score, string name = null, string team = null)
        {
            // With no name, the score goes to the session's own player and the name is left as it
            // is. With a name, each call makes a fresh player, so two calls with one name give two
            // entries. A team is stored in the profile under the board name plus _team, so board
            // daily uses daily_team.
            lock (Session.Server.Store)
            {
                PlayerRecord p = name == null ? Player : Session.Server.Store.NewPlayer();
                if (name != null)
                {
                    p.Profile["name"] = name;
                }
                if (team != null)
                {
                    p.Profile[board + "_team"] = team;
                }
                Session.Server.Store.SetScore(board, p.PKey, score);
                return p;
            }
        }


        /// <summary>Frames of game time as fast as they run (timers, coroutines, invokes).</summary>
        public static void Seconds(float seconds)
        {
            // Rounds up so at least the asked time passes; at a frame time of 0.02 s, 0.05 s runs
            // 3 frames, and 0 runs none.
            EngineLoop.Run((int)Math.Ceiling(seconds / EngineLoop.FrameTime));
        }

        // Building ------------------------------------------------------------------------------

        /// <summary>The object at the path below the parent, made where missing; switched on or off when asked.</summary>
        public static Transform Node(Transform parent, string path, bool? active = null)
        {
            // A null parent makes the first segment a new root object, since Find is skipped and
            // SetParent takes null; an existing root object of that name is not reused.
            Transform t = parent;
            foreach (string name in path.Split('/'))
            {
                Transform child = t != null ? t.Find(name) : null;
                if (child == null)
                {
                    child = new GameObject(name).transform;
                    child.SetParent(t, false);
                }
                t = child;
            }
            // Only the last node is switched; nodes made on the way stay active.
            if (active.HasValue)
            {
                t.gameObject.SetActive(active.Value);
            }
            return t;
        }

        public static T At<T>(Transform parent, string path) where T : Component
        {
            // Get-or-add, so repeated calls on a path share one component.
            GameObject go = Node(parent, path).gameObject;
            T found = go.GetComponent<T>();
            return found != null ? found : go.AddComponent<T>();
        }

        public static Button ButtonAt(Transform parent, string path)
        {
            // ButtonDisable is pointed at this Button, and the label Text sits in a child named
            // Text.
            At<RectTransform>(parent, path);
            Button button = At<Button>(parent, path);
            At<ButtonDisable>(parent, path).buttonScript = button;
            At<Text>(button.transform, "Text");
            return button;
        }

        public static GameObject Off(string name, Transform parent = null)
        {
            // Made inactive before parenting, so components added before activation don't wake
            // early; a null parent leaves it at the root.
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(parent, false);
            return go;
        }

        public static void Load(string scene)
        {
            // LoadScene takes effect on the next frame, so one step runs before callers look at
            // the scene.
            SceneManager.LoadScene(scene);
            EngineLoop.Step();
        }

        /// <summary>
        /// The front end after login (the front_end scene's screen and modal) with what the scene has
        /// besides: the back-button handler and the screens it finds, the prompt popup (its buttons
        /// wired to DismissPopup), the ad timeout popup, the scene fader, the tutorial screen of the
        /// modal (UI_FrontEndModal), and the front end's singletons. The tutorial manager runs the
        /// tutorials only when asked.
        /// </summary>
        public static OpenFrontEndScreen FrontEnd(bool tutorials = false)
        {
            // Each singleton is built inactive and filled in before activation, so its Awake and
            // OnEnable see the lists already set.
            TransistionEditor editor = Off("TransistionEditor").AddComponent<TransistionEditor>();
            editor.m_scaleUIElementFrames = new List<UIKeyFrame>();
            editor.m_survivorEnterFrames = new List<UIKeyFrame>();
            editor.m_footerEnterFrames = new List<UIKeyFrame>();
            editor.m_buttonScaleAnimCurve = new AnimationCurve();
            editor.gameObject.SetActive(true);

            ItemIconFinder icons = Off("ItemIconFinder").AddComponent<ItemIconFinder>();
            icons.m_items = new List<SpriteItemIcon>();
            icons.m_passiveAbilities = new List<SpriteItemIcon>();
            icons.gameObject.SetActive(true);

            GameObject tutorial = Off("TutorialManager");
            tutorial.AddComponent<TutorialManager>().m_enabled = tutorials;
            tutorial.SetActive(true);
            new GameObject("GameplayStateManager").AddComponent<GameplayStateManager>();
            // Kept across scene loads, so a later Load does not destroy it.
            UnityEngine.Object.DontDestroyOnLoad(GameplayStateManager.Instance.gameObject);

            // The screen comes from the front_end scene loaded at login; only its missing parts
            // are added here.
            OpenFrontEndScreen screens = OpenFrontEndScreen.Instance;
            screens.greyscaleMat = new Material(Shader.Find("greyscale"));
            Transform ui = screens.transform;
            screens.m_crateHolder = Node(ui, "CrateHolder", false).gameObject;
            // Screen_Prompt is made inactive first, so its later children hang under a closed
            // screen.
            PromptScreen prompt = Node(ui, "Screen_Prompt", false).gameObject.AddComponent<PromptScreen>();
            At<Text>(ui, "Screen_Prompt/background_panel/info_panel/text_heading");
            At<Text>(ui, "Screen_Prompt/background_panel/info_panel/text_message");
            foreach (string button in new[] { "left_button", "center_button", "right_button" })
            {
                // Persistent listeners, like the scene's inspector wiring, so each of the three
                // prompt buttons closes the popup.
                UnityEventTools.AddPersistentListener(ButtonAt(ui, "Screen_Prompt/background_panel/navigation_panel/" + button).onClick, prompt.DismissPopup);
            }
            Node(ui, "Screen_Ad_Timeout", false);
            ButtonAt(ui, "Screen_Ad_Timeout/background_panel/navigation_panel/Button");
            At<Text>(ui, "Screen_Ad_Timeout/background_panel/info_panel/text_heading");
            At<Text>(ui, "Screen_Ad_Timeout/background_panel/info_panel/text_message");
            FrontEndScene.BackKey(ui);

            // FindObjectOfType sees only active objects, so the modal must be up.
            Transform modal = UnityEngine.Object.FindObjectOfType<FrontEndModal>().transform;
            Transform tutorialModal = Node(modal, "Screen_TutorialModal", false);
            At<RectTransform>(tutorialModal, "Main Panel");
            At<ScaleIn>(tutorialModal, "Main Panel");
            At<RectTransform>(tutorialModal, "Main Panel/MessageText");
            At<Text>(tutorialModal, "Main Panel/MessageText");
            ButtonAt(tutorialModal, "Main Panel/CancelButton");
            At<RectTransform>(tutorialModal, "Arrow");
            At<PositionAffector>(tutorialModal, "Arrow");
            Node(tutorialModal, "Background Overlay");
            // The TutorialScreen is added after its Main Panel, Arrow and overlay exist.
            At<TutorialScreen>(modal, "Screen_TutorialModal");
            Node(modal, "Screen_Store_Tutorial/iphone");
            Node(modal, "Screen_Store_Tutorial/ipad");
            // The two children are made first, which also makes the parent active; this third call
            // then switches the parent off.
            Node(modal, "Screen_Store_Tutorial", false);

            GameObject fader = Off("SceneFader");
            fader.AddComponent<FadeScript>().m_image = fader.AddComponent<RawImage>();
            screens.sceneFader = fader.AddComponent<SceneFader>();
            // Activated only once FadeScript has its image.
            fader.SetActive(true);
            // One frame so the new components run Start before the caller goes on.
            EngineLoop.Step();
            return screens;
        }

        /// <summary>A screen of the front end, inactive until opened, with the component it runs.</summary>
        public static T Screen<T>(string name) where T : Component
        {
            // Adds a new component on each call, even where the node already has one.
            return Node(OpenFrontEndScreen.Instance.transform, name, false).gameObject.AddComponent<T>();
        }

        /// <summary>The stage's UI root and upgrade screen as far as the tutorials use them.</summary>
        public static StageView Stage()
        {
            GameObject ui = new GameObject("UI");
            Node(ui.transform, "InfoPanel/RunPanelFrame/RunPanel/ContinueButton/Arrow", false);
            // Slots 1 to 5, each with an active has_survivor node and an inactive arrow carrying a
            // PositionAffector.
            for (int slot = 1; slot <= 5; slot++)
            {
                Node(ui.transform, "InfoPanel/SurvivorUpgradePanel/Layout/Panel/UpgradeFrame" + slot + "/has_survivor");
                Node(ui.transform, "InfoPanel/SurvivorUpgradePanel/Layout/Panel/UpgradeFrame" + slot + "/Arrow", false).gameObject.AddComponent<PositionAffector>();
            }
            GameObject uiManager = new GameObject("UIManager");
            // Disabled so its updates don't run; its fade points at a FadeScript on a child, and
            // the RawImage is added after.
            uiManager.AddComponent<UIManager>().enabled = false;
            uiManager.GetComponent<UIManager>().m_screenFade = At<FadeScript>(uiManager.transform, "fade");
            At<RawImage>(uiManager.transform, "fade");

            GameObject stage = Off("StageManager");
            StageView view = stage.AddComponent<StageView>();
            view.m_inGameHUD = Node(ui.transform, "In Game HUD").gameObject;
            foreach (string panel in new[] { "StageInfoPanel", "Abilities Bar", "DayProgressPanel", "CurrencyPanel" })
            {
                Node(view.m_inGameHUD.transform, panel);
            }
            GameObject camera = new GameObject("Main Camera");
            // The MainCamera tag lets Camera.main find it; the 2D raycaster sends pointer events
            // to 2D colliders.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<Physics2DRaycaster>();
            view.m_controlHUD = Node(ui.transform, "ControlHUD").gameObject;
            view.m_controlHUD.AddComponent<RectTransform>();
            view.m_controlHUD.AddComponent<FooterSlideAnim>();
            view.m_upgradeHUD = Node(ui.transform, "UpgradeHUD").gameObject;
            // At leaves the screen active on the way to its text; the next call then switches it
            // off.
            At<Text>(view.m_upgradeHUD.transform, "Screen_TutorialUpgrade/Main Panel/MessageText");
            Node(view.m_upgradeHUD.transform, "Screen_TutorialUpgrade", false);
            view.m_cratesButton = Node(ui.transform, "CratesButton", false).gameObject;
            view.m_cratesButton.AddComponent<Canvas>();
            view.m_fullOverlay = Node(ui.transform, "FullOverlay", false).gameObject;
            // Both stage components stay disabled so no stage updates run; the object is activated
            // once all fields are set.
            stage.AddComponent<StageManager>().enabled = false;
            view.enabled = false;
            stage.SetActive(true);
            return view;
        }

        public static TutorialScreen TutorialModal
        {
            // GameObject.Find finds only active objects, so the front end modal must be active;
            // transform.Find then reaches the tutorial screen even while it is inactive.
            get { return GameObject.Find("UI_FrontEndModal").transform.Find("Screen_TutorialModal").GetComponent<TutorialScreen>(); }
        }

        public static string Message(Component screen)
        {
            // Works for any screen laid out with Main Panel/MessageText, such as the tutorial
            // modal and Screen_TutorialUpgrade.
            return screen.transform.Find("Main Panel/MessageText").GetComponent<Text>().text;
        }

        public static string Text(string key)
        {
            // The game's text for a key, for comparing with shown messages.
            return TextTableManager.Instance.GetText(key);
        }
    }
}

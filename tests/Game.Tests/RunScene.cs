using System;
using System.Collections.Generic;
using System.Linq;
using MsgPack;
using PlaygroundServer;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Base of the run tests (team select, auto-play, abilities, gun upgrades, prestige): the scene
    /// builders a test registers are taken out again afterwards, so other tests load their own.
    /// </summary>
    public abstract class RunTest : EngineTest
    {
        public override void Dispose()
        {
            StagePlayScene.Close();
            RunScene.Unregister();
            Session.FreshSingletons();
            base.Dispose();
        }
    }

    /// <summary>
    /// What the run's scenes would hold (their content is not in the tree): team select, the stage
    /// scene's extra pieces over StagePlayScene, the front-end popups of a run and the base screen's
    /// prestige counter; and the returning player set on the server stand-in as a fixture.
    /// </summary>
    public static class RunScene
    {
        private static readonly Dictionary<string, Action<Scene>> s_previous = new Dictionary<string, Action<Scene>>();

        // Server fixture ------------------------------------------------------------------------


        /// <summary>
        /// Logs in a returning player past the tutorials with ann and bob unlocked (ann at the level
        /// that unlocks her active ability), then applies the test's own changes.
        /// </summary>
        public static void Returning(Action<PlayerRecord> change = null)
        {
            Session.LogIn();
            Change(p =>
            {
                p.Props["runs"] = 2;
                p.Props["tutorial"] = Map(new MessagePackObjectDictionary { { "van", true }, { "crate", true }, { "prestige", true } });
                Survivor(p, "ann")["unlocked"] = true;
                Survivor(p, "ann")["level_cl"] = 4;
                Survivor(p, "bob")["unlocked"] = true;
                if (change != null)
                {
                    change(p);
                }
            });
        }

        public static MessagePackObjectDictionary Survivor(PlayerRecord p, string id)
        {
            return p.Props["s_" + id].AsDictionary();
        }

        public static MessagePackObject Map(MessagePackObjectDictionary map)
        {
            return new MessagePackObject(map);
        }


        public static T Read<T>(Func<PlayerRecord, T> read)
        {
            lock (Session.Server.Store)
            {
                return read(Player);
            }
        }


        // Scene registry ------------------------------------------------------------------------

        public static void Register(string sceneName, Action<Scene> builder)
        {
            if (!s_previous.ContainsKey(sceneName))
            {
                Action<Scene> previous;
                SceneManager.SceneBuilders.TryGetValue(sceneName, out previous);
                s_previous[sceneName] = previous;
            }
            SceneManager.SceneBuilders[sceneName] = builder;
        }

        internal static void Unregister()
        {
            foreach (KeyValuePair<string, Action<Scene>> entry in s_previous)
            {
                if (entry.Value != null)
                {
                    SceneManager.SceneBuilders[entry.Key] = entry.Value;
                }
                else
                {
                    SceneManager.SceneBuilders.Remove(entry.Key);
                }
            }
            s_previous.Clear();
        }

        // Building blocks -----------------------------------------------------------------------

        public static GameObject Node(Transform parent, string path)
        {
            return StagePlayScene.Node(parent, path, true);
        }

        public static T At<T>(Transform parent, string path) where T : Component
        {
            GameObject go = Node(parent, path);
            T found = go.GetComponent<T>();
            return found != null ? found : go.AddComponent<T>();
        }

        /// <summary>A new root object, inactive until its scene is complete (Unity wakes a scene's objects once it is loaded).</summary>
        public static GameObject Off(string name)
        {
            GameObject go = StagePlayScene.Off(name);
            go.AddComponent<RectTransform>();
            return go;
        }

        static T Ensure<T>(string name, Action<T> setup = null) where T : Component
        {
            T found = UnityEngine.Object.FindObjectOfType<T>();
            if (found != null)
            {
                return found;
            }
            GameObject go = Off(name);
            UnityEngine.Object.DontDestroyOnLoad(go);
            T c = go.AddComponent<T>();
            if (setup != null)
            {
                setup(c);
            }
            go.SetActive(true);
            return c;
        }

        /// <summary>A sprite standing for an art asset of the scene.</summary>
        public static Sprite Art(string name)
        {
            Sprite sprite = (Sprite)Activator.CreateInstance(typeof(Sprite), true);
            sprite.name = name;
            return sprite;
        }

        /// <summary>The persistent front-end screen (made by the start's front_end scene).</summary>
        public static OpenFrontEndScreen Screens
        {
            get { return OpenFrontEndScreen.Instance; }
        }

        /// <summary>A popup of the front-end screen, made inactive under it where missing.</summary>
        public static GameObject Popup(string name)
        {
            Transform found = Screens.transform.Find(name);
            if (found != null)
            {
                return found.gameObject;
            }
            GameObject go = Node(Screens.transform, name);
            go.SetActive(false);
            return go;
        }

        public static bool IsOpen(string popup)
        {
            return Screens.IsScreenOpen(popup) && Screens.transform.Find(popup).gameObject.activeSelf;
        }

        /// <summary>The front-end screen's scene fader, as its prefab holds one.</summary>
        static void Fader()
        {
            if (Screens.sceneFader != null)
            {
                return;
            }
            GameObject go = Off("SceneFader");
            FadeScript fade = go.AddComponent<FadeScript>();
            fade.m_image = go.AddComponent<RawImage>();
            fade.m_image.color = fade.NormalColor;
            Screens.sceneFader = go.AddComponent<SceneFader>();
            go.transform.SetParent(Screens.transform, false);
            go.SetActive(true);
        }

        /// <summary>The managers of the front end that live across scenes.</summary>
        static void Persistent()
        {
            Fader();
            if (Screens.m_crateHolder == null)
            {
                Screens.m_crateHolder = Popup("CrateHolder");
            }
            Ensure<GameplayStateManager>("GameplayStateManager");
            Ensure<TutorialManager>("TutorialManager", t => t.m_enabled = false);
            Ensure<TournamentsManager>("TournamentsManager");
            Ensure<NotificationManager>("NotificationManager");
            TransistionEditor transitions = Ensure<TransistionEditor>("TransistionEditor", t =>
            {
                List<UIKeyFrame> frames = new List<UIKeyFrame> { new UIKeyFrame { time = 0.1f, value = Vector2.one } };
                t.m_footerEnterFrames = frames;
                t.m_scaleUIElementFrames = frames;
                t.m_survivorEnterFrames = frames;
            });
            if (transitions.m_buttonScaleAnimCurve == null)
            {
                transitions.m_buttonScaleAnimCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
            }
            if (AndroidBackButton.Instance == null)
            {
                FrontEndScene.BackKey(Screens.transform);
            }
        }

        // Team select ---------------------------------------------------------------------------

        public class TeamSelect
        {
            public TeamBuilder Builder;
            public SurvivorSort Roster;
            public List<TeamSlot> Slots = new List<TeamSlot>();
            public Button Start;

            /// <summary>The survivor's tile of the roster.</summary>
            public CharacterSelectButton Tile(string id)
            {
                return Roster.m_survivorList.Find(id).GetComponent<CharacterSelectButton>();
            }

            /// <summary>
            /// A finger drag of the survivor's tile up onto the slot: the drag begins on the tile,
            /// the pointer enters the slot, and a drop the slot refuses ends on the tile, whose
            /// copy glides back (the event system's calls). True when the slot took the survivor.
            /// </summary>
            public bool Drag(string id, int slot)
            {
                PointerEventData drag = new PointerEventData(EventSystem.current)
                {
                    pressPosition = new Vector2(100f, 100f),
                    position = new Vector2(100f, 180f),
                    dragging = true,
                };
                CharacterSelectButton tile = Tile(id);
                drag.pointerDrag = tile.gameObject;
                drag.hovered.Add(tile.gameObject);
                tile.OnBeginDrag(drag);
                if (drag.pointerDrag != tile.gameObject)
                {
                    return false;
                }
                Slots[slot].OnPointerEnter(drag);
                if (drag.pointerDrag == tile.gameObject)
                {
                    tile.OnEndDrag(drag);
                    Assert.True(EngineLoop.RunUntil(() => tile.canInteract, 300));
                    return false;
                }
                return true;
            }
        }

        /// <summary>Team select as it loads: the roster, five slots (0 = leader), the team builder and the run panel.</summary>
        public static TeamSelect BuildTeamSelect()
        {
            Persistent();
            TeamSelect scene = new TeamSelect();
            GameObject ui = Off("UI");
            ui.AddComponent<Canvas>();
            Node(ui.transform, "SurvivorIcons");

            GameObject tile = Node(Off("prefabs").transform, "survivor_button");
            At<Image>(tile.transform, "background");
            At<Image>(tile.transform, "Icon");
            At<Text>(tile.transform, "Name");
            tile.AddComponent<CharacterSelectButton>();
            GameObject roster = Node(ui.transform, "Roster");
            roster.SetActive(false);
            scene.Roster = roster.AddComponent<SurvivorSort>();
            scene.Roster.m_survivorIconPrefab = tile;
            scene.Roster.m_survivorList = Node(roster.transform, "List").transform;
            scene.Roster.m_uncommonBackground = Art("uncommon");
            scene.Roster.m_rareBackground = Art("rare");
            scene.Roster.m_superRareBackground = Art("super_rare");
            scene.Roster.m_epicBackground = Art("epic");

            GameObject team = Node(ui.transform, "Team");
            team.AddComponent<TeamSelectViewer>();
            for (int i = 0; i < 5; i++)
            {
                Transform slot = Node(team.transform, "slot_" + i).transform;
                foreach (string path in new[] { "has_survivor/survivor_frame", "has_survivor/skills_frame/ActiveAbilityIcon", "has_survivor/skills_frame/PassiveAbilityIcon" })
                {
                    At<Image>(slot, path);
                }
                At<ButtonDisable>(slot, "has_survivor/skills_frame/ActiveAbilityIcon");
                At<ButtonDisable>(slot, "has_survivor/skills_frame/PassiveAbilityIcon");
                At<Text>(slot, "has_survivor/survivor_frame/DMG_icon/Holder/DMG_text");
                At<Text>(slot, "has_survivor/survivor_frame/DMG_icon/Holder/DMG_mult");
                foreach (string path in new[] { "has_survivor/rank_frame", "no_survivor", "leader_outline", "puppet_anchor" })
                {
                    Node(slot, path);
                }
                slot.gameObject.AddComponent<SurvivorTeamSelect>().m_leader = i == 0;
                TeamSlot drop = At<TeamSlot>(slot, "drop");
                drop.m_arrow = Node(drop.transform, "arrow");
                scene.Slots.Add(drop);
            }

            GameObject builder = Node(ui.transform, "TeamBuilder");
            scene.Builder = builder.AddComponent<TeamBuilder>();
            scene.Builder.m_damageTextLabel = At<Text>(builder.transform, "damage");

            GameObject panel = Node(ui.transform, "RunPanel");
            panel.AddComponent<Image>();
            foreach (string path in new[] { "VanDistance", "RecordText", "CurrentDayText", "NextReward", "Frame" })
            {
                At<Image>(panel.transform, path);
            }
            foreach (string path in new[] { "Checkpoints/NoCheckpoints/Text", "Checkpoints/CurrentCheckpoint/Text", "Checkpoints/NextCheckpoint/Text", "ContinueButton/Text" })
            {
                At<Text>(panel.transform, path);
            }
            scene.Start = At<Button>(panel.transform, "ContinueButton");
            panel.AddComponent<RunPanel>();

            Popup("Screen_UpsellVanPrompt");
            ui.SetActive(true);
            roster.SetActive(true);
            return scene;
        }

        // The run ---------------------------------------------------------------------------------

        /// <summary>
        /// Starts a run with the team (the start request the run panel sends) and plays the stage
        /// scene up to its first pre-stage, the survivors' bundles delivered as they load.
        /// </summary>
        public static StagePlayScene StartRun(params string[] team)
        {
            return StartRun(0, team);
        }

        /// <summary>As StartRun, with starting coins: the van bonus the player watched an ad for.</summary>
        public static StagePlayScene StartRun(long coins, params string[] team)
        {
            if (coins > 0)
            {
                Change(p => p.Props["van_ad_bonus"] = coins);
            }
            Persistent();
            StagePlayScene.Current = null;
            StagePlayScene.Register();
            Action<Scene> stage = SceneManager.SceneBuilders[StagePlayScene.Name];
            Register(StagePlayScene.Name, s =>
            {
                stage(s);
                Extend(StagePlayScene.Current);
            });
            ServerRequestUtils.RequestStartRun(team.Select(id => new MessagePackObject(id)).ToList(), coins > 0);
            WaitFor(() => StagePlayScene.Current != null && SceneManager.GetActiveScene().name == StagePlayScene.Name);
            StagePlayScene.Current.ZombiePools();
            EngineLoop.Run(5);
            StagePlayScene.DeliverPuppets();
            WaitFor(() => StagePlayScene.Current.Stage.GetCurrentStateID() == StageFSM.StageStateID.K_PRE_STAGE);
            return StagePlayScene.Current;
        }

        /// <summary>
        /// What the stage scene holds beyond StagePlayScene for these jobs: the AI object with its
        /// upgrade and continue parts, the auto buttons and the flee button wired as the prefab wires
        /// them, the effects of the upgrade panels and the parts of the ability button prefab.
        /// </summary>
        static void Extend(StagePlayScene scene)
        {
            UnityEngine.Object.DestroyImmediate(scene.AI.gameObject);
            GameObject ai = StagePlayScene.Off("AI");
            scene.AI = ai.AddComponent<AIController>();
            ai.AddComponent<AIUpgrade>();
            ai.AddComponent<AIContinueRun>();
            ai.SetActive(true);

            // The auto buttons are in reach between days too (the view sets them up as the
            // upgrades show), so they sit on the control bar.
            StageView view = scene.Stage.GetStageView();
            view.m_autoPlayButtonInGame.transform.SetParent(view.m_controlHUD.transform, false);
            view.m_autoPlayPlusButtonInGame.transform.SetParent(view.m_controlHUD.transform, false);
            At<Text>(view.m_autoPlayButtonInGame.transform, "Label");
            AutoPlayButton auto = view.m_autoPlayButtonInGame.AddComponent<AutoPlayButton>();
            UnityEventTools.AddPersistentListener(view.m_autoPlayButtonInGame.GetComponent<Button>().onClick, auto.OnClick);
            AutoPlayPlusButton plus = view.m_autoPlayPlusButtonInGame.AddComponent<AutoPlayPlusButton>();
            UnityEventTools.AddPersistentListener(view.m_autoPlayPlusButtonInGame.GetComponent<Button>().onClick, plus.OnAutoPlayPlusClick);
            UnityEventTools.AddPersistentListener(view.m_fleeButton.onClick, scene.Stage.ShowPrestigeUI);

            foreach (StatUIScript stat in scene.Ui.GetComponentsInChildren<StatUIScript>(true))
            {
                stat.m_purchaseSFX = Node(stat.transform, "purchase_pfx");
                stat.m_damagePFX = Node(stat.transform, "damage_pfx");
                stat.m_purchaseSFX.AddComponent<ParticleSystem>();
                stat.m_purchaseSFX.SetActive(false);
                stat.m_damagePFX.SetActive(false);
                UnityEventTools.AddPersistentListener(stat.m_buttonPurchase.onClick, stat.OnClick);
            }

            // The button prefab is an asset: its copies come out active, the asset stays out of the scene.
            Transform button = ActiveAbilitiesManager.Instance.m_activeAbilityPrefab.transform;
            button.SetParent(StagePlayScene.Off("prefabs").transform, false);
            button.gameObject.SetActive(true);
            At<Image>(button, "Ability_Background");
            At<Image>(button, "Ability_Timer");
            At<Text>(button, "Ability_Text");
            At<Text>(button, "Ability_UnlockText");
            At<Text>(button, "Button/Text");
            Node(button, "Arrow");
        }

        /// <summary>The Auto+ purchase popup and the popup its purchase opens.</summary>
        public static AutoPlayPlusPopupScreen AutoPlusPopups()
        {
            GameObject popup = Popup("Screen_AutoPlayPlus");
            GameObject buy = Node(popup.transform, "Main Panel/navigation_panel/BuyButton");
            buy.AddComponent<ButtonDisable>().buttonScript = buy.AddComponent<Button>();
            At<Text>(buy.transform, "Text");
            At<Text>(popup.transform, "Main Panel/info_panel/text_message");
            Popup("Screen_AutoPlayPlusUnlocked");
            return popup.AddComponent<AutoPlayPlusPopupScreen>();
        }

        /// <summary>The ability button of the team slot, on the in-game ability bar.</summary>
        public static ActiveAbilityButton AbilityButton(int slot)
        {
            return StagePlayScene.Current.Ui.transform.Find("In Game HUD/Abilities Bar/AbilityBar/Ability Slots/" + slot).GetComponentInChildren<ActiveAbilityButton>();
        }

        /// <summary>
        /// The ability popup shows, its animation plays to its last state, which ends it, and the game
        /// goes on. The popup fades in and out in real time.
        /// </summary>
        public static void AbilityPopupEnds()
        {
            ActiveAbilityPopupController popup = UIManager.Instance.m_activeAbilityPopupController;
            WaitFor(() => popup.m_currentPopup != null, 2);
            WaitFor(() => !GameplayStateManager.Instance.Paused, 4);
        }

        /// <summary>The upgrade panel showing the survivor between days.</summary>
        public static StatUIScript UpgradePanel(string id)
        {
            return StagePlayScene.Current.Ui.GetComponentsInChildren<StatUIScript>().Single(s => s.GetSurvivorIdInFrame() == id);
        }

        // Prestige --------------------------------------------------------------------------------

        /// <summary>
        /// The front end's prestige popups: the prestige screen (its flee button wired to
        /// OnFleeClick as the prefab wires it), the double-medals upsell and the prompt (its buttons
        /// wired to DismissPopup).
        /// </summary>
        public static PrestigeScreen PrestigePopups()
        {
            GameObject popup = Popup("Screen_Prestige");
            Transform t = popup.transform;
            At<Text>(t, "PrestigeScreen/DayValue");
            At<Image>(t, "PrestigeScreen/bg_panel/backdrop");
            Node(t, "BottomPanel/PrestigeOptions");
            PrestigeScreen screen = popup.AddComponent<PrestigeScreen>();
            screen.m_cancelButton = At<Button>(t, "TopPanel/back_button").gameObject;
            screen.m_fleeButton = At<Button>(t, "BottomPanel/PrestigeOptions/PrestigeButton").gameObject;
            Node(screen.m_fleeButton.transform, "Arrow");
            UnityEventTools.AddPersistentListener(screen.m_fleeButton.GetComponent<Button>().onClick, screen.OnFleeClick);
            screen.m_watchFleeButton = At<Button>(t, "BottomPanel/PrestigeOptions/WatchButton").gameObject;
            screen.m_survivalValueText = At<Text>(t, "PrestigeScreen/survival");
            screen.m_bossValueText = At<Text>(t, "PrestigeScreen/boss");
            screen.m_totalText = At<Text>(t, "PrestigeScreen/total");
            screen.m_bonusValueText = At<Text>(t, "PrestigeScreen/bonus");
            screen.m_bonusVanSurvivalText = At<Text>(t, "PrestigeScreen/van_survival");
            screen.m_bonusVanBossText = At<Text>(t, "PrestigeScreen/van_boss");
            screen.m_wizard = Node(t, "PrestigeScreen/wizard");
            screen.m_footballer = Node(t, "PrestigeScreen/footballer");
            screen.m_vanBonusSurvival = Node(t, "PrestigeScreen/van_bonus_survival");
            screen.m_vanBonusBoss = Node(t, "PrestigeScreen/van_bonus_boss");

            GameObject upsell = Popup("Screen_UpsellPrestigePrompt");
            upsell.AddComponent<UpsellPrestigePromptScreen>().m_prestigeText = At<Text>(upsell.transform, "Main Panel/text");

            GameObject prompt = Popup("Screen_Prompt");
            At<Text>(prompt.transform, "background_panel/info_panel/text_heading");
            At<Text>(prompt.transform, "background_panel/info_panel/text_message");
            PromptScreen promptScreen = prompt.AddComponent<PromptScreen>();
            foreach (string button in new[] { "left_button", "right_button", "center_button" })
            {
                UnityEventTools.AddPersistentListener(At<Button>(prompt.transform, "background_panel/navigation_panel/" + button).onClick, promptScreen.DismissPopup);
                At<ButtonDisable>(prompt.transform, "background_panel/navigation_panel/" + button);
                At<Text>(prompt.transform, "background_panel/navigation_panel/" + button + "/Text");
            }
            return screen;
        }

        public class BaseScreen
        {
            public CoinDisplayScript Counter;
            public Transform Tokens;
        }

        /// <summary>
        /// The base screen the run ends in: its UI with the currency bar whose prestige counter
        /// the tokens fly to, and the prestige manager with the token and label prefabs of the
        /// Resources folder.
        /// </summary>
        public static BaseScreen BuildBaseScreen()
        {
            Resources.PrefabBuilders["prestige_token"] = () => Prefab("prestige_token", go =>
            {
                go.AddComponent<Image>();
                go.AddComponent<PrestigeReceive>();
            });
            Resources.PrefabBuilders["prestige_text"] = () => Prefab("prestige_text", go =>
            {
                go.AddComponent<Text>();
                go.AddComponent<PrestigeTokenReceiveText>();
            });
            BaseScreen scene = new BaseScreen();
            GameObject ui = Off("UI");
            ui.AddComponent<Canvas>();
            foreach (string panel in new[] { "ContextualContentPanel", "ControlPanelFrame", "RunPanelFrame" })
            {
                Node(ui.transform, panel);
            }
            At<Image>(ui.transform, "base_overlay").gameObject.SetActive(false);
            At<Animator>(ui.transform, "TopPanel/PrestigeCounter/Icon");
            scene.Counter = At<CoinDisplayScript>(ui.transform, "TopPanel");
            scene.Counter.m_presitageTokenCount = At<Text>(ui.transform, "TopPanel/PrestigeCounter/Text");

            GameObject prestige = Off("PrestigeManager");
            foreach (string child in new[] { "target", "source", "text_holder" })
            {
                Node(prestige.transform, child);
            }
            Node(prestige.transform, "source").SetActive(false);
            scene.Tokens = Node(prestige.transform, "holder").transform;
            prestige.AddComponent<PrestigeManager>();
            ui.SetActive(true);
            prestige.SetActive(true);
            return scene;
        }

        static GameObject Prefab(string name, Action<GameObject> parts)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.AddComponent<RectTransform>();
            parts(go);
            return go;
        }
    }
}

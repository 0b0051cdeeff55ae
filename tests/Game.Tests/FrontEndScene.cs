/*
 * Builds the game's front-end UI in code and seeds a returning player's record, so that tests can
 * drive the store, the crate opening, the survivor book, the van and the daily screens. A test
 * calls LogIn first to reach base_screen, then FrontEnd, then the screen builders it needs. The
 * builders all share the path helpers Node, At and ButtonAt, so each game lookup by path finds a
 * node at the same place a scene would hold it. Swap logs an undo in s_undo for every Resources
 * prefab or scene builder it replaces. Close, run from FrontEndTest.Dispose, replays those undos
 * newest first and destroys every root object. Press and Tap check that a control can be reached
 * before they fire it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MsgPack;
using PlaygroundServer;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Base of the front-end tests: the app closes after each (see FrontEndScene.Close).</summary>
    public abstract class FrontEndTest : EngineTest
    {
        public override void Dispose()
        {
            // Close comes before base.Dispose, so the screens are torn down and the swapped
            // builders restored before the base resets the engine.
            FrontEndScene.Close();
            base.Dispose();
        }
    }

    /// <summary>
    /// What the front-end scenes hold for the store and crate opening, the survivor book, the van
    /// and the daily screens (the scenes' content is not in the tree), and the player's standing set
    /// on the server stand-in as a fixture.
    /// </summary>
    public static class FrontEndScene
    {
        /// <summary>
        /// One entry per Swap call, each putting one builder entry back as it was. Replaying them
        /// in reverse undoes nested swaps correctly. Example: Swap "x" from A to B, then from B to
        /// C; the second undo restores B, then the first restores A.
        /// </summary>
        private static readonly List<Action> s_undo = new List<Action>();
        /// <summary>
        /// The inactive holder of every prefab, made on the first Prefab call and shared by all
        /// later ones.
        /// </summary>
        private static GameObject s_prefabs;

        // Player fixture ------------------------------------------------------------------------

        /// <summary>
        /// A returning player past the tutorials with Bob unlocked (and the notification question
        /// answered): a new guest given that standing on the server, then the app started again,
        /// which takes the player to the base screen.
        /// </summary>
        public static void LogIn(int gems = 20, long tokens = 0, Action<PlayerRecord> more = null)
        {
            // The player record is changed only while the server store's lock is held.
            Session.LogIn();
            lock (Session.Server.Store)
            {
                // The gems argument becomes Player.Meta, and tokens becomes prestige_tokens; with
                // the defaults that is 20 and 0.
                Player.Meta = gems;
                Player.Props["prestige_tokens"] = tokens;
                Player.Props["runs"] = 1;
                Player.Props["tutorial"] = Map(("van", true), ("crate", true), ("prestige", true));
                // Survivor(true) gives s_bob an unlocked record at level 0 and rank 0.
                Player.Props["s_bob"] = Survivor(true);
                // more runs last, still under the lock, so a test can override any default set
                // above.
                more?.Invoke(Player);
            }
            // Written before Relaunch, so the restarted app reads it.
            PlayerPrefs.SetInt("local_notification", 1);
            Session.Relaunch();
            // Both conditions are required: the scene name alone can be base_screen before
            // GameAppStateManager has its AnnoucementManager.
            WaitFor(() => SceneManager.GetActiveScene().name == "base_screen" && GameAppStateManager.Instance.AnnoucementManager != null);
        }

        public static MessagePackObject Map(params (string key, MessagePackObject value)[] entries)
        {
            // Each pair is assigned through the indexer, so a later duplicate key overwrites an
            // earlier one. Example: Map(("van", true)) gives the map {"van": true}.
            MessagePackObjectDictionary map = new MessagePackObjectDictionary();
            foreach (var entry in entries)
            {
                map[entry.key] = entry.value;
            }
            return new MessagePackObject(map);
        }

        public static MessagePackObject Survivor(bool unlocked, int level = 0, int rank = 0)
        {
            // rank_cl and level_cl come from the arguments; level_uc is fixed at 1, and both
            // Passive and Active are {cl: 0, uc: 1}.
            return Map(("unlocked", unlocked), ("rank_cl", rank), ("level_cl", level), ("level_uc", 1),
                ("Passive", Map(("cl", 0), ("uc", 1))), ("Active", Map(("cl", 0), ("uc", 1))));
        }


        /// <summary>A button press as the player makes it: only an interactable, shown button reacts.</summary>
        public static void Press(Button button)
        {
            // All three conditions must hold: the button is interactable, the component is
            // enabled, and its object is active in the hierarchy. A failed check names the button.
            // Invoke then runs the persistent listeners that ButtonAt wired as well as any added
            // at run time.
            Assert.True(button.interactable && button.enabled && button.gameObject.activeInHierarchy, button.name + " can't be pressed");
            button.onClick.Invoke();
        }

        /// <summary>A tap on a 2D object as the player makes it: only a shown object whose collider the main camera's 2D raycaster can hit gets the click.</summary>
        public static void Tap(GameObject target)
        {
            // Needs Camera.main, which FrontEnd makes, and an EventTrigger on the target, which
            // TapAt adds. The click is handed straight to the trigger with a fresh
            // PointerEventData on EventSystem.current.
            Assert.True(Camera.main.GetComponent<Physics2DRaycaster>().enabled && target.GetComponent<Collider2D>().enabled && target.activeInHierarchy, target.name + " can't be tapped");
            target.GetComponent<EventTrigger>().OnPointerClick(new PointerEventData(EventSystem.current));
        }

        // Scene building ------------------------------------------------------------------------

        /// <summary>Gives a prefab of Resources or a scene its builder (null: none) until Close.</summary>
        public static void Swap<T>(Dictionary<string, T> builders, string name, T builder) where T : class
        {
            T old;
            // The old value is captured before removal, so the undo can restore it.
            bool had = builders.TryGetValue(name, out old);
            // The undo first removes whatever the name holds at that point, then puts the old
            // builder back only if there was one, so a name that had no builder has none again
            // afterwards.
            s_undo.Add(() => { builders.Remove(name); if (had) { builders[name] = old; } });
            builders.Remove(name);
            // A null builder leaves the name with no builder until Close; VanScene does this for
            // game_master.
            if (builder != null)
            {
                builders[name] = builder;
            }
        }

        /// <summary>
        /// The app closing: every object gets OnDisable and OnDestroy, so no screen is left listening to
        /// the player and tuning events (which outlive the engine reset); the builders given are taken back.
        /// </summary>
        public static void Close()
        {
            // Reverse works on a copy, and ToList fixes that copy before any undo runs. The list
            // is then cleared so the next test starts with no undos.
            s_undo.AsEnumerable().Reverse().ToList().ForEach(undo => undo());
            s_undo.Clear();
            // Only root objects are destroyed; destroying a root with DestroyImmediate takes its
            // children with it.
            foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(go => go != null && go.transform.parent == null))
            {
                UnityEngine.Object.DestroyImmediate(go);
            }
        }

        /// <summary>The UI object at the path below the parent, made where missing.</summary>
        public static Transform Node(Transform parent, string path)
        {
            Transform t = parent;
            // Splits the path on '/' and walks it one name at a time. Example: Node(ui, "a/b")
            // makes a and b on the first call, and finds both without making anything on the
            // second.
            foreach (string name in path.Split('/'))
            {
                // With a null parent the first name is never looked up, so a new root is made each
                // time.
                Transform child = t != null ? t.Find(name) : null;
                if (child == null)
                {
                    child = new GameObject(name).AddComponent<RectTransform>();
                    // Passing false keeps the local values rather than the world position.
                    child.SetParent(t, false);
                }
                t = child;
            }
            return t;
        }

        /// <summary>The component at the path, added where missing.</summary>
        public static T At<T>(Transform parent, string path) where T : Component
        {
            GameObject go = Node(parent, path).gameObject;
            // A component already on the node is reused, so repeated At calls on one path share
            // one component. Add, TopPanel and CrateUpsell rely on this.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>
        /// Makes nodes that the game's code only has to find; their components are not kept.
        /// </summary>
        private static void Add<T>(Transform parent, params string[] paths) where T : Component
        {
            foreach (string path in paths)
            {
                At<T>(parent, path);
            }
        }

        /// <summary>The button at the path, its OnClick list holding onClick (when given) as the scene or prefab wires it.</summary>
        public static Button ButtonAt(Transform parent, string path, UnityAction onClick = null)
        {
            Button button = At<Button>(parent, path);
            // The ButtonDisable on the same node is pointed at this button.
            At<ButtonDisable>(parent, path).buttonScript = button;
            if (onClick != null)
            {
                // A persistent listener, as a saved OnClick list holds. Calling ButtonAt twice on
                // one path with a listener would add that listener twice.
                UnityEventTools.AddPersistentListener(button.onClick, onClick);
            }
            return button;
        }

        /// <summary>The event trigger at the path, its pointer click entry holding onTap as the scene or prefab wires it.</summary>
        private static void TapAt(Transform parent, string path, UnityAction onTap)
        {
            // A new pointer-click entry is appended on each call, so two calls on one path would
            // fire two callbacks per click.
            EventTrigger.Entry click = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            UnityEventTools.AddPersistentListener(click.callback, onTap);
            At<EventTrigger>(parent, path).triggers.Add(click);
        }

        public static GameObject Root(string name)
        {
            GameObject go = new GameObject(name);
            // Created inactive, so Unity runs no Awake or OnEnable on the components added
            // afterwards until the caller activates the object, as Giver and Loot do.
            go.SetActive(false);
            return go;
        }

        /// <summary>A front-end popup, inactive until opened.</summary>
        public static GameObject Popup(Transform screens, string name)
        {
            GameObject popup = Root(name);
            // The RectTransform is added before parenting, so the popup sits in the UI tree as a
            // UI object.
            popup.AddComponent<RectTransform>();
            popup.transform.SetParent(screens, false);
            return popup;
        }

        /// <summary>A prefab the scene refers to: active itself, as prefab assets are, under an inactive holder.</summary>
        public static GameObject Prefab(string name)
        {
            // The holder is made only once it reads as null.
            if (s_prefabs == null)
            {
                s_prefabs = Root("Prefabs");
            }
            // Node makes the prefab active, but under the inactive holder it stays inactive in the
            // hierarchy. Asking for one name twice returns the same node.
            return Node(s_prefabs.transform, name).gameObject;
        }

        /// <summary>A sprite standing for an art asset.</summary>
        public static Sprite Art(string name)
        {
            // Uses CreateInstance with nonPublic set to true, so a constructor that is not public
            // can be reached. The name is set so the sprite can be told apart from others.
            Sprite sprite = (Sprite)Activator.CreateInstance(typeof(Sprite), true);
            sprite.name = name;
            return sprite;
        }

        /// <summary>An icons prefab of Resources (survivor poses, van module icons).</summary>
        private static void IconsPrefab(string name)
        {
            // Each time the builder runs it makes a fresh inactive root with empty icon and rarity
            // lists. survivor_hero_poses and van_module_icons both get a VanModuleIcons.
            Swap(Resources.PrefabBuilders, name, () =>
            {
                VanModuleIcons icons = Root(name).AddComponent<VanModuleIcons>();
                icons.m_icons = new List<SpriteItemIcon>();
                icons.m_rarity = new List<SpriteItemIcon>();
                return icons.gameObject;
            });
        }

        // The front end -------------------------------------------------------------------------

        /// <summary>
        /// The front end of the base screen: the front_end scene's screen and modal (after login), with
        /// the prompt popup (its buttons wired to DismissPopup), the popups the back button handler
        /// looks up, the main camera and the front end's singletons.
        /// </summary>
        public static OpenFrontEndScreen FrontEnd()
        {
            GameObject camera = new GameObject("Main Camera");
            // The tag is what lets Camera.main find it; Tap checks the Physics2DRaycaster.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<Physics2DRaycaster>();
            camera.AddComponent<UnityStandardAssets.ImageEffects.SurvivorBookGrayscale>();

            TransistionEditor editor = Root("TransistionEditor").AddComponent<TransistionEditor>();
            // All three frame lists share one empty list, and on the next two lines every scale
            // field shares one UIScaleData, so a change made through one field shows in the
            // others.
            editor.m_scaleUIElementFrames = editor.m_survivorEnterFrames = editor.m_footerEnterFrames = new List<UIKeyFrame>();
            editor.m_buttonScaleAnimCurve = new AnimationCurve();
            editor.m_topLeftPanelScale = editor.m_topRightPanelScale = editor.m_survivorFrameScale = editor.m_survivorBook = new UIScaleData();
            editor.m_survivorBookBG = editor.m_survivorPanelScale = editor.m_teamSelectPanelScale = editor.m_crateInfoPanelScale = new UIScaleData();
            // Activated only after its fields are set, and before CameraManager is added to the
            // camera.
            editor.gameObject.SetActive(true);
            camera.AddComponent<CameraManager>();

            ItemIconFinder icons = Root("ItemIconFinder").AddComponent<ItemIconFinder>();
            // One empty list is shared by items, active abilities and passive abilities, set
            // before the object is activated.
            icons.m_items = icons.m_activeAbilities = icons.m_passiveAbilities = new List<SpriteItemIcon>();
            icons.gameObject.SetActive(true);
            new GameObject("TutorialManager").AddComponent<TutorialManager>();
            // Made only when no NotificationManager instance exists, so an existing one is not
            // duplicated.
            if (NotificationManager.Instance == null)
            {
                new GameObject("NotificationManager").AddComponent<NotificationManager>();
            }

            // The modal canvas under the name the game looks it up by.
            UnityEngine.Object.FindObjectOfType<FrontEndModal>().name = "UI_FrontEndModal";
            // Needs the OpenFrontEndScreen that the loaded base scene holds; every popup below is
            // parented under its transform.
            OpenFrontEndScreen screens = OpenFrontEndScreen.Instance;
            Transform ui = screens.transform;
            screens.greyscaleMat = new Material(Shader.Find("greyscale"));
            // An empty placeholder for now; Loot later points m_crateHolder at its own Crate node.
            screens.m_crateHolder = Popup(ui, "CrateHolder");
            PromptScreen prompt = Popup(ui, "Screen_Prompt").AddComponent<PromptScreen>();
            Add<Text>(ui, "Screen_Prompt/background_panel/info_panel/text_heading", "Screen_Prompt/background_panel/info_panel/text_message");
            foreach (string button in new[] { "left_button", "center_button", "right_button" })
            {
                // Each of the three navigation buttons gets DismissPopup as a persistent listener
                // and its own Text child.
                UnityEventTools.AddPersistentListener(ButtonAt(ui, "Screen_Prompt/background_panel/navigation_panel/" + button).onClick, prompt.DismissPopup);
                At<Text>(ui, "Screen_Prompt/background_panel/navigation_panel/" + button + "/Text");
            }
            // Runs after Screen_Prompt exists, so BackKey keeps this prompt instead of making an
            // empty one.
            BackKey(ui);
            return screens;
        }

        /// <summary>
        /// The back key handler on the front-end screen, with the screens it looks up there (each made
        /// inactive where missing): the treasure zombie's upsell and reward prompts as their prefabs hold them.
        /// </summary>
        public static void BackKey(Transform ui)
        {
            foreach (string popup in new[] { "Screen_TutorialBackButton", "Screen_ExitGamePrompt", "Screen_Prestige", "Screen_Prompt", "Screen_Ad_Timeout", "Screen_RatePrompt", "Screen_UpsellCratePrompt", "Screen_UpsellVanPrompt", "Screen_UpsellPrestigePrompt" })
            {
                // Only missing popups are made, so any popup built earlier keeps its content.
                if (ui.Find(popup) == null)
                {
                    Popup(ui, popup);
                }
            }
            // The buttons on those popups that the back key handler presses or checks.
            Add<Button>(ui, "Screen_Prestige/TopPanel/back_button", "Screen_Ad_Timeout/background_panel/navigation_panel/Button", "Screen_Prestige/BottomPanel/PrestigeOptions/PrestigeButton", "Screen_Prompt/background_panel/navigation_panel/right_button", "Screen_RatePrompt/background_panel/navigation_panel/right_button");

            // The popup is made without checking for an existing one, so BackKey should run once
            // per front end.
            UpsellTreasureZombiePromptScreen upsell = Popup(ui, "Screen_UpsellTreasureZombiePrompt").AddComponent<UpsellTreasureZombiePromptScreen>();
            Transform t = upsell.transform;
            upsell.m_titleText = At<Text>(t, "Main Panel/TitleText");
            upsell.m_watchText = At<Text>(t, "Main Panel/WatchText");
            upsell.m_baseCoinsText = At<Text>(t, "Main Panel/BaseCoinsText");
            upsell.m_coinsImage = Node(t, "Main Panel/coins").gameObject;
            upsell.m_diamondsImage = Node(t, "Main Panel/gems").gameObject;
            Add<Text>(t, "Main Panel/UpgradeNowText", "Main Panel/UpgradeButton/Text", "Main Panel/CancelButton/Text");
            // watchAdButton gets WatchAd as its persistent OnClick.
            upsell.watchAdButton = ButtonAt(t, "Main Panel/UpgradeButton", upsell.WatchAd);
            // Its call passes the default true, an argument the engine stand-in's persistent calls don't carry.
            ButtonAt(t, "Main Panel/CancelButton").onClick.AddListener(() => upsell.CancelUpsell());
            // The reward prompt after the ad: a text for the currency bonus, and an ok button
            // wired to DismissPrompt.
            TreasureZombieAdReturnPrompt reward = Popup(ui, "Screen_UpsellTreasureZombieResume").AddComponent<TreasureZombieAdReturnPrompt>();
            reward.m_currencyBonusText = At<Text>(reward.transform, "Main Panel/Text");
            reward.m_okBtn = ButtonAt(reward.transform, "Main Panel/CancelButton", reward.DismissPrompt).gameObject;

            // Added last, once every screen it looks up is in place.
            ui.gameObject.AddComponent<AndroidBackButton>();
        }

        /// <summary>The front end's top panel with the gem counter (where reward animations land).</summary>
        public static CoinDisplayScript TopPanel(OpenFrontEndScreen screens)
        {
            // Through At, each call returns the same CoinDisplayScript, so Daily and Achievements
            // share one top panel.
            CoinDisplayScript top = At<CoinDisplayScript>(screens.transform, "TopPanel");
            top.m_premiumCoinCount = At<Text>(screens.transform, "TopPanel/gems");
            return top;
        }

        /// <summary>The gem reward animation with its pool template and wallet target.</summary>
        public static DiamondGiver Giver()
        {
            // Every call makes a new root. The children are made before activation: the wallet
            // icon the gems fly to, and a gem template holding an Image and a CurrencyObject.
            GameObject giver = Root("DiamondGiver");
            Add<RectTransform>(giver.transform, "TopPanel/PremiumCounter/Icon");
            Add<Image>(giver.transform, "holder/gem");
            Add<CurrencyObject>(giver.transform, "holder/gem");
            DiamondGiver diamonds = giver.AddComponent<DiamondGiver>();
            giver.SetActive(true);
            return diamonds;
        }

        // Crates and store ----------------------------------------------------------------------

        /// <summary>The crate store popup (Screen_CrateStore) with its crate and gem tabs and item prefab.</summary>
        public static StoreScreen Store(OpenFrontEndScreen screens)
        {
            Transform root = Popup(screens.transform, "Screen_CrateStore").transform;
            StoreScreen store = root.gameObject.AddComponent<StoreScreen>();
            // Each tab is the transform of its scroll view; the content node under it is where
            // items are listed.
            store.m_crateTab = At<ScrollRect>(root, "Crate Scroll View").transform;
            store.m_crateScrollViewContent = Node(root, "Crate Scroll View/Content");
            store.m_crateTabHighlight = Node(root, "CrateViewPanel/CratesButton/Highlight").gameObject;
            store.m_premiumTab = At<ScrollRect>(root, "Premium Scroll View").transform;
            store.m_premiumScrollViewContent = Node(root, "Premium Scroll View/Content");
            store.m_premiumTabHighlight = Node(root, "CrateViewPanel/DiamondsButton/Highlight").gameObject;
            Add<Text>(root, "Premium Scroll View/unavailable_panel/info_panel/text_heading", "Premium Scroll View/unavailable_panel/info_panel/text_message");
            ButtonAt(root, "CrateViewPanel/CratesButton/Background");
            ButtonAt(root, "CrateViewPanel/DiamondsButton/Background");
            // The back button is the back_button node, which is the Arrow's parent.
            store.m_backButton = Node(root, "back_button/Arrow").parent.gameObject;
            // Five art sprites, in this order: three crates, then two gem packs.
            store.m_icons = new[] { "crate_wood", "crate_metal", "crate_gold", "gems_small", "gems_large" }.Select(Art).ToList();
            store.m_coinDisplayScript = At<CoinDisplayScript>(root, "TopPanel");
            store.m_coinDisplayScript.m_premiumCoinCount = At<Text>(root, "TopPanel/gems");

            // A single StoreItem prefab with every part the item's code assigns. Its buy and free
            // buttons both call OnClickPurchase.
            GameObject prefab = Prefab("StoreItem");
            StoreItem item = prefab.AddComponent<StoreItem>();
            Transform t = prefab.transform;
            item.m_backgroundImage = At<Image>(t, "DisplayButton");
            Add<Button>(t, "DisplayButton");
            Add<RectTransform>(t, "DisplayButton/item_icon", "purchase/under_frame", "tutorial_arrow");
            item.m_icon = At<Image>(t, "icon").gameObject;
            item.m_displayName = At<Text>(t, "name");
            item.m_displaySubtitle = At<Text>(t, "subtitle");
            item.m_purchaseButton = Node(t, "purchase").gameObject;
            item.m_currencyIcon = At<Image>(t, "purchase/currency_icon").gameObject;
            item.m_displayPrice = At<Text>(t, "purchase/price");
            item.m_iapPrice = At<Text>(t, "purchase/iap_price");
            item.m_buyButton = ButtonAt(t, "purchase/buy_button", item.OnClickPurchase).gameObject;
            item.m_freeButton = ButtonAt(t, "free_button", item.OnClickPurchase).gameObject;
            item.m_tutorialArrow = Node(t, "tutorial_arrow").gameObject;
            item.m_promoInfoLabel = At<Text>(t, "promo");
            // Items and billboards are both made from this one prefab.
            store.m_itemPrefab = store.m_billboardPrefab = prefab;
            screens.m_crateStore = store;
            return store;
        }

        /// <summary>The store item listed under the name.</summary>
        public static StoreItem Item(Transform content, string name)
        {
            // Inactive items are searched too. Single throws when no item, or more than one, shows
            // the name.
            return content.GetComponentsInChildren<StoreItem>(true).Single(item => item.m_displayName.text == name);
        }

        /// <summary>
        /// The crate opening (LootManager: the crate and six cards, each tapped through its event
        /// trigger, the confirm button, the tutorial prompts), the prestige token giver, and the crate
        /// art and survivor poses of Resources.
        /// </summary>
        public static LootManager Loot(OpenFrontEndScreen screens)
        {
            IconsPrefab("survivor_hero_poses");
            Swap(Resources.PrefabBuilders, "crate_icons", () =>
            {
                CrateAssets art = Root("crate_icons").AddComponent<CrateAssets>();
                // Three crate types, each with four sprites named after the type; the count icons
                // are x1, x2 and x3.
                art.m_icons = new[] { "wood", "metal", "gold" }.Select(type => new CrateIcons { m_type = type, m_top = Art(type), m_back = Art(type), m_left = Art(type), m_right = Art(type) }).ToList();
                art.m_countIcons = new[] { "x1", "x2", "x3" }.Select(Art).ToList();
                return art.gameObject;
            });

            GameObject root = Root("LootManager");
            Transform t = root.transform;
            // The CrateScreen sits on FadeCanvas; its crate, objects and info canvas, and the fade
            // with its RawImage, are set on the lines below.
            CrateScreen crateScreen = At<CrateScreen>(t, "FadeCanvas");
            Add<Canvas>(t, "FadeCanvas", "FadeCanvas/objects", "InfoCanvas");
            crateScreen.m_crate = Node(t, "FadeCanvas/crate").gameObject;
            crateScreen.m_crateObjects = Node(t, "FadeCanvas/objects").gameObject;
            crateScreen.m_infoCanvas = Node(t, "InfoCanvas").gameObject;
            crateScreen.m_fade = At<FadeScript>(t, "FadeCanvas/fade");
            crateScreen.m_fade.m_image = At<RawImage>(t, "FadeCanvas/fade");
            screens.m_crateScreen = crateScreen;
            // Replaces the placeholder holder set in FrontEnd with this Crate node.
            screens.m_crateHolder = Node(t, "Crate").gameObject;

            Add<Animator>(t, "Crate/crate_controller/crate", "Crate/crate_controller/crate/inside");
            Add<BoxCollider2D>(t, "Crate/crate_controller/crate");
            // The crate gets animators, a collider for the raycaster, and its CrateTap.OnTap wired
            // to the event trigger.
            TapAt(t, "Crate/crate_controller/crate", At<CrateTap>(t, "Crate/crate_controller/crate").OnTap);
            // Range(0, 4) gives the sprite nodes crate_0 to crate_3.
            Add<SpriteRenderer>(t, Enumerable.Range(0, 4).Select(i => "Crate/crate_controller/crate/crate_" + i).ToArray());
            // Cards 0 to 5. Each card has three animators: CardTurn on the card, CardBadge on
            // hero/unlocked and CardPlace on scale. It also has a collider, and a tap that goes to
            // its CrateCard.
            for (int i = 0; i < 6; i++)
            {
                string card = "Crate/crate_objects/card_" + i;
                Animators.Add(Node(t, card).gameObject, Animators.CardTurn());
                Animators.Add(Node(t, card + "/hero/unlocked").gameObject, Animators.CardBadge());
                Animators.Add(Node(t, card + "/scale").gameObject, Animators.CardPlace());
                Add<SpriteRenderer>(t, card + "/hero", card + "/hero/count", card + "/scale");
                Add<BoxCollider2D>(t, card);
                TapAt(t, card, At<CrateCard>(t, card).OnTap);
            }
            // The confirm button is wired to nothing here.
            ButtonAt(t, "InfoCanvas/confirm_button");
            Add<RectTransform>(t, "InfoCanvas/Arrow", "InfoCanvas/confirm_button/UnlockArrow", "InfoCanvas/Screen_TutorialSurvivor", "InfoCanvas/Screen_TutorialCrateOpen", "InfoCanvas/Screen_CrateOpen/iphone", "InfoCanvas/Screen_CrateOpen/ipad");

            GameObject giver = Root("PrestigeGiver");
            Add<PrestigeCrate>(giver.transform, "holder/token");
            Add<Image>(giver.transform, "holder/token");
            // The token template starts inactive.
            Node(giver.transform, "holder/token").gameObject.SetActive(false);
            Add<RectTransform>(giver.transform, "source", "TopPanel/PrestigeCounter/Icon");
            Add<Text>(giver.transform, "TopPanel/PrestigeCounter/Text", "prestige_label");
            At<FadeScript>(giver.transform, "Overlay").m_image = At<RawImage>(giver.transform, "Overlay");
            // Activated after its children exist, so the giver finds them.
            giver.SetActive(true);

            LootManager loot = root.AddComponent<LootManager>();
            // The banner a super rare or epic card shows as it turns.
            loot.rarityPrefab = Prefab("rarity_banner");
            Add<Text>(loot.rarityPrefab.transform, "ability_title", "ability_info");
            Add<Image>(loot.rarityPrefab.transform, "ability_image");
            // The PrestigeGiver is added to the already active giver root, then initialized.
            loot.prestigeGiver = giver.AddComponent<PrestigeGiver>();
            // As GameAppStateManager does once front_end has loaded.
            loot.prestigeGiver.Initialize();
            loot.infoCanvas = crateScreen.m_infoCanvas;
            // Activated last, after every field the LootManager reads has been set.
            root.SetActive(true);
            return loot;
        }

        /// <summary>The crate upsell prompt (Screen_UpsellCratePrompt) that a free crate opens.</summary>
        public static UpsellPromptScreen CrateUpsell(OpenFrontEndScreen screens)
        {
            // Through At, this reuses the Screen_UpsellCratePrompt that BackKey made, when it
            // exists, instead of making another.
            UpsellPromptScreen upsell = At<UpsellPromptScreen>(screens.transform, "Screen_UpsellCratePrompt");
            upsell.watchAdButton = ButtonAt(upsell.transform, "watch_ad_button");
            return upsell;
        }

        /// <summary>Opens the crate shown: a tap on it, a tap on each card once it is in place (its turn ends in its reveal), then confirm until it closes.</summary>
        public static void OpenCrate(LootManager loot)
        {
            // The expected count comes from the first crate in the list; 3 items means 3 cards.
            int cards = GameAppStateManager.Instance.m_crate.CrateList[0].itemList.Count;
            Button confirm = loot.transform.Find("InfoCanvas/confirm_button").GetComponent<Button>();
            Tap(loot.transform.Find("Crate/crate_controller/crate").gameObject);
            // Without includeInactive only active cards are counted, so the number of active cards
            // must equal the number of items.
            CrateCard[] shown = loot.GetComponentsInChildren<CrateCard>();
            Assert.Equal(cards, shown.Length);
            foreach (CrateCard card in shown)
            {
                // Confirm must stay hidden until the last card has been handled.
                Assert.False(confirm.gameObject.activeSelf);
                // The card is tapped once its place animation has it in position and no rarity banner is up.
                WaitFor(() => card.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("shown") && !loot.animActive);
                Tap(card.gameObject);
            }
            WaitFor(() => confirm.gameObject.activeSelf);
            // Press asserts on each pass, so the test fails if confirm becomes unusable while a
            // crate is still shown.
            while (GameAppStateManager.Instance.IsShowingCrate)
            {
                Press(confirm);
            }
        }

        // Survivor book -------------------------------------------------------------------------

        public const string Skills = "survivor_book_panel/book_panel/skills_panel/";
        public const string SurvivorPanel = "survivor_book_panel/book_panel/survivor_panel/bg/";

        /// <summary>
        /// The survivor book popup (Screen_SurvivorUpgrades): the roster (SurvivorSort) with its sort
        /// button, and the page (SurvivorStatManager) with its rank, level, active and passive panels.
        /// </summary>
        public static SurvivorStatManager Book(OpenFrontEndScreen screens)
        {
            Transform popup = Popup(screens.transform, "Screen_SurvivorUpgrades").transform;
            // The roster icon prefab: a button, a SurvivorButtonIcon, two images and a name.
            GameObject icon = Prefab("SurvivorIcon");
            icon.AddComponent<Button>();
            icon.AddComponent<SurvivorButtonIcon>();
            Add<Image>(icon.transform, "background", "Icon");
            Add<Text>(icon.transform, "Name");
            SurvivorSort sort = At<SurvivorSort>(popup, "roster");
            sort.m_scrollRect = At<ScrollRect>(popup, "roster/scroll");
            sort.m_survivorList = Node(popup, "roster/scroll/list");
            sort.m_survivorIconPrefab = icon;
            sort.m_uncommonBackground = Art("uncommon");
            sort.m_rareBackground = Art("rare");
            sort.m_superRareBackground = Art("super_rare");
            sort.m_epicBackground = Art("epic");
            Add<Text>(popup, "sort_button/Text");
            Button sortButton = At<Button>(popup, "sort_button");
            // The sort button's persistent OnClick goes to the SurvivorSortButton on the same
            // node.
            UnityEventTools.AddPersistentListener(sortButton.onClick, At<SurvivorSortButton>(popup, "sort_button").OnSurvivorSortButtonClicked);

            Transform screen = Node(popup, "book/upgrade_screen");
            string panel = SurvivorPanel;
            Add<Text>(screen, panel + "frame_bg/name", panel + "frame_bg/survivor_tag", panel + "frame_bg/DMG_icon/Holder/DMG_text", panel + "frame_bg/DMG_icon/Holder/DMG_mult",
                panel + "manual_panel/rank_slider/Fill Area/Text", panel + "toggle_button/Text", panel + "star_panel/upgrade_rank_button/Text",
                "survivor_book_panel/book_panel/bio_panel/bio_body", "survivor_book_panel/book_panel/bio_panel/bio_heading");
            // Three images, plus star_0 to star_4 from Range(0, 5).
            Add<Image>(screen, new[] { panel + "frame_bg", panel + "manual_panel/token_bg", panel + "manual_panel/token_icon" }.Concat(Enumerable.Range(0, 5).Select(i => panel + "star_panel/star_lord/star_" + i)).ToArray());
            Add<RectTransform>(screen, panel + "frame_bg/portrait_anchor", panel + "frame_bg/survivor_upgrade_pfx", panel + "star_panel/upgrade_rank_button/Badge");
            Add<Slider>(screen, panel + "manual_panel/rank_slider");
            ButtonAt(screen, panel + "toggle_button");
            ButtonAt(screen, panel + "star_panel/upgrade_rank_button");
            Add<Text>(screen, new[] { "ammo_count_value", "reload_rate_value", "fire_rate_value", "crit_chance_value", "crit_damage_value" }.Select(stat => "survivor_book_panel/book_panel/stats_panel/" + stat).ToArray());
            // The bio panel starts hidden.
            Node(screen, "survivor_book_panel/book_panel/bio_panel").gameObject.SetActive(false);
            // The level, active and passive panels each get the same set of images, texts,
            // currency icon and upgrade button.
            foreach (string skill in new[] { "level_panel", "active_panel", "passive_panel" })
            {
                string path = Skills + skill + "/";
                Add<Image>(screen, path + "skill_icon", path + "skill_icon/badge", path + "skill_icon/decal", path + "right_decal");
                Add<Text>(screen, new[] { "skill_icon/skill_icon_text", "skill_title", "skill_description", "skill_icon/overlay/skill_lvl", "left_decal/current_value", "skill_upgrade_button/upgrade_cost", "right_decal/upgrade_value", "skill_unlock" }.Select(text => path + text).ToArray());
                Add<RectTransform>(screen, path + "skill_upgrade_button/currency_icon");
                ButtonAt(screen, path + "skill_upgrade_button");
            }

            // The page is the book node above upgrade_screen, and the SurvivorStatManager goes
            // there.
            Transform page = screen.parent;
            SurvivorStatManager book = page.gameObject.AddComponent<SurvivorStatManager>();
            book.m_canvas = At<Canvas>(page, "canvas");
            book.m_prestigeHolder = Node(page, "prestige_holder").gameObject;
            book.m_gemsHolder = Node(page, "gems_holder").gameObject;
            book.m_upgradeScreen = screen.gameObject;
            // The opening book, shown until its animation has opened it; the page shows after.
            book.m_book = Node(page, "book_anim").gameObject;
            Animators.Add(book.m_book, Animators.Book());
            // Starts inactive, with the Book controller already attached.
            book.m_book.SetActive(false);
            book.m_backButton = Node(page, "back_button/Arrow").parent.gameObject;
            book.m_bottomPanel = Node(page, "bottom_panel").gameObject;
            book.m_activeRank = Art("star_on");
            book.m_inactiveRank = Art("star_off");
            screens.m_statManager = book;
            return book;
        }

        public static T BookPart<T>(SurvivorStatManager book, string path) where T : Component
        {
            // The path is read from the upgrade screen, for example Skills +
            // "active_panel/skill_title". A path that is not found makes Find return null, and
            // GetComponent then throws.
            return book.m_upgradeScreen.transform.Find(path).GetComponent<T>();
        }

        // Van -----------------------------------------------------------------------------------

        /// <summary>The van popup (Screen_VanUpgrades): module row prefab, buy panel and sell prompt; the module icons of Resources.</summary>
        public static VanUpgradeScreen VanScreen(OpenFrontEndScreen screens)
        {
            IconsPrefab("van_module_icons");
            GameObject prefab = Prefab("VanModule");
            Transform t = prefab.transform;
            // The row prefab's sell and upgrade buttons call the VanModule's own handlers.
            VanModule row = prefab.AddComponent<VanModule>();
            row.m_name = At<Text>(t, "name");
            row.m_description = At<Text>(t, "description");
            row.m_level = At<Text>(t, "level");
            row.m_frame = At<Image>(t, "frame");
            row.m_graphic = At<Image>(t, "graphic");
            row.m_upgradeBonus = At<Text>(t, "bonus");
            row.m_sellButton = ButtonAt(t, "sell_button", row.OnClickSell);
            row.m_upgradeButton = ButtonAt(t, "upgrade_button", row.OnClickUpgrade);
            Add<Text>(t, "upgrade_button/content/cost_of_upgrade", "upgrade_button/content/LockedText");
            Add<RectTransform>(t, "upgrade_button/content/coin_icon");

            Transform popup = Popup(screens.transform, "Screen_VanUpgrades").transform;
            VanUpgradeScreen van = popup.gameObject.AddComponent<VanUpgradeScreen>();
            van.m_modulePrefab = prefab;
            // Starts empty; Row searches this list.
            van.m_modules = new List<VanModule>();
            van.m_scrollView = At<ScrollRect>(popup, "scroll");
            van.m_contentRect = Node(popup, "scroll/content");
            van.m_buyButton = ButtonAt(popup, "buy_panel/buy_button", van.OnClickPurchase);
            van.m_buyButtonGlow = At<Image>(popup, "buy_panel/buy_button/glow");
            van.m_moduleCost = At<Text>(popup, "buy_panel/cost");
            van.m_slotsUsed = At<Text>(popup, "buy_panel/slots");
            SellModulePopup sell = van.m_sellPopup = At<SellModulePopup>(popup, "sell_popup");
            sell.m_desc = At<Text>(popup, "sell_popup/desc");
            sell.m_yesButton = ButtonAt(popup, "sell_popup/yes", sell.OnClickSell);
            sell.m_noButton = ButtonAt(popup, "sell_popup/no");
            Add<Text>(popup, "sell_popup/yes/Text", "sell_popup/no/Text");
            // The sell popup starts hidden after its buttons are wired.
            sell.gameObject.SetActive(false);
            screens.m_vanUpgrade = van;
            return van;
        }

        /// <summary>The van screen's row of the module shown under the name.</summary>
        public static VanModule Row(VanUpgradeScreen van, string name)
        {
            // Single throws when no row, or more than one, shows the name.
            return van.m_modules.Single(m => m.m_name.text == name);
        }

        /// <summary>
        /// The van_transport scene (the van: VanTransitionScript with its spawner and collision, the
        /// puppet, the vignettes fade in, moving, crash and fade out, the day counter; the sequence
        /// data) and the city background a run loads (bg_city); game_master is left empty.
        /// </summary>
        public static void VanScene(Action<VanTransitionScript> built)
        {
            // game_master gets no builder until Close.
            Swap(SceneManager.SceneBuilders, "game_master", null);
            Swap(Resources.PrefabBuilders, "bg_city", () =>
            {
                GameObject bg = Root("bg_city");
                bg.AddComponent<BackgroundScroll>().m_road = Node(bg.transform, "road");
                SkyLightController light = bg.AddComponent<SkyLightController>();
                light.m_sky = new Material(Shader.Find("sky"));
                light.m_road = new Material(Shader.Find("road"));
                bg.AddComponent<BackgroundSceneManager>();
                bg.SetActive(true);
                return bg;
            });
            Swap(SceneManager.SceneBuilders, "van_transport", scene =>
            {
                // Runs each time van_transport loads, making the van again along with a
                // LocationSystem.
                new GameObject("LocationSystem").AddComponent<LocationSystem>();
                GameObject van = Root("van");
                Transform t = van.transform;
                VanSequenceDataHolder data = At<VanSequenceDataHolder>(t, "data");
                // Van levels 0 to 10, one to three day-night cycles, and a travel duration of 1.
                data.m_vanData = new VanData { m_minLevel = 0, m_maxLevel = 10, m_minDayNightCycles = 1, m_maxDayNightCycles = 3, m_currentTravelDuration = 1f };
                // Every zombie count bound is 0, with one default zombie entry.
                data.m_vanZombieSpawnData = new VanZombieSpawnData { m_minZombiesMinLevel = 0, m_maxZombiesMinLevel = 0, m_minZombiesMaxLevel = 0, m_maxZombiesMaxLevel = 0, m_zombieData = new List<VanZombieData> { new VanZombieData() } };
                VanTransitionScript script = van.AddComponent<VanTransitionScript>();
                script.m_vanSequenceDataHolder = data;
                script.m_dayCounters = new List<Text> { At<Text>(t, "day_counter") };
                // The collision component is read rather than added, so it must already be on the
                // van once VanTransitionScript is added.
                VanZombieCollision collision = van.GetComponent<VanZombieCollision>();
                collision.m_vanBottom = Node(t, "bottom");
                collision.m_vanTransformPassenger = Node(t, "passenger");
                collision.m_vanTransformDriver = Node(t, "driver");
                // The van's collision zone, which the van zombies' trigger boxes run into.
                van.AddComponent<BoxCollider2D>().size = new Vector2(4f, 2f);
                van.AddComponent<Rigidbody2D>();
                Add<Animator>(t, "puppet");
                Add<VanController>(t, "puppet");
                // Four parts in this order, each lasting 0.3 with a flat speed curve of 1. Event
                // names are built from the step, for example FadeInStart and FadeInEnd.
                At<VanVignette>(t, "vignette").m_vignette = new[] { "FadeIn", "Moving", "Crash", "FadeOut" }.Select(step =>
                {
                    VignetteData part = At<VignetteData>(t, "vignette/" + step);
                    part.m_vanSpeedCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
                    part.m_zombieSpawnCurve = new AnimationCurve();
                    part.m_minDuration = part.m_maxDuration = 0.3f;
                    part.m_startEvent = step + "Start";
                    part.m_endEvent = step + "End";
                    // The moving part lasts until the day counter reaches the day.
                    part.m_shouldAutoTransition = step != "Moving";
                    return part;
                }).ToList();
                // Activated before built is called, so the callback receives a live script.
                van.SetActive(true);
                built(script);
            });
        }

        // Daily calendar, challenges, achievements ----------------------------------------------

        public class DailyTabs
        {
            /// <summary>
            /// Both tabs of the daily popup, returned together by Daily.
            /// </summary>
            public CalendarScreen Calendar;
            public ChallengesScreen Challenge;
        }

        /// <summary>The daily popup (Screen_Daily) with its two tabs: the login calendar and the daily challenge.</summary>
        public static DailyTabs Daily(OpenFrontEndScreen screens)
        {
            Transform popup = Popup(screens.transform, "Screen_Daily").transform;
            // The calendar and the challenge share one DiamondGiver and one top panel.
            DiamondGiver giver = Giver();
            CoinDisplayScript top = TopPanel(screens);

            // The calendar entry prefab: an icon, a day text and an overlay.
            GameObject entry = Prefab("CalendarEntry");
            entry.AddComponent<Image>();
            CalendarEntry day = entry.AddComponent<CalendarEntry>();
            day.rewardIcon = At<Image>(entry.transform, "icon");
            day.dayText = At<Text>(entry.transform, "day");
            day.overlay = Node(entry.transform, "overlay").gameObject;

            CalendarScreen calendar = At<CalendarScreen>(popup, "rewards");
            calendar.screenTitleText = At<Text>(popup, "rewards/screen_title");
            calendar.titleText = At<Text>(popup, "rewards/title");
            calendar.progressText = At<Text>(popup, "rewards/progress");
            // Claim buttons call the screens' ClaimClicked handlers.
            calendar.claimButton = ButtonAt(popup, "rewards/claim_button", calendar.ClaimClicked).gameObject;
            calendar.calendarEntryPrefab = entry;
            calendar.contentRect = Node(popup, "rewards/content");
            calendar.coinScript = top;
            calendar.gemsGiver = giver;

            ChallengesScreen challenge = At<ChallengesScreen>(popup, "challenges");
            challenge.screenTitleText = At<Text>(popup, "challenges/screen_title");
            challenge.titleText = At<Text>(popup, "challenges/title");
            challenge.descText = At<Text>(popup, "challenges/desc");
            challenge.progressText = At<Text>(popup, "challenges/progress");
            challenge.rewardAmount = At<Text>(popup, "challenges/reward_amount");
            challenge.rewardIcon = At<Image>(popup, "challenges/reward_icon");
            challenge.progressBar = Node(popup, "challenges/progress_bar").gameObject;
            challenge.progressBarFill = At<Image>(popup, "challenges/progress_bar/fill");
            challenge.glow = Node(popup, "challenges/glow").gameObject;
            challenge.claimButton = ButtonAt(popup, "challenges/claim_button", challenge.ClaimClicked).gameObject;
            challenge.coinScript = top;
            challenge.giver = giver;
            Add<Text>(popup, "rewards/claim_button/claim_text", "challenges/claim_button/claim_text");
            return new DailyTabs { Calendar = calendar, Challenge = challenge };
        }

        /// <summary>The achievements popup (Screen_Achievements) with its row prefab.</summary>
        public static AchievementsScreen Achievements(OpenFrontEndScreen screens)
        {
            // The giver made here is not kept; the rows and the screen get none through these
            // fields.
            Giver();
            GameObject prefab = Prefab("AchievementEntry");
            Transform t = prefab.transform;
            AchievementEntry row = prefab.AddComponent<AchievementEntry>();
            row.m_titleText = At<Text>(t, "title");
            row.m_descText = At<Text>(t, "desc");
            row.m_progressText = At<Text>(t, "progress_bar/progress");
            row.m_rewardIcon = At<Image>(t, "reward_icon");
            row.m_rewardAmount = At<Text>(t, "reward_amount");
            row.m_progressBar = Node(t, "progress_bar").gameObject;
            row.m_progressBarFill = At<Image>(t, "progress_bar/fill");
            row.m_glow = Node(t, "glow").gameObject;
            row.m_claimButton = ButtonAt(t, "claim_button", row.ClaimClicked).gameObject;
            row.m_starHolder = Node(t, "stars").gameObject;
            // Three star images, star_0 to star_2, with filled and empty sprites to choose from.
            Add<Image>(t, "stars/star_0", "stars/star_1", "stars/star_2");
            row.m_filledStar = Art("star_filled");
            row.m_emptyStar = Art("star_empty");

            Transform popup = Popup(screens.transform, "Screen_Achievements").transform;
            AchievementsScreen screen = popup.gameObject.AddComponent<AchievementsScreen>();
            screen.m_achievementPrefab = prefab;
            screen.m_scrollView = At<ScrollRect>(popup, "scroll").gameObject;
            screen.m_contentRect = Node(popup, "scroll/content");
            screen.m_noAchievementsText = At<Text>(popup, "none");
            screen.m_walletIcon = Node(popup, "wallet").gameObject;
            // Shares the top panel through TopPanel.
            screen.m_currencyScript = TopPanel(screens);
            return screen;
        }
    }
}

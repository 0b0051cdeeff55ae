using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MsgPack;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>
    /// Base of the tests that play the stage scene: it is taken down with its destroy messages
    /// before the engine is reset, so the survivor group and the upgrade HUD let go of the local
    /// player's events (the local player outlives the engine reset).
    /// </summary>
    public abstract class StagePlayTest : EngineTest
    {
        public override void Dispose()
        {
            // Close destroys everything in s_roots before the base disposal runs.
            StagePlayScene.Close();
            base.Dispose();
        }
    }

    /// <summary>
    /// The stage scene, game_master, as its prefabs hold it: the stage manager with its view and HUD,
    /// spawner, zombie manager, barricades, survivor group, coins and the other managers the stage
    /// states call, plus the background and the persistent managers the boot scenes would hold. What
    /// the asset bundles would bring (zombie and survivor prefabs) the tests hand over the way the
    /// loaders do on a loaded bundle.
    /// </summary>
    public class StagePlayScene
    {
        /// <summary>
        /// The key under which Register stores its builder, and the scene name that is loaded.
        /// </summary>
        public const string Name = "game_master";

        /// <summary>
        /// Set by the registered builder when the scene loads, and set back to null by StartRun and
        /// Close; it is shared by every test in the process.
        /// </summary>
        public static StagePlayScene Current;

        /// <summary>
        /// References kept for the tests; the constructor fills them. Ui is set in BuildUi before
        /// the zombie manager and the stage view look up nodes under it.
        /// </summary>
        public StageManager Stage;
        public ZombieManager Zombies;
        public SurvivorGroupManager Group;
        public SpawnSystemControl Spawner;
        public List<BarrierControl> Barriers = new List<BarrierControl>();
        public TouchControlScript Touch;
        public AIController AI;
        public GameObject Ui;

        public static void Register()
        {
            // Assigning through the indexer replaces any earlier builder, so calling Register on
            // every StartRun is harmless.
            SceneManager.SceneBuilders[Name] = scene => Current = new StagePlayScene();
            // The city's boomer king comes with the game as a resource.
            Resources.PrefabBuilders["boomer_king_city"] = () =>
            {
                // The king is built the way the bundle's zombies are, with its own control and
                // view, plus its AI added afterwards.
                GameObject king = Zombie<BoomerKingBossControl, BoomerKingBossView>("boomer_king_city");
                king.AddComponent<BoomerKingBossAI>();
                return king;
            };
        }


        /// <summary>
        /// A returning player (one run done, tutorials done) with these survivors unlocked starts a
        /// run with them, as the team select does; the stage scene loads, the zombie and survivor
        /// bundles arrive and the stage waits before its first day.
        /// </summary>
        public static StagePlayScene StartRun(Action<PlaygroundServer.PlayerRecord> change, params string[] team)
        {
            // The builder must be in place before the start-run request leads the game to load the
            // scene.
            Register();
            // Cleared so the wait below only succeeds for the scene this call loads.
            Current = null;
            lock (Session.Server.Store)
            {
                PlaygroundServer.PlayerRecord p = Player;
                // One finished run and the three tutorial flags make a returning player. Each team
                // id must already have an s_ entry on the record holding a map, because that map
                // is fetched and then edited.
                p.Props["runs"] = 1;
                p.Props["tutorial"] = new MessagePackObject(new MessagePackObjectDictionary { { "van", true }, { "crate", true }, { "prestige", true } });
                foreach (string id in team)
                {
                    p.Props["s_" + id].AsDictionary()["unlocked"] = true;
                }
                if (change != null)
                {
                    // The caller's change runs last, still inside the lock, so it can override
                    // anything set above.
                    change(p);
                }
            }
            List<MessagePackObject> ids = new List<MessagePackObject>();
            foreach (string id in team)
            {
                // Each string converts implicitly to a MessagePackObject for the request.
                ids.Add(id);
            }
            ServerRequestUtils.RequestStartRun(ids, false);
            // Waits up to ten seconds of real time for the builder to run and the stage manager to
            // be in place.
            Session.RunUntil(() => Current != null && Current.Stage != null, 10);
            // The pools are built from the tuning that LogIn loaded; the pool sizes come from
            // there.
            Current.ZombiePools();
            DeliverPuppets();
            // Up to 300 stepped frames, each with a 1 ms sleep, for the stage to reach its
            // pre-stage state.
            Current.Until(() => Current.State == "K_PRE_STAGE", 300);
            return Current;
        }

        /// <summary>
        /// The run started anew by the server from the day given (0-based), as the van would bring the
        /// team there; the stage scene stays loaded and waits for its first day.
        /// </summary>
        public static void FromDay(int day, params string[] team)
        {
            // Session.Change edits the record and sends a request, so the game sees the new
            // starting day before startRun is sent with the team as an array under "team".
            Session.Change(p => p.Props["starting_stage"] = day);
            List<MessagePackObject> ids = new List<MessagePackObject>();
            foreach (string id in team)
            {
                ids.Add(id);
            }
            Session.Request("startRun", new MessagePackObjectDictionary { { "team", new MessagePackObject(ids) } });
        }

        /// <summary>The continue button: the next day starts once the server has sent it.</summary>
        public void Continue()
        {
            // Asks the app-state manager to move to the game, then allows up to 600 frames for the
            // day to be in progress.
            GameAppStateManager.Instance.RequestTransistionToGame();
            Until(() => State == "K_STAGE_IN_PROGRESS", 600);
        }

        /// <summary>Frames (game time runs on, with a moment for server replies) until the condition holds.</summary>
        public bool Until(Func<bool> condition, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                if (condition())
                {
                    return true;
                }
                EngineLoop.Step();
                System.Threading.Thread.Sleep(1);
            }
            return condition();
        }

        /// <summary>Plays the day's wave off (every zombie shot once it is on the road) until the stage state named.</summary>
        public bool ClearWave(string until, int frames = 900)
        {
            // Each frame first checks for the target state, then shoots every walking zombie that
            // has a shootable zone, stands at x below 9.5 and still has health. A 1000-point hit
            // is meant to finish it; the health check keeps dying zombies from being shot again.
            return Until(() =>
            {
                if (State == until)
                {
                    return true;
                }
                foreach (ZombieControl z in Walking.Where(z => z.GetComponentInChildren<ShooterTargetScript>() != null && z.transform.position.x < 9.5f && !z.m_data.m_health.IsZero()))
                {
                    Shoot(z, 1000);
                }
                return false;
            }, frames);
        }

        /// <summary>A MsgPack map from key and value pairs, as the server's replies carry them.</summary>
        public static MessagePackObject Map(params object[] pairs)
        {
            // Pairs alternate key, value; keys must be strings, because of the cast. A value that
            // is already a MessagePackObject is kept as it is, and anything else goes through
            // FromObject. For example, Map("coins", 5, "boss", true) gives {coins: 5, boss: true},
            // and a repeated key keeps its last value.
            MessagePackObjectDictionary map = new MessagePackObjectDictionary();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                map[(string)pairs[i]] = pairs[i + 1] is MessagePackObject value ? value : MessagePackObject.FromObject(pairs[i + 1]);
            }
            return new MessagePackObject(map);
        }

        /// <summary>
        /// The server stand-in's day (its rules' "stage": coin values, zombie types, waves...) with
        /// these keys changed until disposed.
        /// </summary>
        public static IDisposable Serve(params object[] pairs)
        {
            // Edits the rules' stage map in place. Each key's old value is read before it is
            // overwritten, so that key must already be in the map, and disposing the result writes
            // the old values back.
            MessagePackObjectDictionary stage = Session.Server.Store.Rules["stage"].AsDictionary();
            MessagePackObjectDictionary old = new MessagePackObjectDictionary();
            foreach (KeyValuePair<MessagePackObject, MessagePackObject> pair in Map(pairs).AsDictionary())
            {
                old[pair.Key] = stage[pair.Key];
                stage[pair.Key] = pair.Value;
            }
            // Meant for a using block: the stage keeps the new values for the block's duration.
            return new Restore(() =>
            {
                foreach (KeyValuePair<MessagePackObject, MessagePackObject> pair in old)
                {
                    stage[pair.Key] = pair.Value;
                }
            });
        }

        /// <summary>
        /// Runs the undo on every Dispose call; there is no guard against running it twice.
        /// </summary>
        sealed class Restore : IDisposable
        {
            readonly Action m_undo;

            public Restore(Action undo)
            {
                m_undo = undo;
            }

            public void Dispose()
            {
                m_undo();
            }
        }

        /// <summary>The zombies on the road (the pools' active ones).</summary>
        public List<ZombieControl> Walking
        {
            // Unity's GetComponentsInChildren skips inactive objects by default, so zombies still
            // idle in a pool are left out. The list is a new copy on each read.
            get { return new List<ZombieControl>(Zombies.GetComponentsInChildren<ZombieControl>()); }
        }

        /// <summary>A hit of this damage on the zombie's shootable zone, where a gun's shot would land it.</summary>
        public static void Shoot(ZombieControl zombie, int damage)
        {
            // The hit lands at the zone's own position with the given damage. The zombie must have
            // a ShooterTargetScript somewhere below it.
            ShooterTargetScript target = zombie.GetComponentInChildren<ShooterTargetScript>();
            target.OnShot(new Gun.SpecialBullet { Damage = damage, HitLocation = target.transform.position });
        }

        /// <summary>A touch at the world point, as the touch area's handlers receive it.</summary>
        public static PointerEventData Press(Vector3 point)
        {
            // The event carries no EventSystem; both its press and current raycasts report the
            // same world point.
            return new PointerEventData(null) { pointerPressRaycast = new RaycastResult { worldPosition = point }, pointerCurrentRaycast = new RaycastResult { worldPosition = point } };
        }

        // ---- building blocks -----------------------------------------------------------------

        public static GameObject Node(Transform parent, string path, bool ui = false)
        {
            // Walks the slash-separated path, reusing each child that exists and creating any that
            // is missing. For example, "In Game HUD/DayProgressPanel/bar" reuses the first two
            // nodes if BuildUi made them and creates only "bar". With ui set, a RectTransform goes
            // only on newly made nodes; with a null parent, the first segment is created as a new
            // root on every call.
            Transform t = parent;
            foreach (string part in path.Split('/'))
            {
                Transform next = t != null ? t.Find(part) : null;
                if (next == null)
                {
                    GameObject go = new GameObject(part);
                    if (ui)
                    {
                        go.AddComponent<RectTransform>();
                    }
                    go.transform.SetParent(t, false);
                    next = go.transform;
                }
                t = next;
            }
            return t.gameObject;
        }

        /// <summary>
        /// The root objects Off has made since the last Close; their children are destroyed along
        /// with them.
        /// </summary>
        static readonly List<GameObject> s_roots = new List<GameObject>();

        public static GameObject Off(string name, Transform parent = null)
        {
            // Created inactive, so Awake and OnEnable of components added afterwards wait until
            // the object is activated, after its fields are wired. Only objects without a parent
            // are recorded.
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(parent, false);
            if (parent == null)
            {
                s_roots.Add(go);
            }
            return go;
        }

        /// <summary>Destroys what the scene builders made, each object told it is destroyed.</summary>
        public static void Close()
        {
            foreach (GameObject go in s_roots)
            {
                // DestroyImmediate runs the destroy messages now rather than at the end of a
                // frame.
                UnityEngine.Object.DestroyImmediate(go);
            }
            s_roots.Clear();
            Current = null;
        }

        static T Ensure<T>(string name, Action<T> setup = null) where T : Component
        {
            // FindObjectOfType sees only active objects. A manager that survived an earlier scene
            // is reused as it is, and the setup is not applied to it.
            T found = UnityEngine.Object.FindObjectOfType<T>();
            if (found != null)
            {
                return found;
            }
            // A new manager is built inactive and set up before activation, so its Awake already
            // sees the setup values.
            GameObject go = Off(name);
            T c = go.AddComponent<T>();
            if (setup != null)
            {
                setup(c);
            }
            go.SetActive(true);
            return c;
        }

        static Material Grey()
        {
            return new Material(Shader.Find("greyscale"));
        }

        static FadeScript Fade(Transform parent, string name)
        {
            // The RawImage sits on the same UI node as the FadeScript.
            GameObject go = Node(parent, name, true);
            FadeScript fade = go.AddComponent<FadeScript>();
            fade.m_image = go.AddComponent<RawImage>();
            return fade;
        }

        static Text Label(Transform parent, string path)
        {
            return Node(parent, path, true).AddComponent<Text>();
        }

        static GameObject UiButton(Transform parent, string path, bool badge = false)
        {
            // Each button gets an Image, a Button and a ButtonDisable that holds both the Button
            // and a greyscale material. It also gets an Icon child, and a Badge/Image child when
            // badge is set.
            GameObject go = Node(parent, path, true);
            go.AddComponent<Image>();
            ButtonDisable disable = go.AddComponent<ButtonDisable>();
            disable.buttonScript = go.AddComponent<Button>();
            disable.greyscale = Grey();
            Node(go.transform, "Icon", true).AddComponent<Image>();
            if (badge)
            {
                Node(go.transform, "Badge/Image", true).AddComponent<Image>();
            }
            return go;
        }

        static GameObject TextPrefab(string name)
        {
            // A UIManager text prefab: an inactive root with a RectTransform, and a content child
            // holding the Text and its Animator.
            GameObject go = Off(name);
            go.AddComponent<RectTransform>();
            GameObject content = Node(go.transform, "content", true);
            content.AddComponent<Text>();
            content.AddComponent<Animator>();
            return go;
        }

        /// <summary>
        /// Each persistent manager is made only when none is active, so a later run in the same
        /// engine reuses what the first run built. SoundManager.Instance must already exist.
        /// </summary>
        static void Persistent()
        {
            // A serializable field the SoundManager prefab holds filled in.
            if (SoundManager.Instance.m_zombieSoundData == null)
            {
                SoundManager.Instance.m_zombieSoundData = new SoundManager.ZombieSoundData();
            }
            Ensure<GameplayStateManager>("GameplayStateManager");
            Ensure<ServerFailureHandler>("ServerFailureHandler");
            // With the tutorial disabled it stays out of the run.
            Ensure<TutorialManager>("TutorialManager", t => t.m_enabled = false);
            Ensure<TransistionEditor>("TransistionEditor", t =>
            {
                // One key frame at 0.1 s, with the same list object used for all three lists. Each
                // chained assignment below shares a single UIScaleData across its fields, so two
                // instances cover all eight.
                List<UIKeyFrame> frames = new List<UIKeyFrame> { new UIKeyFrame { time = 0.1f, value = Vector2.one } };
                t.m_footerEnterFrames = frames;
                t.m_scaleUIElementFrames = frames;
                t.m_survivorEnterFrames = frames;
                t.m_topLeftPanelScale = t.m_topRightPanelScale = t.m_survivorFrameScale = t.m_survivorBook = new UIScaleData();
                t.m_survivorBookBG = t.m_survivorPanelScale = t.m_teamSelectPanelScale = t.m_crateInfoPanelScale = new UIScaleData();
            });
            Ensure<ItemIconFinder>("ItemIconFinder", i =>
            {
                i.m_items = new List<SpriteItemIcon>();
                i.m_activeAbilities = new List<SpriteItemIcon>();
                i.m_passiveAbilities = new List<SpriteItemIcon>();
            });
            // The city background, with its scroll and sky light, is built only when no background
            // manager exists.
            if (UnityEngine.Object.FindObjectOfType<BackgroundSceneManager>() == null)
            {
                GameObject bg = Off("bg_city");
                bg.AddComponent<BackgroundScroll>();
                SkyLightController light = bg.AddComponent<SkyLightController>();
                light.m_sky = Grey();
                light.m_road = Grey();
                bg.AddComponent<BackgroundSceneManager>();
                bg.SetActive(true);
            }
            // The tutorial manager hides the modal's popups by this name when a menu opens.
            if (GameObject.Find("UI_FrontEndModal") == null)
            {
                Off("UI_FrontEndModal").SetActive(true);
            }
            // Only when no back-button handler exists does this add a hidden crate store screen
            // under the front end's screens and then the back key set up there.
            // OpenFrontEndScreen.Instance must exist by then.
            if (UnityEngine.Object.FindObjectOfType<AndroidBackButton>() == null)
            {
                Transform screens = OpenFrontEndScreen.Instance.transform;
                Node(screens, "Screen_CrateStore", true).SetActive(false);
                FrontEndScene.BackKey(screens);
            }
        }

        // ---- the scene -----------------------------------------------------------------------

        StagePlayScene()
        {
            // Runs inside the scene builder during the scene load. The persistent managers come
            // first; every root below is then built inactive and activated at the end, once the
            // cross-references between them are set.
            Persistent();

            GameObject cam = Off("Main Camera");
            // The MainCamera tag lets Camera.main find it; the Physics2DRaycaster turns pointer
            // events into hits on 2D colliders.
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<Physics2DRaycaster>();
            cam.SetActive(true);
            // The paratroopers' drop point hangs under the camera at y 8 and is handed to the
            // camera manager.
            Transform drop = Node(cam.transform, "paratrooper_drop").transform;
            drop.position = new Vector3(0f, 8f, 0f);
            Ensure<CameraManager>("CameraManager").m_paratrooper = drop;

            BuildUi();

            GameObject location = Off("LocationSystem");
            LocationSystem locations = location.AddComponent<LocationSystem>();
            // Each SpawnArea is placed in world space with its rect starting at the area's origin;
            // the spawn area, for example, sits at x 10 and is 0.5 wide and 6 tall.
            locations.m_spawnArea = Area(location.transform, "spawn", new Vector3(10f, 0f, 0f), 0.5f, 6f);
            locations.m_treasureArea = Area(location.transform, "treasure", new Vector3(4f, 0f, 0f), 4f, 4f);
            locations.m_paratrooperLandingArea = Area(location.transform, "para", new Vector3(3f, 0f, 0f), 4f, 4f);
            locations.m_leaperTargetArea = Area(location.transform, "leaper", new Vector3(-2f, 0f, 0f), 1f, 4f);

            GameObject spawner = Off("SpawnSystem");
            Spawner = spawner.AddComponent<SpawnSystemControl>();
            Spawner.m_data.m_spawner = new SpawnSystemData.Spawner();
            spawner.SetActive(true);

            // Three barricades at x -5 and y 2, 0 and -2, from 2 - 2i. Each id matches its index
            // in Barriers, and each has a 1 by 2 trigger zone on its section child.
            for (int i = 0; i < 3; i++)
            {
                GameObject barrier = Off("barrier_" + i);
                barrier.transform.position = new Vector3(-5f, 2f - 2f * i, 0f);
                BarrierControl control = barrier.AddComponent<BarrierControl>();
                control.m_barrier_ID = i;
                GameObject section = Node(barrier.transform, "section");
                BoxCollider2D zone = section.AddComponent<BoxCollider2D>();
                zone.size = new Vector2(1f, 2f);
                zone.isTrigger = true;
                section.AddComponent<BarrierSection>();
                Barriers.Add(control);
            }

            GameObject zombies = Off("ZombieManager");
            Zombies = zombies.AddComponent<ZombieManager>();
            // These nodes sit under Ui, which is why BuildUi must run before this.
            Zombies.m_totalZombieHealthBar = Node(Ui.transform, "In Game HUD/DayProgressPanel/bar", true).AddComponent<Slider>();
            Zombies.m_bossIndicator = Node(Ui.transform, "In Game HUD/DayProgressPanel/boss", true);
            Zombies.bossWaveWarning = Off("boss_wave_warning");
            // The treasure zombie is parented under the zombie manager, so it is not recorded as a
            // root and goes with the manager.
            Zombies.m_treasureZombie = TreasureZombie(zombies.transform);
            GameObject wave = Off("boss_wave");
            wave.AddComponent<BossWaveControl>();
            Zombies.bossWaveObject = wave;

            GameObject stage = Off("StageManager");
            // The view is added and filled before the manager, and both wait until the stage root
            // is activated.
            StageView view = stage.AddComponent<StageView>();
            FillView(view);
            Stage = stage.AddComponent<StageManager>();
            Stage.m_data.m_spawnSystem = spawner;
            foreach (BarrierControl barrier in Barriers)
            {
                // The stage lists the barricades in id order.
                Stage.m_data.m_barriers.Add(barrier.gameObject);
            }

            GameObject managers = Off("Managers");
            managers.AddComponent<ReloadManager>();
            managers.AddComponent<DamageStatsManagerScript>();
            managers.AddComponent<AIManager>();
            // The coin prefab is an inactive root with a sprite, a rigidbody and its script; the
            // diamond below is the same without a script.
            GameObject coin = Off("coin");
            coin.AddComponent<SpriteRenderer>();
            coin.AddComponent<Rigidbody2D>();
            coin.AddComponent<CoinScript>();
            CoinManager coins = managers.AddComponent<CoinManager>();
            coins.m_coinPrefab = coin;
            coins.m_walletIcon = Node(Ui.transform, "In Game HUD/CurrencyPanel/coins", true);
            coins.m_ingameUICoinCount = Label(Ui.transform, "In Game HUD/CurrencyPanel/coins/count");
            GameObject diamond = Off("diamond");
            diamond.AddComponent<SpriteRenderer>();
            diamond.AddComponent<Rigidbody2D>();
            managers.AddComponent<DiamondManager>().m_diamondPrefab = diamond;
            // The gun effects' manager pools its four effects; an exploding bullet's effect plays where the bullet hit, and ends.
            GameObject gunPfx = Off("GunPfxManager");
            GunPfxManager pfxs = gunPfx.AddComponent<GunPfxManager>();
            // Each assignment inside the array both sets the manager's field and yields the
            // object, so the three timed effects get a ParticleSystem and a GunPfx in one loop.
            foreach (GameObject timed in new[] { pfxs.m_burnPfx = Off("burn_pfx"), pfxs.m_weakenPfx = Off("weaken_pfx"), pfxs.m_slowPfx = Off("slow_pfx") })
            {
                timed.AddComponent<ParticleSystem>();
                timed.AddComponent<GunPfx>();
            }
            pfxs.m_explosivePfx = Off("explosive_pfx");
            // A one-shot burst: it plays for half a second, not on and on.
            ParticleSystem.MainModule burst = pfxs.m_explosivePfx.AddComponent<ParticleSystem>().main;
            burst.loop = false;
            burst.duration = 0.5f;
            pfxs.m_explosivePfx.AddComponent<ExplosiveBulletPFX>();
            gunPfx.SetActive(true);
            GunLoader guns = managers.AddComponent<GunLoader>();
            guns.m_specialGuns = new List<SpecialGunData>();
            guns.m_guns = new List<GunEquipData>();
            foreach (GunType type in Enum.GetValues(typeof(GunType)))
            {
                // One equip entry for each GunType value, each with an inactive prefab named gun_
                // followed by the type.
                guns.m_guns.Add(new GunEquipData { m_gunType = type, m_prefab = Off("gun_" + type) });
            }
            guns.m_pistolUI = new GunUIData { m_gunType = GunType.Single };
            guns.m_shotgunUI = new GunUIData { m_gunType = GunType.Spread };
            guns.m_uziUI = new GunUIData { m_gunType = GunType.Auto };
            guns.m_machineGunUI = new GunUIData { m_gunType = GunType.Burst };
            guns.m_aoeGunUI = new GunUIData { m_gunType = GunType.Aoe };

            GameObject sfx = Off("SurvivorSFX");
            foreach (GunType type in Enum.GetValues(typeof(GunType)))
            {
                // One fire sound child for each gun type, named in lower case; GunType.Single
                // becomes "single".
                Node(sfx.transform, type.ToString().ToLower()).AddComponent<GunFireSFX>();
            }
            sfx.AddComponent<SurvivorSFX>();

            GameObject actives = Off("ActiveAbilitiesManager");
            // One 12 by 8 target area at the origin is shared by the three targetable abilities,
            // and all three drop the same bomb object.
            SpawnArea targets = Area(Node(actives.transform, "active_ability_data").transform, "area", new Vector3(0f, 0f, 0f), 12f, 8f);
            GameObject bomb = Off("airstrike_bomb");
            Animators.Add(bomb, Animators.AirStrikeBomb());
            bomb.SetActive(true);
            foreach (string id in new[] { "frag", "bomb", "airstrike" })
            {
                ActiveTargetablePFX strike = Node(actives.transform, "active_ability_data/active_" + id).AddComponent<ActiveTargetablePFX>();
                strike.m_bombPfx = bomb;
                strike.m_targetArea = targets;
            }
            Node(actives.transform, "active_ability_data/active_flash").AddComponent<ActiveFlashPFX>();
            foreach (string id in new[] { "golden", "energy", "fast_reload" })
            {
                Node(actives.transform, "active_ability_data/active_" + id).AddComponent<ActiveModStatPFX>();
            }
            foreach (string popup in new[] { "frag_grenade_ability", "bomb_ability", "airstrike_ability", "flash_bang_ability",
                "exploding_bullets_ability", "energy_drink_ability", "faster_reload_ability" })
            {
                GameObject shown = Node(actives.transform, popup);
                shown.SetActive(false);
                // Each popup starts hidden, and its animator runs on unscaled time, which Unity
                // advances even when Time.timeScale is 0.
                Animators.Add(shown, Animators.AbilityPopup(), AnimatorUpdateMode.UnscaledTime);
            }
            GameObject abilityButton = Off("ability_button");
            abilityButton.AddComponent<RectTransform>();
            abilityButton.AddComponent<Button>();
            Node(abilityButton.transform, "Ability_Icon", true).AddComponent<Image>();
            // The ability button prefab is an inactive root with a RectTransform, a Button and an
            // Ability_Icon image child.
            actives.AddComponent<ActiveAbilitiesManager>().m_activeAbilityPrefab = abilityButton;

            GameObject group = Off("Survivors");
            // Five slots stay inactive until DeliverPuppets switches on the team's. A slot stands
            // at x -7 - 0.5 × slot and y 2 - slot, so slot 2 is at (-8, 0), and each has a 16 by
            // 12 targetable region.
            for (int slot = 0; slot < 5; slot++)
            {
                GameObject member = Node(group.transform, "slot_" + slot);
                member.SetActive(false);
                member.transform.position = new Vector3(-7f - slot * 0.5f, 2f - slot, 0f);
                Node(member.transform, "targetable_region").AddComponent<BoxCollider2D>().size = new Vector2(16f, 12f);
                if (slot == 0)
                {
                    // Only slot 0 is the leader: it is tagged Leader and carries thirteen bullet
                    // images, the ammo count and the hit effects. The other slots get a plain
                    // survivor view and control.
                    member.tag = "Leader";
                    Node(member.transform, "reload_icon");
                    LeaderView leader = member.AddComponent<LeaderView>();
                    leader.m_ammo = Node(member.transform, "ammo");
                    for (int i = 0; i < 13; i++)
                    {
                        Node(leader.m_ammo.transform, "bullet_" + i, true).AddComponent<Image>();
                    }
                    leader.AmmoCountTextUI = Label(member.transform, "ammo_count");
                    leader.m_emptyAmmoUI = Node(member.transform, "empty_ammo");
                    leader.m_bulletHitParticle = Node(member.transform, "hit");
                    leader.m_criticalHitParticle = Node(member.transform, "critical_hit");
                    member.AddComponent<LeaderControl>();
                }
                else
                {
                    member.AddComponent<SurvivorView>();
                    member.AddComponent<SurvivorControl>();
                }
            }
            Group = group.AddComponent<SurvivorGroupManager>();
            Group.m_fallbackPosition = new Vector3(-12f, 0f, 0f);

            GameObject ai = Off("AI");
            AI = ai.AddComponent<AIController>();
            GameObject touch = Off("touch_area");
            Touch = touch.AddComponent<TouchControlScript>();

            // Roots are switched on in this order, and Unity runs Awake and OnEnable of their
            // components in the same order. The camera, spawner, gun effects and bomb were
            // switched on earlier.
            location.SetActive(true);
            foreach (BarrierControl barrier in Barriers)
            {
                barrier.gameObject.SetActive(true);
            }
            zombies.SetActive(true);
            managers.SetActive(true);
            Ui.SetActive(true);
            sfx.SetActive(true);
            actives.SetActive(true);
            stage.SetActive(true);
            group.SetActive(true);
            ai.SetActive(true);
            touch.SetActive(true);
        }

        static GameObject TreasureZombie(Transform parent)
        {
            // Built like a zombie, with its shootable body tied to the treasure zombie's own
            // health system.
            GameObject go = Off("treasure_zombie", parent);
            TreasureZombieView view = go.AddComponent<TreasureZombieView>();
            view.m_puppet = Node(go.transform, "puppet");
            Animators.Add(view.m_puppet, Animators.TreasureZombie());
            view.m_splat = Node(go.transform, "splat");
            view.m_splat.AddComponent<ParticleSystem>();
            view.m_healthUI = Node(go.transform, "health", true).AddComponent<HealthSlider>();
            go.AddComponent<TreasureZombieControl>();
            HealthSystem system = go.AddComponent<TreasureZombieHealthSystem>();
            GameObject body = Node(go.transform, "body");
            body.AddComponent<BoxCollider2D>();
            ShooterTargetScript target = body.AddComponent<ShooterTargetScript>();
            target.m_healthSystem = system;
            target.DamageMultiplier = 1f;
            target.CriticalChanceMulti = 1f;
            return go;
        }

        static SpawnArea Area(Transform parent, string name, Vector3 position, float width, float height)
        {
            GameObject go = Node(parent, name);
            // The object's position is in world space, while the rect starts at zero, so the area
            // spans width by height from that position.
            go.transform.position = position;
            SpawnArea area = go.AddComponent<SpawnArea>();
            area.area = new Rect(0f, 0f, width, height);
            return area;
        }

        void BuildUi()
        {
            // The canvas root holds the UIManager, its two text prefabs and its six fades, and
            // below it the HUD nodes that the zombie manager, coin manager and stage view later
            // find by path.
            Ui = Off("UI");
            Ui.AddComponent<RectTransform>();
            Ui.AddComponent<Canvas>();
            Transform ui = Ui.transform;
            UIManager manager = Ui.AddComponent<UIManager>();
            manager.m_fadeTextPrefab = TextPrefab("fade_text");
            manager.m_criticalTextPrefab = TextPrefab("critical_text");
            manager.m_screenFade = Fade(ui, "screen_fade");
            manager.m_overlayFade = Fade(ui, "overlay_fade");
            manager.m_reloadFlash = Fade(ui, "reload_flash");
            manager.m_reloadDoneFlash = Fade(ui, "reload_done_flash");
            manager.m_vignetteFade = Fade(ui, "vignette");
            manager.m_activeAbilityScreenFade = Fade(ui, "ability_fade");
            GameObject flasher = Node(ui, "reload_text", true);
            flasher.AddComponent<Text>();
            manager.m_reloadTextFlasher = flasher.AddComponent<ReloadButtonTextFlasher>();
            manager.m_activeAbilityPopupController = Node(ui, "ability_popup", true).AddComponent<ActiveAbilityPopupController>();
            manager.m_reloadButton = Node(ui, "reload_button", true);
            manager.m_reloadButton.AddComponent<Image>();

            foreach (string panel in new[] { "StageInfoPanel", "DayProgressPanel", "CurrencyPanel/coins" })
            {
                Node(ui, "In Game HUD/" + panel, true);
            }
            for (int slot = 0; slot < 5; slot++)
            {
                // The five ability slots are named "0" to "4".
                Node(ui, "In Game HUD/Abilities Bar/AbilityBar/Ability Slots/" + slot, true);
            }
            GameObject target = Node(ui, "active_ability_target_area_ui", true);
            target.AddComponent<Image>();
            Label(target.transform, "Text");

            GameObject upgrades = Node(ui, "UpgradeHUD/SurvivorUpgradeHUD", true);
            for (int slot = 0; slot < 5; slot++)
            {
                // Five upgrade stat blocks, each wired to its labels, a buy button and its effect
                // anchors, come before the SurvivorUpgradeHUD that sits above them.
                Transform stat = Node(upgrades.transform, "stat_" + slot, true).transform;
                Node(stat, "survivor_frame", true).AddComponent<Image>();
                StatUIScript script = stat.gameObject.AddComponent<StatUIScript>();
                script.m_levelText = Label(stat, "level");
                script.m_costText = Label(stat, "cost");
                script.m_damageText = Label(stat, "damage");
                script.m_nextUpgradeText = Label(stat, "next");
                script.m_damageMultiplierText = Label(stat, "multiplier");
                script.m_buttonPurchase = UiButton(stat, "buy").GetComponent<Button>();
                script.m_anchor = Node(stat, "anchor", true).transform;
                script.m_purchaseSFX = Node(stat, "purchase_pfx", true);
                script.m_damagePFX = Node(stat, "damage_pfx", true);
            }
            upgrades.AddComponent<SurvivorUpgradeHUD>();
            for (int frame = 1; frame <= 5; frame++)
            {
                // The upgrade frames are numbered 1 to 5, and each frame's has_survivor node
                // starts hidden.
                Node(ui, "InfoPanel/SurvivorUpgradePanel/Layout/Panel/UpgradeFrame" + frame + "/has_survivor", true).SetActive(false);
            }

            GameObject control = Node(ui, "ControlHUD", true);
            foreach (string button in new[] { "SettingsButton", "LeaderboardButton" })
            {
                UiButton(control.transform, "Panel/" + button);
            }
            foreach (string button in new[] { "AchievementsButton", "AnnouncementButton", "CratesButton" })
            {
                // These three buttons also get a badge image.
                UiButton(control.transform, "Panel/" + button, true);
            }
            Node(control.transform, "Panel/crate_text", true);
            UiButton(control.transform, "Panel/FleeHolder/FleeFrame/FleeButton");
            Node(control.transform, "Panel/FleeHolder/FleeFrame/FleeButton_glow", true);
            control.AddComponent<FooterSlideAnim>();
            control.AddComponent<BottomBar>();
        }

        void FillView(StageView view)
        {
            Transform ui = Ui.transform;
            // Uses the paths BuildUi created, so it must run after BuildUi. GetComponent<Button>
            // finds the flee button's Button only because UiButton already made it; the continue
            // and auto-play buttons are created here.
            view.m_inGameHUD = Node(ui, "In Game HUD", true);
            view.m_infoPanel = Node(ui, "InfoPanel", true);
            view.m_preStageHUD = Node(ui, "PreStageHUD", true);
            view.m_headerHUD = Node(ui, "HeaderHUD", true);
            view.m_upgradeHUD = Node(ui, "UpgradeHUD", true);
            view.m_controlHUD = Node(ui, "ControlHUD", true);
            view.m_fleeButton = Node(ui, "ControlHUD/Panel/FleeHolder/FleeFrame/FleeButton").GetComponent<Button>();
            view.m_fleeButtonOverlayText = Label(ui, "ControlHUD/Panel/FleeHolder/overlay_text");
            view.m_continueButton = UiButton(ui, "InfoPanel/ContinueButton");
            Node(view.m_continueButton.transform, "Arrow", true);
            view.m_continueButtonGlow = Node(ui, "InfoPanel/ContinueGlow", true);
            view.m_autoPlayButtonInGame = UiButton(ui, "In Game HUD/AutoButton");
            Node(view.m_autoPlayButtonInGame.transform, "UnlockText", true);
            view.m_autoPlayPlusButtonInGame = UiButton(ui, "In Game HUD/AutoPlusButton");
            view.m_prestigeEarned = Label(ui, "InfoPanel/prestige_earned");
        }

        /// <summary>The stage state machine's state, by its name in StageStateID.</summary>
        public string State
        {
            get
            {
                // Compares each public static field of StageStateID with the current id by
                // reference, since one side is an object. K_PRE_STAGE is returned when its field
                // holds that very object, and "?" when no field matches.
                StateID id = Stage.GetCurrentStateID();
                foreach (FieldInfo f in typeof(StageFSM.StageStateID).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (f.GetValue(null) == id)
                    {
                        return f.Name;
                    }
                }
                return "?";
            }
        }

        // ---- what the asset bundles would bring ----------------------------------------------

        /// <summary>
        /// A zombie prefab as the zombies bundle holds one: control, view (puppet with its animator,
        /// splat, health bar, dizzy effect), body with a rigidbody, a shootable zone tied to the
        /// zombie's health and the legs that touch the barricade.
        /// </summary>
        public static GameObject Zombie<T>(string type) where T : ZombieControl
        {
            // Uses the plain ZombieView and the default puppet name.
            return Zombie<T, ZombieView>(type);
        }

        public static GameObject Zombie<T, V>(string type, string puppetName = "Puppet") where T : ZombieControl where V : ZombieView
        {
            // Everything hangs off one inactive root: the puppet with the type's animator, the
            // view's splat, health bar, dizzy effect and crosshair, and the health system. The
            // body carries a 1 by 2 shootable zone tied to that health system, and the legs are
            // tagged for the barricades.
            GameObject go = Off(type);
            go.AddComponent<Rigidbody2D>();
            GameObject puppet = Node(go.transform, puppetName);
            Animators.Add(puppet, Animators.Zombie(typeof(T)));
            V view = go.AddComponent<V>();
            view.m_puppet = puppet;
            view.m_splat = Node(go.transform, "splat");
            view.m_splat.AddComponent<ParticleSystem>();
            GameObject health = Node(go.transform, "health", true);
            view.healthUI = health.AddComponent<HealthSlider>();
            view.m_dizzyPFX = Node(go.transform, "dizzy");
            view.m_dizzyPFX.AddComponent<Animator>();
            view.m_crosshair = Node(go.transform, "crosshair");
            HealthSystem system = go.AddComponent<ZombieHealthSystem>();
            GameObject body = Node(go.transform, "body");
            body.AddComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
            ShooterTargetScript target = body.AddComponent<ShooterTargetScript>();
            target.m_healthSystem = system;
            target.IsTargetableByNPC = true;
            target.DamageMultiplier = 1f;
            target.CriticalChanceMulti = 1f;
            GameObject legs = Node(go.transform, "legs");
            legs.tag = "zombie_legs";
            legs.AddComponent<BoxCollider2D>();
            // Including inactive children, every part is moved onto the zombie layer.
            foreach (Transform part in go.GetComponentsInChildren<Transform>(true))
            {
                part.gameObject.layer = LayerMask.NameToLayer("zombie");
            }
            // The control component is added last, after every part the view and health system
            // refer to.
            go.AddComponent<T>();
            return go;
        }

        /// <summary>
        /// The totem summoner's prefab: a boss zombie with its AI, its puppet with the mind missile
        /// and the projectile it throws at a barricade.
        /// </summary>
        public static GameObject TotemSummoner()
        {
            // The lower-case puppet name makes the next path reuse that puppet node, so the mind
            // missile sits inside it. The projectile starts hidden.
            GameObject go = Zombie<TotemSummonerBossControl, TotemSummonerBossView>("totem_summoner", "puppet");
            Node(go.transform, "puppet/boss_mind_missile");
            GameObject projectile = Node(go.transform, "boss_projectile");
            projectile.SetActive(false);
            projectile.AddComponent<TotemSummonerProjectile>();
            go.AddComponent<TotemSummonerBossAI>();
            return go;
        }

        /// <summary>
        /// What the zombie manager does with a loaded bundle's prefab: a pool container of its own
        /// holding the zombies, which a stage reset clears.
        /// </summary>
        public static void Pool(Transform zombieManager, GameObject prefab, int size)
        {
            // Each prefab gets a container named after it under the zombie manager. The manager's
            // private m_pools list is created on first use, and the container joins it before the
            // pool fills it with size objects.
            GameObject container = new GameObject(prefab.name);
            container.transform.parent = zombieManager;
            ZombieManager manager = zombieManager.GetComponent<ZombieManager>();
            FieldInfo pools = typeof(ZombieManager).GetField("m_pools", BindingFlags.Instance | BindingFlags.NonPublic);
            if (pools.GetValue(manager) == null)
            {
                pools.SetValue(manager, new List<GameObject>());
            }
            ((List<GameObject>)pools.GetValue(manager)).Add(container);
            ObjectPoolManager.Instance.CreatePool(prefab, container.transform, size, 100, true);
        }

        /// <summary>
        /// What the zombie manager makes of the zombies bundle: a pool of each type the asset tuning
        /// lists, of its initial size, from the type's prefab (runners, leapers, paratroopers and
        /// boomers have their own control, view or ability).
        /// </summary>
        public void ZombiePools()
        {
            foreach (KeyValuePair<string, AssetInfoTuning> info in TuningManager.Instance.assetTuning["zombies"].assetsInfo)
            {
                // Each zombie type in the tuning gets a pool of at least one; an
                // initObjectPoolSize of 0 becomes 1.
                Pool(Zombies.transform, ZombiePrefab(info.Key), Math.Max(1, info.Value.initObjectPoolSize));
            }
        }

        static GameObject ZombiePrefab(string type)
        {
            // Any type name not listed here gets a plain ZombieControl and ZombieView.
            switch (type)
            {
                case "runner":
                    return Zombie<RunnerZombieControl>(type);
                case "leaper":
                    return Zombie<LeaperZombieControl, LeaperZombieView>(type);
                case "para":
                    return Zombie<ParaZombieControl, ParaZombieView>(type);
                case "boomer":
                    GameObject boomer = Zombie<BoomerZombieControl>(type);
                    boomer.AddComponent<BoomerZombieAbility>();
                    return boomer;
                default:
                    return Zombie<ZombieControl>(type);
            }
        }

        /// <summary>
        /// A survivor puppet as its bundle holds it: a rig with the right-hand bone the gun goes on
        /// and an animator.
        /// </summary>
        public static GameObject Puppet(string id)
        {
            // Built active and outside Off, with a seven-level bone chain down to the right hand.
            GameObject go = new GameObject(id);
            Animators.Add(go, Animators.Survivor());
            Node(go.transform, "pelvis/spine/spine1/spine2/Rarm/Rforearm/Rhand");
            return go;
        }

        /// <summary>
        /// What the puppet loader does when a survivor's bundle has loaded: keeps the puppet and
        /// answers everyone waiting for it. The team's slots are switched on first, in the same
        /// frame: the survivor states look up the puppet's animator when they are built, and the
        /// engine stand-in finds no component under an inactive object.
        /// </summary>
        public static void DeliverPuppets()
        {
            // Each team key is used as a child index under the group, which relies on the five
            // slots being its first children, in order.
            foreach (int slot in LocalPlayer.Instance.team.Keys)
            {
                SurvivorGroupManager.Instance.transform.GetChild(slot).gameObject.SetActive(true);
            }
            PuppetLoader loader = GameAppStateManager.Instance.m_puppetLoader;
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            // The loader's private puppet and callback maps are read through reflection.
            var puppets = (Dictionary<string, GameObject>)typeof(PuppetLoader).GetField("m_puppets", flags).GetValue(loader);
            var callbacks = (Dictionary<string, List<PuppetLoader.PuppetReady>>)typeof(PuppetLoader).GetField("m_callbacks", flags).GetValue(loader);
            // The keys are copied first because entries are removed inside the loop. A puppet
            // already held is reused, every callback waiting for that id gets the id and the
            // puppet, and the entry is removed, so a second call answers nothing twice.
            foreach (string id in new List<string>(callbacks.Keys))
            {
                if (!puppets.ContainsKey(id))
                {
                    puppets.Add(id, Puppet(id));
                }
                foreach (PuppetLoader.PuppetReady callback in callbacks[id])
                {
                    callback(id, puppets[id]);
                }
                callbacks.Remove(id);
            }
        }
    }
}

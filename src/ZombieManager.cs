/*
 * Loads zombie prefabs from asset bundles and Resources into object pools, each pool parented
 * under a container child of this object, and tracks spawned zombies in active, dead and attacking
 * lists. Init starts a coroutine that polls until every requested pool exists and then sets
 * IsReady, which gates the queries about remaining zombies. Kills and revives move zombies between
 * lists and adjust remaining health, which drives the progress bar. Reset hides pooled zombies at
 * once and deactivates them over several frames before clearing all lists. A boss is queued with
 * SetPendingBoss and created by SpawnBoss as either a boss character or a boss wave controller,
 * and KillBoss destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using MsgPack;

/// <summary>
/// Zombie manager.
/// Handles spawning, position updating, and despawning of the zombie characters.
/// </summary>
public class ZombieManager : MonoBehaviour
{
    /// <summary>
    /// Cached singleton reference, filled lazily by Instance.
    /// </summary>
    static private ZombieManager _instance;
    /// <summary>
    /// Set false by Init and true once UpdateObjectPool has seen every requested pool;
    /// IsAnyZombiesRemaining and HasActiveZombies return false while it is false.
    /// </summary>
    public bool IsReady { get; set; }
    /// <summary>
    /// Spawned zombies not yet killed, including the boss clone made by SpawnBoss; LateUpdate keeps
    /// it roughly sorted by ascending x.
    /// </summary>
    private List<GameObject> m_listOfActiveZombies;
    /// <summary>
    /// Zombies reported killed; its count is what NumZombiesKilled returns.
    /// </summary>
    private List<GameObject> m_listOfDeadZombies;
    /// <summary>
    /// Zombies reported at the barricade; FlashBangZombies skips these.
    /// </summary>
    private List<GameObject> m_listOfAttackingZombies;

    public static ZombieManager Instance
    {
        get
        {
            // There is no instance of this class, find it in the scene.
            if (_instance == null)
            {
                // Searches the scene on first access; if no ZombieManager exists the field stays
                // null and the search repeats on every later access.
                _instance = FindObjectOfType(typeof(ZombieManager)) as ZombieManager;
            }
            return _instance;
        }
    }

    #region Boss Health Setup 
    /// <summary>
    /// Shows the fraction of total health removed: 0 right after Init, 1 once every counted zombie
    /// is killed.
    /// </summary>
    public Slider m_totalZombieHealthBar;
    public GameObject m_bossIndicator;
    public GameObject bossWaveObject;
    public GameObject bossWaveWarning;

    [Header("Treasure Zombie")]
    public float m_tZStartingLevel;
    [Range(0, 1)] public float m_tZChance;
    public GameObject m_treasureZombie;
    /// <summary>
    /// True while m_boss holds a boss wave controller rather than a boss character; it changes
    /// targeting in GetClosestZombie and keeps the health bar updating.
    /// </summary>
    public bool isZombieBossWave = false;


    /// <summary>
    /// Divisor of the health bar formula, set by Init.
    /// </summary>
    private float m_totalZombieHealth;
    /// <summary>
    /// Lowered by each killed zombie's MaxHealth and raised again on revive.
    /// </summary>
    private float m_currentZombieHealth;
    #endregion

    #region Object Pool
    /// <summary>
    /// One container per pool id; pooled instances are its children, which Reset and ResetZombies
    /// walk.
    /// </summary>
    private List<GameObject> m_pools;
    /// <summary>
    /// Makes Reset return early while ResetAsync is still running.
    /// </summary>
    bool m_isResetting;
    #endregion

    #region Boss Boomer King & Spawn
    /// <summary>
    /// Current boss character or boss wave object, null when none; IsBossActive, BossLocation and
    /// BossTarget are derived from it.
    /// </summary>
    public GameObject m_boss;
    /// <summary>
    /// Set by SetPendingBoss, read by SpawnBoss and cleared only by KillBoss.
    /// </summary>
    private BossToSpawn m_pendingBoss;
    /// <summary>
    /// PlayerWin sets HasBossLoss and PlayerLoss sets HasBossWon; SpawnBoss clears both.
    /// </summary>
    public bool HasBossWon = false;
    public bool HasBossLoss = false;
    public bool BossIntroActive = false;
    #endregion

    private void Awake()
    {
        // Loading can start before the lists exist because the loaders use only m_pools, which
        // DoLoadZombiesPrefabs creates itself.
        DoLoadZombiesPrefabs();
        m_listOfActiveZombies = new List<GameObject>();
        m_listOfDeadZombies = new List<GameObject>();
        m_listOfAttackingZombies = new List<GameObject>();

        // Hidden until SetPendingBoss receives a non-null boss.
        m_bossIndicator.SetActive(false);
    }

    /// <summary>
    /// Must delay loading until other system initialise themselves
    /// </summary>
    private void DoLoadZombiesPrefabs()
    {
        // The retry path calls this method again, so the list is created only once and containers
        // from earlier attempts are kept.
        if (m_pools == null)
        {
            m_pools = new List<GameObject>();
        }

        string bundleName = "zombies";
        // On success the shared bundle's prefabs are pooled; a null bundle schedules a full retry
        // one second later, which also restarts the three loaders below, each of which checks
        // HasObjectPool before creating a pool.
        AssetManager.Instance.RequestAssetBundle(
            bundleName,
            (AssetBundle assetBundle) =>
            {
                if (assetBundle != null)
                {
                    StartCoroutine(LoadZombiesAsync(bundleName, assetBundle, Time.deltaTime));
                }
                else
                {
                    StartCoroutine(TryLoadZombiesPrefabs());
                }
            },
            3);

        // These ids are pooled separately from the shared bundle: one totem summoner and five
        // totem hands.
        StartCoroutine(LoadBoomerKing());
        StartCoroutine(LoadZombie("totem_summoner", 1));
        StartCoroutine(LoadZombie("totem_hand", 5));
    }

    IEnumerator TryLoadZombiesPrefabs()
    {
        Debug.LogWarning("Failed to load zombies... retrying... ");
        yield return new WaitForSeconds(1f);
        // Retries repeat for as long as the bundle comes back null.
        DoLoadZombiesPrefabs();
    }

    IEnumerator LoadZombiesAsync(string a_bundleName, AssetBundle a_assetBundle, float a_maxTime)
    {
        float startTime = Time.realtimeSinceStartup;

        // Each tuning key is both the asset name inside the bundle and the pool id; ids that
        // already have a pool are skipped, so retries do not duplicate pools.
        foreach (KeyValuePair<string,AssetInfoTuning> info in TuningManager.Instance.assetTuning["zombies"].assetsInfo)
        {
            string zombieId = info.Key;
            GameObject prefab = a_assetBundle.LoadAsset(zombieId) as GameObject;
            if (!ObjectPoolManager.Instance.HasObjectPool(zombieId))
            {
                // A non-positive tuned size falls back to 1, e.g. initObjectPoolSize 8 gives a
                // pool of 8 while 0 gives 1.
                int poolSize = 1;
                if (info.Value.initObjectPoolSize > 0)
                {
                    poolSize = info.Value.initObjectPoolSize;
                }
                GameObject container = new GameObject(zombieId);
                container.transform.parent = transform;
                m_pools.Add(container);
                ObjectPoolManager.Instance.CreatePool(prefab, container.transform, poolSize, 100, true);
            }
        }

        float endTime = Time.realtimeSinceStartup;

        // Passing false unloads only the bundle's data, so prefabs already loaded stay usable by
        // the pools; all pooling is finished in one frame before the single yield.
        AssetManager.Instance.UnloadAssetBundle(a_bundleName, unloadAllLoadedObjects: false);
        yield return null;
    }

    private string GetBoomerKingVariant()
    {
        Level level = BackgroundSceneLoader.GetCurrentLevel();
        // A level whose name lowercases to "city" yields "boomer_king_city".
        return "boomer_king_" + level.ToString().ToLower();
    }

    IEnumerator LoadBoomerKing()
    {
        string id = GetBoomerKingVariant();
        string bundleName = "zombie_" + id;

        // Levels with a boomer king boss fetch the per-level variant from the bundle "zombie_"
        // plus that id into a pool of one; other levels load "boomer_king_city" from Resources.
        if (LevelLoader.HasBoomerKingBoss(BackgroundSceneLoader.GetCurrentLevel()))
        {
            if (!ObjectPoolManager.Instance.HasObjectPool(id))
            {
                AssetManager.Instance.RequestAssetBundle(
                    bundleName,
                    (AssetBundle assetBundle) =>
                    {
                        if (assetBundle != null)
                        {
                            GameObject go = assetBundle.LoadAsset(id) as GameObject;
                            {
                                // Checked again inside the callback because it may run after
                                // another load has already created this pool.
                                if (!ObjectPoolManager.Instance.HasObjectPool(id))
                                {
                                    GameObject container = new GameObject(id);
                                    container.transform.parent = transform;
                                    m_pools.Add(container);
                                    ObjectPoolManager.Instance.CreatePool(go, container.transform, 1, 1);
                                }
                            }

                            AssetManager.Instance.UnloadAssetBundle(bundleName, unloadAllLoadedObjects: false);
                        }
                    },
                    3);
            }
        }
        else
        {
            // Yielding the nested enumerator makes this coroutine wait until the Resources load
            // has finished.
            yield return LoadLocalZombie("boomer_king_city");
        }

        yield return null;
    }

    IEnumerator LoadLocalZombie(string id, int poolSize = 1)
    {
        // The request is polled once per frame, and the pool check happens only after the asset
        // has arrived.
        ResourceRequest req = Resources.LoadAsync<GameObject>(id);
        while (!req.isDone)
        {
            yield return null;
        }
        GameObject prefab = req.asset as GameObject;
        if (!ObjectPoolManager.Instance.HasObjectPool(id))
        {
            GameObject container = new GameObject(id);
            container.transform.parent = transform;
            m_pools.Add(container);
            // Initial and maximum size are both poolSize.
            ObjectPoolManager.Instance.CreatePool(prefab, container.transform, poolSize, poolSize);
        }
    }

    IEnumerator LoadZombie(string id, int poolSize = 1)
    {
        // For example "totem_hand" is requested from the bundle "zombie_totem_hand".
        string bundleName = "zombie_" + id;

        if (!ObjectPoolManager.Instance.HasObjectPool(id))
        {
            AssetManager.Instance.RequestAssetBundle(
                bundleName,
                (AssetBundle assetBundle) =>
                {
                    if (assetBundle != null)
                    {
                        GameObject go = assetBundle.LoadAsset(id) as GameObject;
                        {
                            if (!ObjectPoolManager.Instance.HasObjectPool(id))
                            {
                                GameObject container = new GameObject(id);
                                container.transform.parent = transform;
                                m_pools.Add(container);
                                ObjectPoolManager.Instance.CreatePool(go, container.transform, poolSize, poolSize);
                            }
                        }

                        AssetManager.Instance.UnloadAssetBundle(bundleName, unloadAllLoadedObjects: false);
                    }
                },
                3);
        }

        yield return null;
    }

    /// <summary>
    /// Polls once per frame, removing each type whose pool now exists, until the caller's
    /// dictionary is empty; an empty dictionary sets IsReady without waiting, and the int values
    /// are never read.
    /// </summary>
    IEnumerator UpdateObjectPool(Dictionary<string, int> a_zombieTypes)
    {
        while (a_zombieTypes.Count > 0)
        {
            // Keys are gathered first because removing from a Dictionary while enumerating it
            // throws.
            List<string> keysToRemove = new List<string>();
            foreach (KeyValuePair<string, int> pair in a_zombieTypes)
            {
                if (ObjectPoolManager.Instance.HasObjectPool(pair.Key))
                {
                    keysToRemove.Add(pair.Key);
                    continue;
                }
                Debug.Log("Hasn't Loaded Zombie Type: " + pair.Key);
            }
            foreach(string key in keysToRemove)
            {
                a_zombieTypes.Remove(key);
            }
            yield return null;
        }

        // Done Initialising
        IsReady = true;
    }

    /// <summary>
    /// Init the total zombie health and the zombie types required for the stage.
    /// The zombie types determine which zombie pools must be loaded before the manager is ready.
    /// </summary>
    /// <param name="a_totalHealth">Total health of all zombies.</param>
    /// <param name="a_zombieTypes">Zombie types.</param>
    public void Init(float a_totalHealth, Dictionary<string,int> a_zombieTypes)
    {
        // The active list is replaced with a new list rather than cleared, while the dead and
        // attacking lists are left as they are.
        m_listOfActiveZombies = new List<GameObject>();
        IsReady = false;

        m_totalZombieHealth = a_totalHealth;
        m_currentZombieHealth = m_totalZombieHealth;
        // The bar starts at 0 because nothing has been removed from the new total yet.
        m_totalZombieHealthBar.value = 0f;

        StartCoroutine(UpdateObjectPool(a_zombieTypes));
        // The hats pool is refreshed for the stage number after currentStage, on the current
        // level.
        GameAppStateManager.Instance.m_hats.UpdateHatsPool(LocalPlayer.Instance.currentStage+1, BackgroundSceneLoader.GetCurrentLevel());
    }

    #region Boss Management
    /// <summary>
    /// The treasure zombie is a single scene object that is toggled on or off, not a pooled
    /// instance.
    /// </summary>
    public void InitTreasureZombie(bool a_spawn, MessagePackObjectDictionary a_properties)
    {
        // Can't remove it because we need to register them for game over
        if (a_spawn)
        {
            m_treasureZombie.SetActive(true);
            m_treasureZombie.GetComponent<TreasureZombieControl>().Init(a_properties);
            // Prepares the "treasure_zombie" ad only when the treasure zombie is shown.
            AdsManager.Instance.TryPrepareAd("treasure_zombie");

        }
        else
        {
            m_treasureZombie.SetActive(false);
        }
    }
    #endregion

    #region Handle Zombie Lifecycle
    /// <summary>
    /// Pooled children that are active are moved 1000 units down so they leave view in this frame,
    /// while the costlier deactivation is spread over later frames by ResetAsync.
    /// </summary>
    public void Reset()
    {
        if (m_isResetting)
            return;

        // Deactivate everything first
        // This saves a tonne of performance. Super hot fix we know...
        foreach (GameObject pool in m_pools)
        {
            foreach (Transform child in pool.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Vector3 pos = child.transform.position;
                    pos.y -= 1000;
                    child.transform.position = pos;
                }
            }
        }

        // Then die slowly...
        m_isResetting = true;
        // Until ResetAsync clears the flag, further Reset calls return immediately.
        StartCoroutine(ResetAsync());
    }

    IEnumerator ResetAsync()
    {
        // Stop Treasure Zombie is running (just in case)
        if (m_treasureZombie.activeInHierarchy)
            m_treasureZombie.GetComponent<TreasureZombieControl>().Deactivate();

        // Deactivate all Zombies in the pools
        yield return ResetZombies(Time.deltaTime);

        // Kill Boss if it exist
        if (m_pendingBoss != null)
            KillBoss();

        // remove boss flags...
        isZombieBossWave = false;

        // Clear any references
        m_listOfAttackingZombies.Clear();
        // The lists are cleared only after every pool has been walked.
        m_listOfActiveZombies.Clear();
        m_listOfDeadZombies.Clear();
        
        m_isResetting = false;
    }

    /// <summary>
    /// Resets the zombies.
    /// It will exit when max frame time has been reached.
    /// </summary>
    /// <returns>The zombies.</returns>
    /// <param name="a_maxFrameTime">A max frame time.</param>
    IEnumerator ResetZombies(float a_maxFrameTime)
    {
        // The pool and child cursor persists across frames, so each frame resumes where the
        // previous one stopped.
        int currentPool = 0;
        int currentChild = 0;

        while (true)
        {
            float startTime = Time.realtimeSinceStartup;
            // The deadline is checked before each child, so with a 0.016 budget the loop
            // deactivates children until 16 ms pass, then yields and continues next frame.
            while(Time.realtimeSinceStartup - startTime < a_maxFrameTime)
            {
                if(currentPool >= m_pools.Count)
                {
                    // Ends once the cursor has passed the last pool.
                    yield break;
                }

                GameObject zombie = m_pools[currentPool].transform.GetChild(currentChild).gameObject;
                if (zombie.activeInHierarchy)
                {
                    zombie.SetActive(false);
                }

                currentChild += 1;
                // After the last child of a pool the cursor moves to the first child of the next
                // pool.
                if (currentChild >= m_pools[currentPool].transform.childCount)
                {
                    currentChild = 0;
                    currentPool += 1;
                }
            }
            yield return null;
        }
    }
    #endregion

    #region Zombie CRUD

    /// <summary>
    /// One adjacent-swap pass per frame converges over frames: x values [5,3,1] become [3,1,5]
    /// after one pass and [1,3,5] after the next.
    /// </summary>
    void LateUpdate()
    {
        // Run a single bubble sort pass to update the order of the zombies in the list
        for (int i = 0; i < m_listOfActiveZombies.Count-1; i++)
        {
            GameObject a = m_listOfActiveZombies[i];
            GameObject b = m_listOfActiveZombies[i+1];
            if (b.transform.position.x < a.transform.position.x)
            {
                GameObject tmp = m_listOfActiveZombies[i];
                m_listOfActiveZombies[i] = m_listOfActiveZombies[i+1];
                m_listOfActiveZombies[i+1] = tmp;
            }
        }
    }

    /// <summary>
    /// Returns the first zombie in list order whose x and y fall inside the bounds; with the list
    /// sorted by x this is usually the leftmost targetable zombie, and null if none qualifies.
    /// </summary>
    public GameObject GetClosestZombie(Vector2 a_location, BoxCollider2D a_targetableBounds)
    {
        GameObject closestZombie = null;
        Vector2 temp = new Vector2();

        for (int i = 0; i < m_listOfActiveZombies.Count; i++)
        {
            GameObject zombie = m_listOfActiveZombies[i];
            temp.x = zombie.transform.position.x;
            temp.y = zombie.transform.position.y;
            {
                if (a_targetableBounds.bounds.Contains(temp))
                {
                    closestZombie = zombie;
                    break;
                }
            }
        }

        // For boss waves, always target the closest zombie over the boss
        if (m_boss && !isZombieBossWave && closestZombie != null)
        {
            if (BossTarget.x < closestZombie.transform.position.x)
            {
                return m_boss;
            }
        }

        return closestZombie;
    }

    public void ZombieAttackingBarricade(GameObject a_zombie)
    {
        m_listOfAttackingZombies.Add(a_zombie);
    }

    /// <summary>
    /// This function affects all living zombies that are not attacking the barricade, and the boss.
    /// </summary>
    public void FlashBangZombies(float a_speedMod, float a_duration)
    {
        // Except builds a new list of the active zombies that are not in the attacking list.
        List<GameObject> filteredList = m_listOfActiveZombies.Except(m_listOfAttackingZombies).ToList();
        for (int i = 0; i < filteredList.Count; i++)
        {
            GameObject zombie = filteredList[i];
            zombie.GetComponent<ZombieControl>().DoConfuse(a_speedMod, a_duration);
        }

        if (m_boss != null)
        {
            // Only a boss carrying BoomerKingBossControl is confused here, because GetComponent
            // returns null when that component is absent.
            BoomerKingBossControl bossControl = m_boss.GetComponent<BoomerKingBossControl>();
            if (bossControl != null)
            {
                bossControl.DoConfuse(a_speedMod, a_duration);
            }
        }
    }

    /// <summary>
    /// Show all CrossHair from all active zombies.
    /// </summary>
    /// <param name="show">If set to <c>true</c> show.</param>
    public void ShowAllCrosshairs(bool show)
    {
        // show all cross hair
        for (int i = 0; i < m_listOfActiveZombies.Count; i++)
        {
            GameObject zombie = m_listOfActiveZombies[i];
            zombie.GetComponent<ZombieView>().ShowCrosshair(show);
        }
    }

    /// <summary>
    /// Returns false before IsReady; afterwards true if the spawner still has zombies to spawn or
    /// any zombie is active.
    /// </summary>
    public bool IsAnyZombiesRemaining()
    {
        if(IsReady)
        {
            if(StageManager.Instance.m_data.m_spawnSystem.GetComponent<SpawnSystemControl>().m_data.m_spawner.HasZombiesRemaining())
            {
                return true;
            }
            if(m_listOfActiveZombies.Count > 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool HasActiveZombies()
    {
        return IsReady && (m_listOfActiveZombies.Count > 0);	
    }

    /// <summary>
    /// Moves the zombie from the active and attacking lists to the dead list and subtracts its
    /// MaxHealth: with total 1000 and a 250 kill the bar reads 1 - 750/1000 = 0.25.
    /// </summary>
    public void ZombieKilled(GameObject a_zombie)
    {
        m_listOfDeadZombies.Add(a_zombie);
        m_listOfActiveZombies.Remove(a_zombie);
        m_listOfAttackingZombies.Remove(a_zombie);
        m_currentZombieHealth -= a_zombie.GetComponent<ZombieControl>().m_data.m_health.MaxHealth;
        // The condition is true unless a boss character (not a boss wave) is active, so during a
        // regular boss fight the bar does not move.
        if(!IsBossActive || (IsBossActive && isZombieBossWave))
        {
            m_totalZombieHealthBar.value = 1f - (m_currentZombieHealth / m_totalZombieHealth);
        }
    }

    /// <summary>
    /// Reverses ZombieKilled and also puts the zombie in the attacking list; with total 1000,
    /// reviving a 250 zombie at 750 remaining returns the bar to 0.
    /// </summary>
    public void ZombieRevived(GameObject a_zombie)
    {
        m_listOfDeadZombies.Remove(a_zombie);
        m_listOfActiveZombies.Add(a_zombie);
        m_listOfAttackingZombies.Add(a_zombie);
        m_currentZombieHealth += a_zombie.GetComponent<ZombieControl>().m_data.m_health.MaxHealth;
        if (!IsBossActive || (IsBossActive && isZombieBossWave))
        {
            m_totalZombieHealthBar.value = 1f - (m_currentZombieHealth / m_totalZombieHealth);
        }
    }

    public void ZombieReturnToPool(GameObject a_zombie)
    {
        StartCoroutine(ZombieReturnToPoolAsync(a_zombie));
    }

    /// <summary>
    /// Unity runs a coroutine up to its first yield inside StartCoroutine, so the zombie is
    /// deactivated in the same call.
    /// </summary>
    IEnumerator ZombieReturnToPoolAsync(GameObject a_zombie)
    {
        a_zombie.SetActive(false);
        yield return null;

    }

    public int NumZombiesKilled()
    {
        return m_listOfDeadZombies.Count;
    }

    public GameObject SpawnZombie(ZombieToSpawn a_zombie, Vector3 a_pos)
    {
        // The pool id is the spawn type, and the zombie is positioned before Init so it
        // initialises at its spawn point.
        GameObject zombie = ObjectPoolManager.Instance.GetObject(a_zombie.m_type);
        m_listOfActiveZombies.Add(zombie);

        // Set the position of the zombie for spawning
        zombie.transform.position = a_pos;

        // Set the character type, this will set the propeties
        // of the zombie for it's health and attack properties.
        zombie.GetComponent<ZombieControl>().Init(a_zombie);
        return zombie;
    }

    public void SpawnZombieAysnc(ZombieToSpawn a_zombie, Vector3 a_pos)
    {
        StartCoroutine(DoSpawnZombieAsync(a_zombie, a_pos));
    }

    /// <summary>
    /// Same work as SpawnZombie; everything before the final yield runs inside the StartCoroutine
    /// call.
    /// </summary>
    IEnumerator DoSpawnZombieAsync(ZombieToSpawn a_zombie, Vector3 a_pos)
    {
        GameObject nZombie = ObjectPoolManager.Instance.GetObject(a_zombie.m_type);
        m_listOfActiveZombies.Add(nZombie);
        nZombie.transform.position = a_pos;

        if (!nZombie.activeInHierarchy)
        {
            Transform zPuppet = nZombie.transform.Find("Puppet");
            if (zPuppet)
            {
                Animator animator = zPuppet.gameObject.GetComponent<Animator>();
                if (animator)
                {
                }
            }
        }

        nZombie.GetComponent<ZombieControl>().Init(a_zombie);

        yield return null;
    }
    #endregion

    #region Boss


    public Vector3 BossLocation
    {
        // A point 6 units to the right of the boss root, or the zero vector when no boss exists.
        get { return m_boss == null ? Vector3.zero : m_boss.transform.position + new Vector3(6.0f, 0.0f, 0.0f); }
    }

    public bool IsBossActive
    {
        get { return m_boss != null; }
    }

    public Vector3 BossTarget
    {
        get
        {
            if(m_boss  != null)
            {
                // A child named "width" supplies the target point when present; otherwise the boss
                // root position is used.
                Transform targetTransform = m_boss.transform.Find("width");
                if(targetTransform != null)
                {
                    return targetTransform.transform.position;
                }

                return m_boss.transform.position;
            }
            else
            { 
            return Vector3.zero; 
            }

        }
    }

    /// <summary>
    /// Sets the boss to spawn.
    /// </summary>
    /// <param name="a_pendingBoss">The boss to spawn.</param>
    public void SetPendingBoss(BossToSpawn a_pendingBoss)
    {
        m_pendingBoss = a_pendingBoss;
        // The indicator is visible exactly while a boss is pending.
        m_bossIndicator.SetActive(a_pendingBoss != null);
    }



    public bool HasPendingBoss()
    {
        return m_pendingBoss != null;
    }

    /// <summary>
    /// Clears both the spawned boss and the pending boss; it does nothing to m_boss when that is
    /// already null.
    /// </summary>
    void KillBoss()
    {
        if (m_boss != null)
        {
            if (m_listOfActiveZombies.Contains(m_boss))
            {
                m_listOfActiveZombies.Remove(m_boss);
            }
            // Hidden at once because Destroy takes effect later in the frame, and the boss is
            // destroyed rather than pooled because SpawnBoss made a clone.
            m_boss.SetActive(false);
            Destroy(m_boss, 0.0f);
            m_boss = null;
        }
        m_pendingBoss = null;
    }

    public void PlayerWin()
    {
        HasBossWon = false;
        HasBossLoss = true;
        KillBoss();
    }

    public void PlayerLoss()
    {
        HasBossWon = true;
        HasBossLoss = false;
        KillBoss();
    }

    /// <summary>
    /// Force the boss to spawn. 
    /// </summary>
    public void SpawnBoss()
    {
        HasBossWon = false;
        HasBossLoss = false;
        if (m_pendingBoss != null)
        {
            // Ids containing "wave" take the boss wave path; "boomer_king" maps to the per-level
            // pool id such as "boomer_king_city".
            string bossId = m_pendingBoss.m_type.ToString();
            if (!bossId.Contains("wave"))
            {
                string poolId = bossId == "boomer_king" ? GetBoomerKingVariant() : bossId;
                GameObject zombieToSpawn = ObjectPoolManager.Instance.GetObject(poolId);
                if (zombieToSpawn != null)
                {
                    // The pooled object is deactivated and then cloned, so the clone starts
                    // inactive and m_boss is a separate instance from the pooled one.
                    zombieToSpawn.SetActive(false);
                    m_boss = Instantiate(zombieToSpawn);
                    m_boss.SetActive(true);
                    m_boss.GetComponent<ZombieControl>().Init(m_pendingBoss);
                    Vector3 zombiePos = m_pendingBoss.m_spawnPosition;
                    // Depth comes from LocationSystem for the spawn y, replacing the z given in
                    // the spawn data.
                    zombiePos.z = LocationSystem.Instance.GetDepthPosition(m_pendingBoss.m_spawnPosition.y);
                    m_boss.transform.position = zombiePos;
                    // Adding the boss to the active list lets sorting, targeting and flash bangs
                    // include it.
                    m_listOfActiveZombies.Add(m_boss);
                    BossIntroActive = true;

                    // is it a boss wave?
                    isZombieBossWave = false;
                }
            }
            else
            {  
                // For Boss Wave, we'll just spawn an empty object handle the logic and let it update other things
                GameObject pendingBoss = Instantiate(bossWaveObject, this.transform.position, Quaternion.identity);
                // The boss wave object is created at this manager's position and, unlike a boss
                // character, is not added to the active list.
                StartCoroutine(ShowBossWarning());

                m_boss = pendingBoss;
                m_boss.SetActive(true);
                m_boss.GetComponent<BossWaveControl>().Init(m_pendingBoss);

                // is it a boss wave?
                isZombieBossWave = true;
            }

        }
    }

    /// <summary>
    /// Shows the warning, disables the main camera's Physics2DRaycaster, polls every frame until no
    /// popup is active, then enables the raycaster again.
    /// </summary>
    private IEnumerator ShowBossWarning()
    {
        UIManager.Instance.ShowActiveAbility(bossWaveWarning);

        // Disable touching UI when active ability is up
        Camera.main.GetComponent<UnityEngine.EventSystems.Physics2DRaycaster>().enabled = false;

        while(UIManager.Instance.IsPopupActive())
        {
            yield return null;
        }

        // Enabled the touching UI when active ability is down
        Camera.main.GetComponent<UnityEngine.EventSystems.Physics2DRaycaster>().enabled = true;
    }
    #endregion
}

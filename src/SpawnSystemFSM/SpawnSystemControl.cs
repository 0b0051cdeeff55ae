/*
 * Turns MessagePack wave data into timed zombie spawns and runs a small state machine around them.
 * InitSpawnSystem parses each entry into a ZombieToSpawn, sums health and per-type counts for
 * ZombieManager, fills the Spawner and moves to the creating state. StartSpawnSystem or
 * StartTutorialSpawnSystem then advances the machine, and Reset clears the Spawner and finishes.
 * Boss parsing writes the boss and stage data, and it may store a zombie list that InitBossWave
 * later feeds back through InitSpawnSystem. The machine is built in Awake and updated each frame
 * while the game is not paused.
 */
using System.Collections.Generic;
using System.Diagnostics;
using MsgPack;
using UnityEngine;

[System.Serializable]
public class SpawnSystemData 
{
	[System.Serializable]
	public class Spawner
	{
		/// <summary>
		/// Seconds accumulated by Update since the last Init or Reset; compared against each
		/// zombie's m_spawnTime.
		/// </summary>
		float m_timePassed = 0;
		/// <summary>
		/// Scratch list of the keys spawned during one update; cleared at the start of each Update.
		/// </summary>
		List<int> m_spawned = new List<int>(5);
		Dictionary<int, ZombieToSpawn> m_zombiesToSpawn = new Dictionary<int, ZombieToSpawn>();

		public void Init()
		{
			m_timePassed = 0;
			m_zombiesToSpawn.Clear();
		}

		public void AddZombieToSpawn(ZombieToSpawn a_zombie)
		{
			// Keyed by the object's hash code; Dictionary.Add throws if that key is already
			// present, for example when the same instance is added twice.
			m_zombiesToSpawn.Add(a_zombie.GetHashCode(), a_zombie);
		}

		public bool HasZombiesRemaining()
		{
            return (m_zombiesToSpawn.Count > 0) ? true : false;
		}

		public int GetNumZombiesRemaining()
		{
			return m_zombiesToSpawn.Count;
		}

		public void Reset()
		{
			m_timePassed = 0;
			m_zombiesToSpawn.Clear();
		}

		public void Update(float a_deltaTime)
		{
			// Spawn times count from Init: a zombie with m_spawnTime 2.5 spawns on the first
			// update where the running total reaches 2.5, and several zombies can spawn in one
			// call.
			m_timePassed += a_deltaTime;
            m_spawned.Clear();

			foreach(KeyValuePair <int, ZombieToSpawn> item in m_zombiesToSpawn)
			{
				if (m_timePassed >= item.Value.m_spawnTime)
				{
					Vector3 pos = LocationSystem.Instance.GetPositionToSpawn();

					ZombieManager.Instance.SpawnZombieAysnc(item.Value, pos);

					m_spawned.Add(item.Key);
				}
			}

			// Removal waits until after the loop because changing a Dictionary while enumerating
			// it throws InvalidOperationException.
			for (int i = 0; i < m_spawned.Count; ++i)
			{
				m_zombiesToSpawn.Remove(m_spawned[i]);
			}
		}
	}

	public Spawner m_spawner;
}

namespace SpawnSystemFSM
{
	// transition data
	public class SpawnSystemTransition : Transition
	{
		protected SpawnSystemTransition() {}

		/// <summary>
		/// Each value is a distinct instance, so transitions are told apart by reference; the
		/// protected constructor stops code outside subclasses from creating new ones.
		/// </summary>
		public static readonly SpawnSystemTransition K_BEGIN        = new SpawnSystemTransition();
		public static readonly SpawnSystemTransition K_CREATE       = new SpawnSystemTransition();
		public static readonly SpawnSystemTransition K_BEGIN_TUTORIAL = new SpawnSystemTransition();
		public static readonly SpawnSystemTransition K_SPAWN        = new SpawnSystemTransition();
		public static readonly SpawnSystemTransition K_FINISH       = new SpawnSystemTransition();
	};
	
	// finite state data
	public class SpawnSystemStateID : StateID
	{
		protected SpawnSystemStateID() {}

		/// <summary>
		/// State IDs use the same reference-identity pattern as the transitions.
		/// </summary>
		public static readonly SpawnSystemStateID K_INIT              = new SpawnSystemStateID();
		public static readonly SpawnSystemStateID K_CREATING_SPAWNER  = new SpawnSystemStateID();
		public static readonly SpawnSystemStateID K_INTRO_TUTORIAL    = new SpawnSystemStateID();
		public static readonly SpawnSystemStateID K_SPAWNING          = new SpawnSystemStateID();
		public static readonly SpawnSystemStateID K_FINISHED          = new SpawnSystemStateID();
	};

	public class InitState : FSMState
	{
		public InitState (SpawnSystemData a_data)
		{
			// The data argument is not stored; the state only records its ID.
			stateID = SpawnSystemStateID.K_INIT;
		}
		
        // called every time the FSM updates
        public override void DoUpdateState(GameObject a_gameObject)
		{

		}
	}

	public class CreateSpawnerState : FSMState
	{
		public CreateSpawnerState (SpawnSystemData a_data)
		{
			stateID = SpawnSystemStateID.K_CREATING_SPAWNER;
		}
		
		public override void DoOnEnterState()
		{

		}
		
		public override void DoUpdateState(GameObject a_gameObject)
		{

		}
	}
}

public class SpawnSystemControl : MonoBehaviour
{
	public SpawnSystemData m_data = new SpawnSystemData();
	private FSMSystem m_fsm;
	private SpawnSystemFSM.InitState m_initState;
	/// <summary>
	/// Set by ParseBossData only when boss wave data carries a zombie list, so otherwise it keeps
	/// any earlier value; InitBossWave consumes it.
	/// </summary>
	public IList<MessagePackObject> bossWaveZombies;
	/// <summary>
	/// Count of queued zombies per type string, rebuilt on every InitSpawnSystem call.
	/// </summary>
	public Dictionary<string, int> typeCounts;

    /// <summary>
    /// Both modifiers are set in InitSpawnSystem and applied by ParseZombieData, so parsing before
    /// the first InitSpawnSystem uses 0 for each, which makes parsed health 0.
    /// </summary>
    private float m_healthModifier;
    private float m_speedModifier;

	public void SetTransition(Transition a_trans)
	{
		// m_fsm is created in Awake, so this call needs Awake to have run first.
		m_fsm.DoTransition(a_trans);
	}

	void Awake()
	{
		InitFSM();
	}
	
	public void Reset()
	{
		// GetNextState returns StateID.none when the current state has no K_FINISH transition; the
		// finished state has none, so a second Reset does nothing.
		if(m_fsm.CurrentState.GetNextState(SpawnSystemFSM.SpawnSystemTransition.K_FINISH) != StateID.none)
		{
			m_data.m_spawner.Reset();
			SetTransition(SpawnSystemFSM.SpawnSystemTransition.K_FINISH);
		}
	}

	public void InitSpawnSystem(IList<MessagePackObject> a_zombieSpawnData, MessagePackObjectDictionary zombieTypeData)
	{
		float totalHealth = 0;
		typeCounts = new Dictionary<string, int>();

        // zombie health modifier from van artifacts
        m_healthModifier = 1.0f - VanArtifactManager.ZombieHealthModifier();
        m_speedModifier = VanArtifactManager.ZombieSpeedModifier();

        // Init empties the queue first, so each call replaces the previous wave rather than adding
        // to it.
        m_data.m_spawner.Init();

		if (a_zombieSpawnData != null)
		{
			foreach(MessagePackObject zombieData in a_zombieSpawnData)
			{
				// Entries that are not dictionaries are skipped; a null list leaves the queue
				// empty, but ZombieManager is still initialised with 0 health and the machine
				// still moves on with K_CREATE.
				if(zombieData.IsDictionary)
				{
					MessagePackObjectDictionary zdict = zombieData.AsDictionary();
					ZombieToSpawn zombie = new ZombieToSpawn();

					totalHealth += ParseZombieData(zdict, zombieTypeData, zombie);

					// A type that appears three times ends with a count of 3.
					if(typeCounts.ContainsKey(zombie.m_type))
					{
						typeCounts[zombie.m_type] += 1;
					}
					else
					{
						typeCounts.Add(zombie.m_type, 1);
					}

					m_data.m_spawner.AddZombieToSpawn(zombie);
				}
			}
		}

		ZombieManager.Instance.Init(totalHealth, typeCounts);
		// K_CREATE is registered only from the init, creating and finished states.
		SetTransition (SpawnSystemFSM.SpawnSystemTransition.K_CREATE);
	}

	public float ParseZombieData(MessagePackObjectDictionary zombieData, MessagePackObjectDictionary zombieTypeData, ZombieToSpawn zombie)
	{
		// The entry's id is an integer key into zombieTypeData; that type entry's own id is the
		// type string stored on the zombie.
		int spawnerIndex = zombieData["id"].AsInt32();
		MessagePackObjectDictionary dict = zombieTypeData[spawnerIndex].AsDictionary();
		zombie.m_type = dict["id"].AsString();

		// Keys t, s, c, v_i and s_c are read per entry, while h, a, e_r, e_d and v_f come from the
		// type entry; a missing optional key leaves that field at its existing value.
		if(zombieData.ContainsKey("t"))
		{ 
			zombie.m_spawnTime     = zombieData["t"].AsSingle();
		}

        if (dict.ContainsKey("h"))
		{
            // Example: an artifact health value of 0.25 gives a modifier of 0.75, so a type with h
            // 200 spawns with 150 health.
            zombie.m_health        = dict["h"].AsSingle() * m_healthModifier;
		}

		if(zombieData.ContainsKey("s"))
		{
			zombie.m_speed         = zombieData["s"].AsSingle();
		}

        zombie.m_speedModifier = m_speedModifier;

		if(zombieData.ContainsKey("c"))
		{
			zombie.m_coins         = zombieData["c"].AsInt32();
		}
			
		// Read without a presence check, so every type entry must carry a.
		zombie.m_attackStrength = dict["a"].AsSingle();

		if(dict.ContainsKey("e_r"))
		{
			zombie.m_explosionRadius = dict["e_r"].AsSingle();
		}

		if(dict.ContainsKey("e_d"))
		{
			zombie.m_explosionDamage = dict["e_d"].AsInt32();
		}

		if(zombieData.ContainsKey("v_i"))
		{
			zombie.m_initVelocity = zombieData["v_i"].AsSingle();
		}

		if(dict.ContainsKey("v_f"))
		{
			zombie.m_fallVelocity = dict["v_f"].AsSingle();
		}

		if (zombieData.ContainsKey("s_c"))
		{
			zombie.m_crawlSpeed = zombieData["s_c"].AsSingle();
		}

        // Returned for the caller's health total; if the type lacks h, this is whatever m_health
        // already held.
        return zombie.m_health;
	}

    public void ParseBossData(MessagePackObjectDictionary bossData, MessagePackObjectDictionary zombieTypeData, BossToSpawn boss, StageData stageData)
    {
        UnityEngine.Debug.Log("ParseBossData: " + bossData.PrettyPrint());
        foreach (MessagePackObject key in bossData.Keys)
        {
            UnityEngine.Debug.Log("boss: " + key);
        }

        if (bossData.ContainsKey("boss_type"))
        {
            boss.m_type = bossData["boss_type"].AsString();
            UnityEngine.Debug.Log("boss_type: " + boss.m_type);
        }

        // boss_wave_data is checked first, and the three named boss blocks are exclusive
        // alternatives, so only the first key found in this order is used.
        if (bossData.ContainsKey("boss_wave_data"))
        {
			MessagePackObjectDictionary waveData = bossData["boss_wave_data"].AsDictionary();
            if (waveData.ContainsKey("boss_wave_zombies"))
            {
                bossWaveZombies = waveData["boss_wave_zombies"].AsList();
            }
            else
            {
                UnityEngine.Debug.Log("boss wave data but no boss wave zombies");
            }

            if (waveData.ContainsKey("bt"))
            {
				// BossTemplateName comes from bt here, or from a fixed name in the branches below.
				stageData.BossTemplateName = waveData["bt"].AsString();
            }
        }
		else if(bossData.ContainsKey("boomer_king_data"))
		{
			ReadBossAttributes(bossData["boomer_king_data"].AsDictionary(), zombieTypeData, boss);
			stageData.BossTemplateName = "boomer king";
		}
        else if (bossData.ContainsKey("totem_summoner_data"))
        {
            ReadBossAttributes(bossData["totem_summoner_data"].AsDictionary(), zombieTypeData, boss);
            stageData.BossTemplateName = "totem summoner";
        }
        else if (bossData.ContainsKey("shield_defender_data"))
        {
            ReadBossAttributes(bossData["shield_defender_data"].AsDictionary(), zombieTypeData, boss);
            stageData.BossTemplateName = "shield defender";
        }
    }

	private void ReadBossAttributes(MessagePackObjectDictionary bossData, MessagePackObjectDictionary zombieTypeData, BossToSpawn boss)
	{
		if (bossData.ContainsKey("duration"))
		{
			boss.m_duration = bossData["duration"].AsSingle();
		}

		if (bossData.ContainsKey("boss_health"))
		{
			boss.m_health = bossData["boss_health"].AsSingle();
		}

		if (bossData.ContainsKey("attack_damage"))
		{
			boss.m_attackStrength = bossData["attack_damage"].AsSingle();
		}

		if(bossData.ContainsKey("shot_damage_mod"))
		{
			boss.m_shotDamageMod = bossData["shot_damage_mod"].AsSingle();
		}

		if(bossData.ContainsKey("spawn_pos_x"))
		{
			boss.m_spawnPosition.x = bossData["spawn_pos_x"].AsSingle();
		}

		if(bossData.ContainsKey("spawn_pos_y"))
		{
			boss.m_spawnPosition.y = bossData["spawn_pos_y"].AsSingle();
		}

		if(bossData.ContainsKey("target_pos_x"))
		{
			boss.m_targetPosition.x = bossData["target_pos_x"].AsSingle();
		}

		if(bossData.ContainsKey("target_pos_y"))
		{
			boss.m_targetPosition.y = bossData["target_pos_y"].AsSingle();
		}

		if(bossData.ContainsKey("warp_points"))
		{
			// Each point must be a dictionary that holds both x and y.
			IList<MessagePackObject> points = bossData["warp_points"].AsList();
			boss.m_warpPoints = new List<Vector2>();
			foreach(MessagePackObject point in points)
			{
				MessagePackObjectDictionary cDict = point.AsDictionary();
				float x = cDict["x"].AsSingle();
				float y = cDict["y"].AsSingle();
				boss.m_warpPoints.Add(new Vector2(x, y));
			}
		}

		if(bossData.ContainsKey("m"))
		{
			// Each minion entry must hold dT, sT, n and m; m is parsed as an ordinary zombie entry
			// against the same type table, so its health uses the current m_healthModifier.
			boss.m_minionList = new List<BossToSpawn.MinionData>();
			MessagePackObjectDictionary minions = bossData["m"].AsDictionary();
			foreach(KeyValuePair<MessagePackObject, MessagePackObject> obj in minions)
			{
				// MinionData is filled field by field and is added to the list only after all four
				// fields are set.
				BossToSpawn.MinionData minionData;
				MessagePackObjectDictionary minData = obj.Value.AsDictionary();
                minionData.m_delayTimer = minData["dT"].AsSingle();
                minionData.m_spawnTimer = minData["sT"].AsSingle();
                minionData.m_spawnNum = minData["n"].AsInt32();
                ZombieToSpawn minion = new ZombieToSpawn();
				ParseZombieData(minData["m"].AsDictionary(), zombieTypeData, minion);
				minionData.m_minion = minion;
				boss.m_minionList.Add(minionData);
			}
		}
	}
	
	public void StartSpawnSystem()
	{
		// K_BEGIN is registered from the creating and tutorial intro states; K_BEGIN_TUTORIAL is
		// registered only from the creating state.
		SetTransition(SpawnSystemFSM.SpawnSystemTransition.K_BEGIN);
	}

	public void StartTutorialSpawnSystem()
	{
		SetTransition(SpawnSystemFSM.SpawnSystemTransition.K_BEGIN_TUTORIAL);
	}

	public void InitBossWave(MessagePackObjectDictionary zombieTypeData)
	{
		// Does nothing when no boss wave list was stored or the list is empty; otherwise
		// InitSpawnSystem replaces the queue with it.
		if(bossWaveZombies != null && bossWaveZombies.Count > 0)
		{
			InitSpawnSystem(bossWaveZombies, zombieTypeData);
		}
	}

	void Update()
	{
		// While the game is paused, the current state gets no updates, so its timing does not
		// advance.
		if(!GameplayStateManager.Instance.Paused)
		{
			m_fsm.CurrentState.DoUpdateState(gameObject);
		}
	}

	void InitFSM()
	{
		m_initState = new SpawnSystemFSM.InitState(m_data);
		// Transition table: init and finished lead to creating; creating can re-enter itself or
		// move to spawning or to the tutorial intro; the tutorial intro moves to spawning; every
		// state except finished can move to finished.
		m_initState.AddTransition(SpawnSystemFSM.SpawnSystemTransition.K_CREATE, 
			SpawnSystemFSM.SpawnSystemStateID.K_CREATING_SPAWNER);
		m_initState.AddTransition(SpawnSystemFSM.SpawnSystemTransition.K_FINISH, 
			SpawnSystemFSM.SpawnSystemStateID.K_FINISHED);
		
		SpawnSystemFSM.CreateSpawnerState createState = new SpawnSystemFSM.CreateSpawnerState(m_data);
		createState.AddTransition(SpawnSystemFSM.SpawnSystemTransition.K_CREATE, 
			SpawnSystemFSM.SpawnSystemStateID.K_CREATING_SPAWNER);
		createState.AddTransition(SpawnSystemFSM.SpawnSystemTransition.K_BEGIN, 
			SpawnSystemFSM.SpawnSystemStateID.K_SPAWNING);
		createState.AddTransition(SpawnSystemFSM.SpawnSystemTransition.K_BEGIN_TUTORIAL, 
			SpawnSystemFSM.SpawnSystemStateID.K_INTRO_TUTORIAL);
		createState.AddTransition(SpawnSystemFSM.SpawnSystemTransition.K_FINISH, 
			SpawnSystemFSM.SpawnSystemStateID.K_FINISHED);

		SpawnSystemFSM.TutorialIntroState tutState = new SpawnSystemFSM.TutorialIntroState(m_data);
		tutState.AddTransition(SpawnSystemFSM.SpawnSystemTransition.K_BEGIN, 
			SpawnSystemFSM.SpawnSystemStateID.K_SPAWNING);
		tutState.AddTransition(SpawnSystemFSM.SpawnSystemTransition.K_FINISH, 
			SpawnSystemFSM.SpawnSystemStateID.K_FINISHED);

		SpawnSystemFSM.SpawningState spawnState = new SpawnSystemFSM.SpawningState(m_data);
		spawnState.AddTransition(SpawnSystemFSM.SpawnSystemTransition.K_FINISH, 
			SpawnSystemFSM.SpawnSystemStateID.K_FINISHED);

		SpawnSystemFSM.FinishedState finState = new SpawnSystemFSM.FinishedState(m_data);
		finState.AddTransition(SpawnSystemFSM.SpawnSystemTransition.K_CREATE, 
			SpawnSystemFSM.SpawnSystemStateID.K_CREATING_SPAWNER);

		m_fsm = new FSMSystem();
		m_fsm.AddState(m_initState);
		m_fsm.AddState(createState);
		m_fsm.AddState(tutState);
		m_fsm.AddState(spawnState);
		m_fsm.AddState(finState);

		// trigger first update
		m_fsm.CurrentState.DoUpdateState(gameObject);
	}
}

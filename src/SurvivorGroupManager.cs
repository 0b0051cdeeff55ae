/*
 * Scene singleton that spawns survivor puppets under fixed child slots and keeps them in line with
 * the local player's team. Awake sums the team_damage passive bonus, subscribes to team, player
 * and upgrade events, finds the leader and requests puppets for occupied slots whose child is
 * inactive. Each puppet comes back through the PreparePuppet callback, which finds the member's
 * slot by id and hands off to InitLeader for slot 0 or InitSurvivor otherwise. An upgrade of a
 * team member only sets a flag; the next local player update then refreshes every
 * SurvivorControl's modifiers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class SurvivorGroupManager : MonoBehaviour {
	private static SurvivorGroupManager _instance;

	public Vector3 m_fallbackPosition;

	public float m_passiveBonus;

	private bool m_shouldUpdate;

	/// <summary>
	/// Found once with FindObjectOfType and cached; stays null if no such component is in the
	/// scene.
	/// </summary>
	public static SurvivorGroupManager Instance {
		get {
			if (_instance == null) {
				_instance = (UnityEngine.Object.FindObjectOfType(typeof(SurvivorGroupManager)) as SurvivorGroupManager);
			}
			return _instance;
		}
	}

	public bool IsTimeToRetreat {
		get;
		set;
	}

	public bool IsTimeToAdvance {
		get;
		set;
	}

	public int SurvivorStillToLoad {
		get;
		set;
	}

	public int TeamSize {
		get;
		set;
	}

	public GameObject Leader {
		get;
		set;
	}

	/// <summary>
	/// LocalPlayerUpdated runs first so m_passiveBonus is set before survivors compute damage. The
	/// leader lookup includes inactive children and expects at least one LeaderControl.
	/// </summary>
	private void Awake() {
		LocalPlayerUpdated();
		LocalPlayer.Instance.OnTeamUpdated += CheckTeam;
		LocalPlayer.Instance.OnLocalPlayerUpdated += LocalPlayerUpdated;
		GameAppStateManager.Instance.m_gameEvent.OnSurvivorUpgraded += SurvivorUpgraded;
		Leader = base.GetComponentsInChildren<LeaderControl>(true)[0].gameObject;
		LoadSurvivors();
	}

	private void OnDestroy() {
		LocalPlayer.Instance.OnTeamUpdated -= CheckTeam;
		LocalPlayer.Instance.OnLocalPlayerUpdated -= LocalPlayerUpdated;
		// The Unity bool check covers a GameAppStateManager that is already destroyed during
		// teardown.
		if (GameAppStateManager.Instance) {
			GameAppStateManager.Instance.m_gameEvent.OnSurvivorUpgraded -= SurvivorUpgraded;
		}
	}

	/// <summary>
	/// Resets to 0 and sums again, so repeated updates don't stack; two members each with a
	/// team_damage value of 0.05 give 0.1.
	/// </summary>
	private void LocalPlayerUpdated() {
		m_passiveBonus = 0f;
		foreach (KeyValuePair<int, SurvivorStageProperties> current in LocalPlayer.Instance.team) {
			SurvivorInfo survivor = LocalPlayer.Instance.survivors[current.Value.id];
			if (survivor.passive.id == "team_damage") {
				m_passiveBonus += survivor.passive.CurrentValue;
			}
		}
		// Set by SurvivorUpgraded and cleared before the refresh, so one upgrade triggers one
		// recompute.
		if (m_shouldUpdate) {
			m_shouldUpdate = false;
			SurvivorControl[] survivorControls = Instance.gameObject.GetComponentsInChildren<SurvivorControl>();
			for (int i = 0; i < survivorControls.Length; i++) {
				SurvivorControl survivorControl = survivorControls[i];
				survivorControl.m_data.UpdateSurvivor();
			}
		}
	}

	/// <summary>
	/// Only an upgrade of a member currently in the team marks the survivors for refresh.
	/// </summary>
	private void SurvivorUpgraded(GameEvent.SurvivorUpgradeType type, string id) {
		foreach (KeyValuePair<int, SurvivorStageProperties> current in LocalPlayer.Instance.team) {
			if (current.Value.id == id) {
				m_shouldUpdate = true;
			}
		}
	}

	/// <summary>
	/// Checks slots 0 to 4 and skips any whose child is already active, so loaded members are not
	/// requested twice.
	/// </summary>
	public void LoadSurvivors() {
		SurvivorStillToLoad = 0;
		for (int i = 0; i < 5; i++) {
			SurvivorStageProperties teamMember = LocalPlayer.Instance.GetTeamMember(i, null);
			if (teamMember != null && !base.gameObject.transform.GetChild(i).gameObject.activeInHierarchy) {
				LoadSurvivor(i, teamMember.id);
			}
		}
	}

	public void CheckTeam() {
		int teamSize = LocalPlayer.Instance.GetTeamSize();
		// TeamSize is synced to the team size after each check, so loading runs again only when
		// the counts differ.
		if (teamSize != TeamSize) {
			LoadSurvivors();
			// Assigned after LoadSurvivors, replacing the increments that LoadSurvivor makes.
			TeamSize = teamSize;
		}
	}

	public void Runaway() {
		IsTimeToRetreat = true;
		SoundManager.Instance.PlaySFX(SFXEvent.Gameplay_Survivors_Fleeing);
	}

	public void ResetPlayerAmmo() {
	}

	public void ResetAllSurvivors() {
		IsTimeToRetreat = false;
		IsTimeToAdvance = false;
		foreach (Transform child in base.transform) {
			if (child.gameObject.activeInHierarchy && child.GetComponent<SurvivorControl>() != null) {
				child.GetComponent<SurvivorControl>().Reset();
			}
		}
	}

	/// <summary>
	/// Each slot's renderers go on their own "survivor_N" sorting layer. The puppet is parented to
	/// the slot child at its local origin, and the slot is activated only after LeaderControl.Init.
	/// </summary>
	public void InitLeader(GameObject a_puppet, int a_slot, string a_id) {
		string id = a_id;
		Transform child = base.gameObject.transform.GetChild(a_slot);
		GameObject slotObject = child.gameObject;
		Renderer[] renderers = a_puppet.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++) {
			Renderer renderer = renderers[i];
			renderer.sortingLayerName = "survivor_" + a_slot;
		}
		GunLoader gunLoader = UnityEngine.Object.FindObjectOfType<GunLoader>();
		gunLoader.EquippedWeapon(LocalPlayer.Instance.survivors[a_id].gunType, a_puppet, LocalPlayer.Instance.survivors[a_id].rankStats.currentLvl, "survivor_" + a_slot, id);
		a_puppet.transform.SetParent(child);
		a_puppet.transform.localPosition = new Vector3(0f, 0f, 0f);
		slotObject.GetComponent<LeaderView>().m_puppet = a_puppet;
		slotObject.GetComponent<LeaderControl>().Init(a_slot);
		slotObject.SetActive(true);
		SurvivorSFX.Instance.LoadLeader(slotObject, id);
	}

	/// <summary>
	/// Same steps as InitLeader, plus moving the slot's upgrade particle effects to the slot layer
	/// and notifying the tutorial before init.
	/// </summary>
	public void InitSurvivor(GameObject a_puppet, int a_slot, string a_id) {
		string id = a_id;
		Transform child = base.gameObject.transform.GetChild(a_slot);
		GameObject go = child.gameObject;
		Renderer[] renderers = a_puppet.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++) {
			Renderer renderer = renderers[i];
			renderer.sortingLayerName = "survivor_" + a_slot;
		}
		SurvivorUpgradePFX[] upgradePfxs = go.GetComponentsInChildren<SurvivorUpgradePFX>(true);
		for (int j = 0; j < upgradePfxs.Length; j++) {
			SurvivorUpgradePFX survivorUpgradePFX = upgradePfxs[j];
			survivorUpgradePFX.SetParticleSystemLayer("survivor_" + a_slot);
		}
		GunLoader gunLoader = UnityEngine.Object.FindObjectOfType<GunLoader>();
		gunLoader.EquippedWeapon(LocalPlayer.Instance.survivors[a_id].gunType, a_puppet, LocalPlayer.Instance.survivors[a_id].rankStats.currentLvl, "survivor_" + a_slot, id);
		a_puppet.transform.SetParent(child);
		a_puppet.transform.localPosition = new Vector3(0f, 0f, 0f);
		go.GetComponent<SurvivorView>().m_puppet = a_puppet;
		TutorialManager.Instance.OnSurvivorAddedToTeam(a_puppet, a_slot, a_id);
		go.GetComponent<SurvivorControl>().Init(a_slot);
		go.SetActive(true);
		SurvivorSFX.Instance.LoadSurvivor(go, id);
	}

	/// <summary>
	/// The slot is found again by id in the current team, so a member who moved slots while loading
	/// goes to the new slot; key 0 takes the leader path.
	/// </summary>
	private void PreparePuppet(string id, GameObject survivorPrefab) {
		GameObject puppet = UnityEngine.Object.Instantiate(survivorPrefab);
		SurvivorStillToLoad--;
		int key = -1;
		foreach (KeyValuePair<int, SurvivorStageProperties> current in LocalPlayer.Instance.team) {
			if (current.Value.id == id) {
				key = current.Key;
				break;
			}
		}
		if (key == 0) {
			InitLeader(puppet, key, id);
		} else {
			InitSurvivor(puppet, key, id);
		}
	}

	/// <summary>
	/// The slot argument only appears in the log; PreparePuppet resolves the slot from the id.
	/// </summary>
	public void LoadSurvivor(int slot, string a_survivorId) {
		Debug.Log("request puppet: "+a_survivorId+"@"+slot);
		GameAppStateManager.Instance.m_puppetLoader.GetPuppet(a_survivorId, new PuppetLoader.PuppetReady(PreparePuppet));
		SurvivorStillToLoad++;
		TeamSize++;
	}

	/// <summary>
	/// Does nothing when the leader object has no LeaderControl.
	/// </summary>
	public void ReloadLeader() {
		if (Leader.GetComponent<LeaderControl>()) {
			Leader.GetComponent<LeaderControl>().Reload();
		}
	}
}

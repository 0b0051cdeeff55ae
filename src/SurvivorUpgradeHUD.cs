/*
 * Keeps child stat panels bound to the survivors on the local player's team, refreshing them when
 * the local player updates or the crate screen closes. Awake subscribes both handlers and
 * OnDestroy removes them.
 */
using UnityEngine;
using System.Collections.Generic;

public class SurvivorUpgradeHUD : MonoBehaviour
{
	private static SurvivorUpgradeHUD _instance;
	public static SurvivorUpgradeHUD Instance
	{
		get
		{
			// Finds the component in the scene on first access and caches it afterwards.
			if (_instance == null)
			{
				_instance = FindObjectOfType<SurvivorUpgradeHUD>();
			}
			return _instance;
		}
	}


	void Awake () {
		LocalPlayer.Instance.OnLocalPlayerUpdated +=
			new LocalPlayer.LocalPlayerUpdated(EnableHUDForActiveSurvivors);
		GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenuChanged +=
			new GameEvent.FEScreenChanged(OnFrontEndMenu);
	}

	void OnDestroy() {
		LocalPlayer.Instance.OnLocalPlayerUpdated -=
			new LocalPlayer.LocalPlayerUpdated(EnableHUDForActiveSurvivors);
		// Unsubscribing is skipped when the manager is null or destroyed.
		if (GameAppStateManager.Instance)
		{
			GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenuChanged -=
				new GameEvent.FEScreenChanged(OnFrontEndMenu);
		}
	}

	public void EnableHUDForActiveSurvivors()
	{
		if (!StageManager.Instance.m_data.IsOnRun)
		{
			return;
		}

		// Panels are fetched including inactive ones, so hidden slots can be reused, while only
		// active survivors are matched.
		StatUIScript[] statHUDs = gameObject.GetComponentsInChildren<StatUIScript>(true);
		SurvivorControl[] survivors = SurvivorGroupManager.Instance.GetComponentsInChildren<SurvivorControl>(false);
		int slot = 0;
		// Panels fill in team order, one per match; for example, two matches show panels 0 and 1.
		foreach(KeyValuePair<int, SurvivorStageProperties> survivor in LocalPlayer.Instance.team)
		{
			foreach(SurvivorControl survivorControl in survivors)
			{
				if (survivorControl.m_data.m_Id == survivor.Value.id)
				{
					statHUDs[slot].SetSurvivorControl(survivorControl);
					statHUDs[slot].gameObject.SetActive(true);
					++slot;
				}
			}
		}

		// Every panel past the last filled slot is hidden.
		for(int i=slot; i<statHUDs.Length; ++i)
		{
			statHUDs[i].gameObject.SetActive(false);
		}
	}

	public void EnableHUDForActiveSurivor(SurvivorControl a_survivor, int a_slot)
	{
		StatUIScript[] statHUDs = gameObject.GetComponentsInChildren<StatUIScript>(true);
		statHUDs[a_slot].SetSurvivorControl(a_survivor);
		statHUDs[a_slot].gameObject.SetActive(true);
	}

	public void OnFrontEndMenu(GameEvent.FEScreen screen, bool open)
	{
		// Only closing the crate screen triggers a refresh.
		if (screen == GameEvent.FEScreen.Crate && !open)
		{
			EnableHUDForActiveSurvivors();
		}
	}
}

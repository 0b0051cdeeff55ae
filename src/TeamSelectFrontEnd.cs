/*
 * Tells the game event hub that the team-select screen opened when enabled, and that it closed
 * when destroyed.
 */
using UnityEngine;


public class TeamSelectFrontEnd : MonoBehaviour 
{
	// Use this for initialization
	void OnEnable () 
	{
		GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.TeamSelect, true);
	}

	void OnDestroy()
	{
		if (GameAppStateManager.Instance)
		{
			GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.TeamSelect, false);
		}
	}
}

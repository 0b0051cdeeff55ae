/*
 * Shows the player's best day, highestStage plus one, in this object's Text, and refreshes it
 * whenever LocalPlayer raises its update event.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordRun : MonoBehaviour 
{
	void Start()
	{
		DoUpdate();
		LocalPlayer.Instance.OnLocalPlayerUpdated += DoUpdate;
	}

	void OnDisable()
	{
		LocalPlayer.Instance.OnLocalPlayerUpdated -= DoUpdate;
	}

	void DoUpdate()
	{
		GetComponent<Text>().text = "DAY " + (LocalPlayer.Instance.highestStage + 1).ToString();
	}
}

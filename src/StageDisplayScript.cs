/*
 * Writes the current day, currentStage plus one, into every m_stageDisplays text on each enable or
 * DoUpdate call.
 */
using System;
using UnityEngine;

public class StageDisplayScript : MonoBehaviour 
{
	public UnityEngine.UI.Text[] m_stageDisplays;
	public UnityEngine.UI.Text[] m_stageRecordDisplays;

	void OnEnable()
	{
		DoUpdate();
	}

	public void DoUpdate()
	{
		foreach( UnityEngine.UI.Text display in m_stageDisplays )
		{
			display.text = String.Format("DAY {0}", LocalPlayer.Instance.currentStage + 1 );
		}
	}
}

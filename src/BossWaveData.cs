/*
 * Wave state for the boss wave control: a flag for an empty wave, the wave's zombie entries as
 * MessagePack objects, and an OnEnter event that is raised by setting HasEntered to true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MsgPack;

[System.Serializable]
public class BossWaveData : ZombieData
{
	public bool IsWaveEmpty = false;

	[Header("Boss Wave Data")]
	public IList<MessagePackObject> bossWaveZombies;

	// Constructor
	public BossWaveData()
	{
		
	}

	public void SetTargetPoint(Vector3 a_position)
	{}
	
	// Events
	public delegate void OnEnterAction();
	public event OnEnterAction OnEnter;
	public bool HasEntered { set{if(value && OnEnter!=null)OnEnter();} }
}

/*
 * Spawn settings for a boss, extending the ordinary zombie entry with walk duration, shot scaling,
 * start and end positions, warp points and a list of minion entries.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BossToSpawn : ZombieToSpawn {

	[SerializeField]
	public string m_bossType = string.Empty;

	[SerializeField]
	public float m_duration = 0;
	[SerializeField]
	public float m_shotDamageMod = 1.0f;

	[SerializeField]
	public Vector3 m_spawnPosition = new Vector3(0,0,0);
	[SerializeField]
	public Vector3 m_targetPosition = new Vector3(0,0,0);

	[SerializeField]
	public List<MinionData> m_minionList = null;

	[SerializeField]
	public List<Vector2> m_warpPoints = null;

	[System.Serializable]
	public struct MinionData
	{
		public ZombieToSpawn m_minion;
		public float m_delayTimer;
		public float m_spawnTimer;
		public int m_spawnNum;
	}
}

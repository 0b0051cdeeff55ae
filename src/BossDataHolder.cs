using UnityEngine;

/// <summary>
/// This only holds inspector-assigned references and values; it has no behaviour of its own.
/// </summary>
public class BossDataHolder : MonoBehaviour {

	public GameObject m_bossPrefab;
	public BoomerKingBossData m_bossData;
	public ZombieToSpawn m_minion;

	public Vector3 m_spawnPosition = new Vector3(12.0f, 0.0f, 0.0f);

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

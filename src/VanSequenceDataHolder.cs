using UnityEngine;

public class VanSequenceDataHolder : MonoBehaviour
{
	public VanData m_vanData;

	public VanZombieSpawnData m_vanZombieSpawnData;

	/// <summary>
	/// VanData must initialize first because the spawn data reads its CurrentLevel01.
	/// </summary>
	void Awake()
    {

        m_vanData.Initialize();
        m_vanZombieSpawnData.Initialize(m_vanData);
    }
	
	// Update is called once per frame
	void Update ()
    {
	}
}

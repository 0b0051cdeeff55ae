/*
 * Spawns pooled diamond pickups that burst upward from a point, and tracks the stage's diamond
 * tally shown on the coin display. Awake builds the pool from the diamond prefab. Each spawned
 * diamond is given the wallet icon's position and the display. AddDiamondsToWallet updates the
 * tally, then raises OnDiamondReceived for listeners.
 */
using UnityEngine;

/* Sunday 4 March 2018
 * 
 * Diamond manager will handle diamonds, DUH
 * 
 * The manager will handle interactions with the global coin counter.
 * 
 * It will also handle interactions with the gameplay diamond script, 
 * as prefabs are created and orchestrated.
 */
public class DiamondManager : MonoBehaviour
{
	static DiamondManager _instance = null;

	public GameObject m_diamondPrefab = null;
	public CoinDisplayScript m_coinDisplay = null;

	public GameObject m_diamondIcon = null;

	public int m_totalDiamondsInStage;

	private int m_remainingDiamondsInStage = 0;

	public AudioClip m_coinSound = null;

	int m_remainingDrops = 0;
	float m_dropRate;

	long m_stageDiamondCount = 0;

	public delegate void DiamondAction();
	public event DiamondAction OnDiamondReceived;

	public float DiamondValue { get; set; }

	public float StageDiamondCount
	{
		get
		{
			return m_stageDiamondCount;
		}
		set
		{
			// The cast drops the fraction, so 2.9 becomes 2. The display then shows the player's
			// premium currency plus this stage count.
			m_stageDiamondCount = (long)value;
			m_coinDisplay.SetPremiumCurrency(LocalPlayer.Instance.premiumCurrency + MathExtensions.RoundAwayFromZeroToInt(m_stageDiamondCount));
		}
	}

	public static DiamondManager Instance
	{
		get
		{
			// Unity's overloaded bool check also treats a destroyed cached object as missing, so
			// the instance is found again with FindObjectOfType.
			if (!_instance)
			{
				_instance = FindObjectOfType<DiamondManager>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		ObjectPoolManager.Instance.CreatePool(m_diamondPrefab, this.transform, 30, 40, true);
	}

	public void AddDiamondsToWallet(float a_value)
	{
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Coin_Collected);
		// Assigns a_value as the stage count, which refreshes the display before listeners run.
		StageDiamondCount = a_value;
		if (OnDiamondReceived != null)
		{
			OnDiamondReceived();
		}
	}

	public void DropDiamonds(Vector3 a_pos, int a_numDiamonds)
	{
		CreateDiamond(a_pos, a_numDiamonds);
	}

	public void CreateDiamond(Vector3 a_pos, int a_numDiamonds)
	{
		for (int i = 0; i < a_numDiamonds; i++)
		{
		    GameObject diamondObject = ObjectPoolManager.Instance.GetObject(m_diamondPrefab.name);
			
			if (diamondObject != null)
			{
				var diamondTransform = diamondObject.transform;
				diamondTransform.position = a_pos;

				// The integer Random.Range excludes its maximum, so the tilt is a whole angle from
				// -15 to 14 degrees.
				Vector3 dropVector = (Quaternion.AngleAxis(UnityEngine.Random.Range(-15, 15), Vector3.forward) * Vector3.up);
				dropVector.Normalize();
				// Speed is 80% of gravity's magnitude; a gravity y of -10 gives a speed of 8.
				diamondObject.GetComponent<Rigidbody2D>().velocity = dropVector * Mathf.Abs(StageManager.Instance.m_data.Gravity.y * 0.8f);

				var diamond = diamondObject.GetComponent<GameplayDiamondScript>();
				Debug.Log("Is diamond found? " + (diamond != null));
				diamond.Init(m_diamondIcon.transform.position, m_coinDisplay, 1);
			}
		}
	}
}

/*
 * Spawns pooled coins that burst upward from a point, and keeps a running stage total of collected
 * coin value that the on-screen counter adds to the player's saved coins. Awake must create the
 * coin pool before any drop, because CreateCoin fetches coins from it by prefab name. When a coin
 * is collected, AddCoinsToWallet plays a sound, raises StageCoinCount (whose setter refreshes the
 * label), then fires OnCoinReceived. The shared instance is located lazily in the scene.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// Handles the Spawning and the collecting of all, drops that appear during the stage
/// </summary>
public class CoinManager : MonoBehaviour
{
	public GameObject m_coinPrefab = null;

	public GameObject m_walletIcon = null;
	public Text m_ingameUICoinCount = null;

	public int m_totalCoinsInStage;
	private int m_remainingCoinsInStage;

	public float CoinValue { get; set; }
	public float WinBonus { get; set; }

	public AudioClip m_coinSound = null;

	private int m_remainingDrops = 0;

	// drop rate is depricated
	private float m_dropRate;

	public delegate void CoinAction();
	public event CoinAction OnCoinReceived;

	private static CoinManager _instance;
	private float m_stageCoinCount = 0f;
	public float StageCoinCount
	{
		get
		{
			return m_stageCoinCount;
		}
		set
		{
			m_stageCoinCount = value;
			// The stage total is rounded away from zero before it is added, so 100 saved coins
			// plus 2.5 collected shows the converted value of 103.
			m_ingameUICoinCount.text = TuningManager.Instance.currencyTuning.Convert(LocalPlayer.Instance.coins + m_stageCoinCount.RoundAwayFromZeroToInt());
		}
	}

	public static CoinManager Instance
	{
		get
		{
			// Searches the scene only while nothing is cached, and still returns null if the scene
			// has no CoinManager.
			if (_instance == null)
			{
				_instance = FindObjectOfType<CoinManager>();
			}
			return _instance;
		}
	}

	private int uiLayer = -1;
	private int uiPuppetsLayer = -1;

	void Awake()
	{
		ObjectPoolManager.Instance.CreatePool(m_coinPrefab, transform, 40, 50, true);
		uiLayer = SortingLayer.NameToID("ui");
		uiPuppetsLayer = SortingLayer.NameToID("ui_puppets");
	}
	public Vector3 GetCoinTarget()
	{
		return m_walletIcon.transform.position;
	}
	public void AddCoinsToWallet(float a_value)
	{
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Coin_Collected);
		StageCoinCount += a_value;
		if (OnCoinReceived != null)
		{
			OnCoinReceived();
		}
	}
	public void DropCoins(Vector3 a_pos, int a_numCoins)
	{
		// Every coin in this drop takes the current CoinValue.
		DropCoins(a_pos, a_numCoins, CoinValue);
	}
	public void DropCoins(Vector3 a_pos, int a_numCoins, float a_value)
	{
		CreateCoin(a_pos, a_numCoins, a_value);
	}

	public void CreateCoin(Vector3 a_pos, int a_numCoins, float a_value)
	{
		// Loops a_numCoins times, so a zero or negative count spawns nothing; a coin is skipped
		// when the pool returns null.
		for (int i = a_numCoins, j = 0; j < i; j++)
		{
			GameObject coin = ObjectPoolManager.Instance.GetObject(m_coinPrefab.name);
			if (coin != null)
			{
				Transform coinTransform = coin.transform;
				coinTransform.position = a_pos;
				// Integer Random.Range excludes its upper bound, so the launch direction tilts
				// between -15 and 14 degrees from straight up.
				Vector2 dir = Quaternion.AngleAxis(UnityEngine.Random.Range(-15, 15), Vector3.forward) * Vector3.up;
				dir.Normalize();
				// Launch speed is 0.8 of the vertical gravity's magnitude, so gravity.y of -10
				// launches coins at speed 8.
				coin.GetComponent<Rigidbody2D>().velocity = dir * Mathf.Abs(StageManager.Instance.m_data.Gravity.y * 0.8f);
				CoinScript cs = coin.GetComponent<CoinScript>();
				cs.Init();
				cs.m_value = a_value;
			}
		}
	}
	public void SetupForAbilityTutorial(bool enabled)
	{
		SpriteRenderer[] renderers = transform.GetComponentsInChildren<SpriteRenderer>();
		for(int i=0;i<renderers.Length;++i)
		{
			// Enabled moves every child sprite to the "ui" sorting layer; disabled moves them to
			// "ui_puppets".
			if(enabled)
				renderers[i].sortingLayerID = uiLayer;
			else
				renderers[i].sortingLayerID = uiPuppetsLayer;
		}
	}
}

/*
 * Animates a premium currency reward. A pool of icon copies is built over several frames. A
 * coroutine then launches up to twenty of them from a source rectangle toward the counter icon,
 * and the counter ticks up each time an icon reports its arrival. Input and the counter's own UI
 * refresh are off for the run. They come back once every launched icon has arrived; the counter
 * then shows the player's real total and the callback fires. Tapping speeds the run up, and
 * DismissScreen halts it and hides the pool.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class DiamondGiver : MonoBehaviour
{
	public delegate void Finished();

	/// <summary>
	/// Pool size: no reward launches more icons than this, however large the amount.
	/// </summary>
	const int k_max = 20;
	RectTransform m_targetRect;
	Transform m_holder;
	List<CurrencyObject> m_reward;

	float m_spawnDelay = 0.5f;
	float m_arriveDelay = 0.5f;

	CoinDisplayScript m_coinScript;

	long m_current;
	long m_value;

	public float m_speedFactor;
	int m_active;
	bool m_isActive;

	float m_lastSpawnPlay;
	float m_lastArrivePlay;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		Initialize();
	}

	/// <summary>
	/// True once Initialize has found the holder, which Awake does on creation.
	/// </summary>
	public bool IsInitialized { get { return m_holder != null; } }

	void Initialize()
	{
		// Cache the list of spawned objects to avoid a findchild everytime we add a diamond to the wallet.
		m_targetRect = base.transform.Find("TopPanel/PremiumCounter/Icon").GetComponent<RectTransform>();

		m_holder = base.transform.Find("holder");

		StartCoroutine( InitTokens( Time.deltaTime ) );
	}

	/// <summary>
	/// Copies the holder's first child until the holder has k_max children, spending at most
	/// maxFrameTime of real time per frame. The deactivated template stays at index 0, so list
	/// order matches child order.
	/// </summary>
	IEnumerator InitTokens( float maxFrameTime )
	{
		Transform template = m_holder.GetChild( 0 );
		template.gameObject.SetActive( false );

		m_reward = new List<CurrencyObject>( k_max );
		m_reward.Add( template.GetComponent<CurrencyObject>() );
		while ( m_holder.childCount < k_max )
		{
			float startTime = Time.realtimeSinceStartup;
			while ( Time.realtimeSinceStartup - startTime < maxFrameTime )
			{
				if ( m_holder.childCount >= k_max )
				{
					yield break;
				}

				Transform reward = Instantiate( template );
				reward.transform.SetParent( m_holder );
				m_reward.Add( reward.GetComponent<CurrencyObject>() );
			}
			yield return null;
		}
	}

	public void Spawn( RectTransform rectSource, CoinDisplayScript coinScript, long amount, float spawnrate, bool quick, DiamondGiver.Finished callback = null )
	{
		// Only one run at a time; a call made while one is playing is dropped and its callback
		// never runs.
		if ( m_isActive )
		{
			Debug.Log( "Diamond giver already active" );
			return;
		}

		StartCoroutine( SpawnRewardIcons( rectSource, coinScript, amount, spawnrate, quick, callback ) );
	}

	IEnumerator SpawnRewardIcons( RectTransform rectSource, CoinDisplayScript coinScript, long amount, float spawnrate, bool quick, Finished callback )
	{
		m_isActive = true;
		GameAppStateManager.Instance.m_input.SetInputEnabled(false);

		// pause for a short period so that the end of session screen can show the text
		yield return new WaitForSeconds( 0.1f );

		// One icon per unit up to the pool size: an amount of 7 launches 7 icons, while 500
		// launches as many as the holder has.
		int numToSpawn = amount > m_holder.childCount ? m_holder.childCount : (int)amount;

		// The player total already includes the reward, so the counter starts from the value
		// before it.
		m_current = LocalPlayer.Instance.premiumCurrency - amount;
		// Integer share per icon. For example, 45 over 20 icons adds 2 per arrival to reach +40,
		// and the final SetPremiumCurrency then shows the full total.
		m_value = amount / numToSpawn;

		m_coinScript = coinScript;
		m_coinScript.SetShouldUpdateUI( false );
		m_coinScript.SetPremiumCurrency( m_current );
		Vector2 source = RectTransformUtility.WorldToScreenPoint( Camera.main, rectSource.position );

		Vector2 target = new Vector2( m_targetRect.transform.position.x, m_targetRect.transform.position.y );

		m_active = 0;
		m_speedFactor = quick ? 3.5f : 1.0f;
		for ( int index = 0; index < numToSpawn; ++index )
		{
			CurrencyObject diamond = m_reward[index];
			diamond.Init( this, source, target, 5.0f );
			diamond.gameObject.SetActive( true );
			++m_active;

			PlaySpawnSfx();

			// The gap between launches shrinks as taps raise m_speedFactor; for example, a 0.1 s
			// spawnrate in quick mode waits about 0.029 s.
			yield return new WaitForSeconds( spawnrate / m_speedFactor );
		}

		// Waits until every launched icon has called OnArrive.
		while ( m_active > 0 )
		{
			yield return null;
		}

		coinScript.SetPremiumCurrency( LocalPlayer.Instance.premiumCurrency );
		coinScript.SetShouldUpdateUI( true );
		GameAppStateManager.Instance.m_input.SetInputEnabled(true);
		m_isActive = false;

		if ( callback != null )
		{
			callback();
		}
	}

	void Update()
	{
		if ( m_isActive )
		{
			// Each frame with a press or any touch adds 2.5, so a held touch keeps speeding the
			// run up.
			if ( Input.GetMouseButtonDown( 0 ) || (Input.touchCount > 0) )
			{
				m_speedFactor += 2.5f;
			}
		}
	}

	/// <summary>
	/// Called once per arriving icon: adds that icon's share to the shown counter and lowers the
	/// count that SpawnRewardIcons waits on.
	/// </summary>
	public void OnArrive()
	{
		m_current += m_value;
		m_coinScript.SetPremiumCurrency( m_current );
		--m_active;

		PlayArriveSfx();
	}

	void PlaySpawnSfx()
	{
		// Plays the sound at most once per half second, however fast icons spawn.
		if ( Time.time > (m_lastSpawnPlay + m_spawnDelay) )
		{
			SoundManager.Instance.PlaySfxUI( SfxUIEvent.Diamond_Spawn );
			m_lastSpawnPlay = Time.time;
		}
	}

	void PlayArriveSfx()
	{
		if ( Time.time > (m_lastArrivePlay + m_arriveDelay) )
		{
			SoundManager.Instance.PlaySfxUI( SfxUIEvent.Diamond_Arrive );
			m_lastArrivePlay = Time.time;
		}
	}

	public void DismissScreen()
	{
		if ( !IsInitialized )
		{
			return;
		}

		// Ends any running reward and pooling coroutine before the pool is hidden.
		StopAllCoroutines();

		m_isActive = false;

		for ( int index = 0; index < m_holder.childCount; ++index )
		{
			m_holder.GetChild( index ).gameObject.SetActive( false );
		}
	}
}

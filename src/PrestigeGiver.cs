/*
 * Plays a prestige reward. Give looks up the screen parts on first use, can fade in an overlay,
 * and starts a coroutine that first grows a pool of up to five tokens. The coroutine then shows
 * the counter panel and launches tokens from a source marker toward the counter icon. Each token
 * carries the running amount so far, so the counter and label rise as tokens land. Dismiss stops
 * the run, hides every token and panel, and fades the overlay out if Give faded it in.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class PrestigeGiver : MonoBehaviour
{
	public delegate void Finished();

	const int k_maxTokens = 5;
	Transform m_topPanel;
	RectTransform m_sourceRect;
	Transform m_holder;
	GameObject m_overlay;

	Text m_label;
	Text m_inventory;

	bool m_showOverlay;

	float m_spawnDelay;
	float m_lastSpawnPlay;
	float m_arriveDelay;
	float m_lastArrivePlay;

	/// <summary>
	/// Keeps the giver alive across scene loads.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad( gameObject );
	}

	bool IsInitialized { get { return m_holder != null; } }

	public void Initialize()
	{
		m_holder = base.transform.Find("holder");

		m_sourceRect = base.transform.Find("source").GetComponent<RectTransform>();
		m_sourceRect.gameObject.SetActive( false );

		m_topPanel = base.transform.Find("TopPanel");
		m_topPanel.gameObject.SetActive( false );

		m_inventory = m_topPanel.Find("PrestigeCounter/Text").GetComponent<Text>();

		m_label = base.transform.Find("prestige_label").GetComponent<Text>();
		m_label.gameObject.SetActive( false );

		m_overlay = base.transform.Find("Overlay").gameObject;
	}

	/// <summary>
	/// Copies the holder's first child, spending at most maxFrameTime of real time per frame, until
	/// the holder has five children; the deactivated template counts as one of them.
	/// </summary>
	IEnumerator InitTokens( float maxFrameTime )
	{
		GameObject prefab = m_holder.GetChild( 0 ).gameObject;
		prefab.SetActive( false );
		while ( true )
		{
			float startTime = Time.realtimeSinceStartup;
			while ( Time.realtimeSinceStartup - startTime < maxFrameTime )
			{
				if ( m_holder.childCount >= k_maxTokens )
				{
					yield break;
				}

				GameObject reward = Instantiate( prefab );
				reward.transform.SetParent( m_holder );
			}
			yield return null;
		}
	}

	IEnumerator TickTokens( long end, long tokens, float duration, Finished callback )
	{
		// Yielding the nested enumerator holds the launch until the pool is complete.
		yield return InitTokens( Time.deltaTime );
		m_topPanel.gameObject.SetActive( true );
		m_sourceRect.gameObject.SetActive( true );
		m_label.gameObject.SetActive( true );

		Vector2 vSource = new Vector2( m_sourceRect.position.x, m_sourceRect.position.y );

		Transform icon = m_topPanel.Find("PrestigeCounter/Icon");
		Vector2 vTarget = new Vector2( icon.position.x, icon.position.y );

		// end is the total after the reward, so the counter starts at the value before it.
		long previous = end - tokens;

		m_label.text = TextTableManager.Instance.GetText( "$crate_prestige", string.Empty ) + " x0";
        m_inventory.text = TuningManager.Instance.currencyTuning.Convert(previous);

		long spawnCount = tokens < m_holder.childCount ? tokens : m_holder.childCount;
		// Launches are spread over the duration; for example, 2 s over 5 tokens spawns one every
		// 0.4 s.
		float spawnRate = duration / spawnCount;
		long current = 0;
		// Each token carries an equal share and the last one also carries the remainder, e.g. 12
		// tokens over 5 gives 2, 2, 2, 2 and 4, so the last label reads 12.
		long step = tokens / spawnCount;
		for ( int i = 0; i < spawnCount; ++i )
		{
			if ( i == spawnCount - 1 )
			{
				step = tokens;
			}
			tokens -= step;
			current += step;

			Transform go = m_holder.GetChild( i );

			PrestigeCrate crate = go.GetComponent<PrestigeCrate>();
			crate.Initialize( vSource, vTarget, m_inventory, m_label, previous, current );
			go.gameObject.SetActive( true );

			PlaySpawnSfx();

			yield return new WaitForSeconds( spawnRate );
		}

		// These values are not read after this point; the last token already carried the remainder.
		current += tokens;
		tokens = 0;

		// Runs one spawn interval after the last launch, which can be before that token's
		// one-second flight ends.
		if ( callback != null )
		{
			callback();
		}
	}

	void PlaySpawnSfx()
	{
		// m_spawnDelay stays at its default of 0, so this only blocks a second play within the
		// same frame, where Time.time does not change.
		if ( Time.time > (m_lastSpawnPlay + m_spawnDelay) )
		{
			SoundManager.Instance.PlaySfxUI( SfxUIEvent.Prestige_Token_Spawned );
			m_lastSpawnPlay = Time.time;
		}
	}
	void PlayArriveSfx()
	{
		if ( Time.time > (m_lastArrivePlay + m_arriveDelay) )
		{
			SoundManager.Instance.PlaySfxUI( SfxUIEvent.Prestige_Token_Collected );
			m_lastArrivePlay = Time.time;
		}
	}

	/// <summary>
	/// Give can be the first call, so the screen parts are looked up here if needed.
	/// </summary>
	public void Give( long end, long tokens, bool showOverlay = false, Finished callback = null )
	{
		if ( !IsInitialized )
		{
			Initialize();
		}

		m_showOverlay = showOverlay;

		if ( m_showOverlay )
		{
			m_overlay.GetComponent<FadeScript>().FadeIn( 0.25f );
		}

		StartCoroutine( TickTokens( end, tokens, 2.0f, callback ) );
	}

	public void Dismiss()
	{
		StopAllCoroutines();

		foreach ( Transform child in m_holder )
		{
			child.gameObject.SetActive( false );
		}

		if ( m_showOverlay )
		{
			m_overlay.GetComponent<FadeScript>().FadeOut( 0.25f );
			m_showOverlay = false;
		}

		m_topPanel.gameObject.SetActive( false );
		m_sourceRect.gameObject.SetActive( false );
		m_label.gameObject.SetActive( false );
	}
}

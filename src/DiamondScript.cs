using UnityEngine;

/// <summary>
/// A collected diamond in UI space that flies to the wallet and then sets the display to its final
/// currency value.
/// </summary>
public class DiamondScript : MonoBehaviour
{
	[HideInInspector]
	public float m_value = 1.0f;
	public float m_waitTime = 0.2f;
	[HideInInspector]
	public float arriveTime;

	private Vector2 walletTarget;

	private Vector2 startPos;
	private Vector2 p1;
	private Vector2 p2;

	private float currentTime;
	private float m_speedMod;
	private float m_timeSpentWaiting;
	private bool m_coinSpawned;

	private CoinDisplayScript m_coinDisplay;
	private long m_currency;		//final value, adding this will result in total earned coins after skipping


	private void Start()
	{
		m_speedMod = 1.0f;
		GetComponent<Canvas>().overridePixelPerfect = true;
		GetComponent<Canvas>().overrideSorting = true;
		GetComponent<Canvas>().sortingLayerName = "ui_front_end_puppets";
	}

	public void SpeedUpCollection( float a_time )
	{
		if ( !m_coinSpawned )
		{
			MoveToWallet();
		}
		// Skips any remaining wait so the flight starts at once.
		m_timeSpentWaiting = m_waitTime;

		// Wanted this to be smoother for the player, trying different values to eyeball it supposed to be 1.0 / (2.0 / speedFactor) for normal speed.
		// Speed factor is roughly 3.5 for hammer, and 5.0 for when clubstompy smash is available.  I am assuming that the speed factor will never be less
		// than 1.0, because that would make it slower than the normal speed.
		float timeRemaining = arriveTime - currentTime;
		// Capped at 1, so this can only slow the movement, never speed it up; m_speedMod is not
		// read by the flight code.
		m_speedMod = Mathf.Min( timeRemaining / a_time, 1.0f );
	}

	public void Init( Vector3 walletPos, CoinDisplayScript coinDisplay, long currency )
	{
		startPos = transform.position;
		walletTarget = walletPos;
		m_coinDisplay = coinDisplay;
		m_currency = currency;
		m_timeSpentWaiting = 0.2f;
		currentTime = 0;
		m_coinSpawned = false;
	}

	private void MoveToWallet()
	{
		GetComponent<Rigidbody2D>().velocity = new Vector3( 0, 0, 0 );
		m_coinSpawned = true;

		p1 = transform.position;
		Vector2 diff = walletTarget - p1;
		float distance = diff.magnitude;
		//this is just estimation on time, but will be affected by the lerp
		arriveTime = distance / 7.0f;
		diff.Normalize();

		Vector2 p = p1 + diff * distance / 2.0f;
		Vector2 perp = new Vector2( -diff.y, diff.x );
		// The control point sits at the midpoint, offset sideways by up to half the distance in
		// either direction, so each diamond curves differently.
		p2 = p + perp * (UnityEngine.Random.Range(-1.0f, 1.0f) * (distance / 2.0f));
	}

	private void FixedUpdate()
	{
		// This is hacky.  New Diamonds don't work in FixedUpdate because the coins are created through scripting.
		if ( !m_coinSpawned )
		{
			// Hook for setting the start pos of the lerp.
			transform.position = new Vector3( startPos.x, startPos.y, transform.position.z );
			MoveToWallet();
		}
		else
		{
			m_timeSpentWaiting += Time.fixedDeltaTime;
			if ( m_timeSpentWaiting > m_waitTime )
			{
				currentTime += Time.fixedDeltaTime;

				if ( currentTime >= arriveTime )
				{
					// Sets an absolute total rather than adding, so arrivals that happen out of
					// order still leave the final value.
					m_coinDisplay.SetPremiumCurrency( m_currency );
					Destroy( gameObject );
				}
				else
				{
					float t = currentTime / arriveTime;
					Vector2 pos = t.CalculateBezierPoint( p1, p2, walletTarget, walletTarget );

					transform.position = new Vector3( pos.x, pos.y, transform.position.z );
				}
			}
		}
	}
}

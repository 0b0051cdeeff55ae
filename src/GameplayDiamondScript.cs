using UnityEngine;

/// <summary>
/// A diamond dropped in gameplay that falls, bounces on the floor at its start height, and then
/// flies to the wallet.
/// </summary>
public class GameplayDiamondScript : MonoBehaviour
{
    /// <summary>
    /// Kept below 1 so each bounce loses speed and the diamond finally settles.
    /// </summary>
    [Range(0.0f, 0.99f)]
    public float bounceFactor = 0.5f;
    
    private Vector2 walletTarget;

	private Vector2 startPos;
	private Vector2 p1;
	private Vector2 p2;
	
	private float currentTime;
	private float m_speedMod;

	private float m_timeSpentWaiting;

	[HideInInspector]
	public float m_value = 1.0f;
	public float m_waitTime = 0.2f;
	[HideInInspector]
	public float arriveTime;

	private CoinDisplayScript m_coinDisplay;
	private long m_currency;		//final value, adding this will result in total earned coins after skipping
	private bool m_diamondSpawned;
	
	void Start()
	{
		m_speedMod = 1.0f;
	}
	
	public void SpeedUpCollection( float a_time )
	{
		if ( !m_diamondSpawned )
		{
			MoveToWallet();
		}
		m_timeSpentWaiting = m_waitTime;
		
		// Wanted this to be smoother for the player, trying different values to eyeball it supposed to be 1.0 / (2.0 / speedFactor) for normal speed.
		// Speed factor is roughly 3.5 for hammer, and 5.0 for when clubstompy smash is available.  I am assuming that the speed factor will never be less
		// than 1.0, because that would make it slower than the normal speed.
		float timeRemaining = arriveTime - currentTime;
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
		m_diamondSpawned = false;
        Transform t = transform;
        float height = gameObject.GetComponent<SpriteRenderer>().bounds.size[1];
        // The depth is taken from the sprite's bottom edge so it sorts with the scene at the
        // height where it stands.
        float z = LocationSystem.Instance.GetDepthPosition( t.position.y - height / 2 );
        t.position = new Vector3(t.position.x, t.position.y, z);
	}
    private void MoveToWallet()
	{
		GetComponent<Rigidbody2D>().velocity = new Vector3( 0, 0, 0 );
		m_diamondSpawned = true;
		
		p1 =  transform.position;
		
		Vector2 diff = walletTarget - p1;
		float distance = diff.magnitude;
		//this is just estimation on time, but will be affected by the lerp
		arriveTime = distance / 7.0f;
		diff.Normalize();
		
		Vector2 p = p1 + diff * distance / 2.0f;
		Vector2 perp = new Vector2( -diff.y, diff.x );
		p2 = p + perp * (UnityEngine.Random.Range(-1.0f, 1.0f) * (distance / 2.0f));
	}
	
	void FixedUpdate()
	{
        // This is hacky.  New Diamonds don't work in FixedUpdate because the coins are created through scripting.
		if ( !m_diamondSpawned )
		{
			// Falling below the start height counts as hitting the floor; it is snapped back to
			// that height.
			if ( transform.position.y < startPos.y )
			{
				// We've hit the wall.
				// Hook for setting the start pos of the lerp.
				transform.position = new Vector3( transform.position.x, startPos.y, transform.position.z );

                Vector3 velocity = (Vector3)GetComponent<Rigidbody2D>().velocity;

                // If the velocity is too small, we should then go to the wallet.
				if ( velocity.magnitude <= 1.0f )
				{
					MoveToWallet();
				}
				else
				{
					// Reverse the y component.
					GetComponent<Rigidbody2D>().velocity = new Vector3( velocity.x, -velocity.y ) * bounceFactor;
				}
			}
			else
			{
				Rigidbody2D rb = GetComponent<Rigidbody2D>();
				// Gravity comes from the stage data rather than the physics settings, applied as
				// mass times gravity.
				GetComponent<Rigidbody2D>().AddForce(new Vector2(0, rb.mass * StageManager.Instance.m_data.Gravity.y));
			}
		}
		else
		{
			m_timeSpentWaiting += Time.fixedDeltaTime;
			if ( m_timeSpentWaiting > m_waitTime )
			{
				currentTime += Time.fixedDeltaTime;

				if ( currentTime >= arriveTime )
				{
					// Adds to the wallet through the manager, then deactivates rather than
					// destroys so the object can be reused.
					DiamondManager.Instance.AddDiamondsToWallet( m_currency );
					gameObject.SetActive( false );
				}
				else
				{
					float t = currentTime / arriveTime;
					
					Vector2 pos = t.CalculateBezierPoint( p1, p2, walletTarget, walletTarget );
					
					transform.position = pos;
				}
			}
		}
    }
}

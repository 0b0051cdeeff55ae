/*
 * Loads zombie models from an asset bundle, turns each into a pooled prefab with a trigger
 * collider, then spawns, scrolls and recycles them. Initialize creates three holder objects and
 * requests the bundle. Its callback starts LoadZombiesAsync, which builds the pools and then
 * spawns the initial zombies. StartSpawn runs a coroutine that accrues a fractional spawn count
 * each frame until StopSpawn clears the flag. ScrollZombies must be called from elsewhere each
 * frame. It moves walking and dying zombies left and returns any that pass the dead holder's x
 * position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VanZombieSpawner : MonoBehaviour
{
	private const string k_prefix = "van_";

	private Transform m_walkingZombieHolder;
	private Transform m_dyingZombieHolder;
	private Transform m_deadZombieHolder;

	private VanSequenceDataHolder m_vanSequenceDataHolder;
	private VanZombieSpawnData m_vanZombieSpawnData;

	private bool m_shouldSpawnZombies;

	public float m_zombiesToSpawn;


	public void Initialize()
	{
		m_vanSequenceDataHolder = GameObject.FindObjectOfType<VanSequenceDataHolder>();

		m_walkingZombieHolder = new GameObject( "ZombieHolder" ).transform;
		m_dyingZombieHolder = new GameObject( "ZombieDying" ).transform;
		m_deadZombieHolder = new GameObject( "ZombieDead" ).transform;

		// This -15 x position is the release line: ScrollZombies releases zombies whose x drops
		// below it.
		Vector3 l_deadPosition = new Vector3( -15f, 0f, 0f );
		m_deadZombieHolder.position = l_deadPosition;

		m_vanZombieSpawnData = m_vanSequenceDataHolder.m_vanZombieSpawnData;

		string l_bundleName = "zombies";
		// Everything downstream depends on this callback; if the bundle comes back null, no pools
		// are built and no initial zombies appear.
		AssetManager.Instance.RequestAssetBundle( l_bundleName, delegate( AssetBundle assetBundle ) {
			if( assetBundle != null ) {
				StartCoroutine( LoadZombiesAsync( l_bundleName, assetBundle, Time.deltaTime ) );
			}
		}, 3 );
	}

	private IEnumerator LoadZombiesAsync( string a_bundleName, AssetBundle a_assetBundle, float a_maxTime )
	{
		foreach( string l_zombieID in new List<string>() { "walker", "runner", "tank" } ) {
			Debug.Log( "loading zombie: " + l_zombieID );
			GameObject l_zombieObj = a_assetBundle.LoadAsset( l_zombieID ) as GameObject;

			// A pool is created once per id, and its name is the van_ prefix plus the id, which
			// GetZombie rebuilds to fetch from it.
			if( !ObjectPoolManager.Instance.HasObjectPool( k_prefix + l_zombieID ) ) {
				// Only the Puppet child is copied, so the rest of the loaded model is not part of
				// the prefab.
				Transform l_puppetTransform = l_zombieObj.transform.Find( "Puppet" );

				GameObject l_newPuppet = GameObject.Instantiate( l_puppetTransform.gameObject );
				GameObject l_newPrefab = GetZombiePrefab( l_newPuppet );
				l_newPrefab.name = k_prefix + l_zombieID;

				l_newPrefab.AddComponent<VanZombieController>();

				ObjectPoolManager.Instance.CreatePool( l_newPrefab, transform, 10, 100, true, null );
			}
		}

		// Unloaded with false, so assets already loaded from the bundle and the instantiated
		// copies stay alive.
		AssetManager.Instance.UnloadAssetBundle( a_bundleName, false );

		yield return null;

		yield return InitialSpawnZombies( m_vanSequenceDataHolder.m_vanZombieSpawnData.m_initialZombies );
	}

	private IEnumerator InitialSpawnZombies( float a_count )
	{
		Debug.Log( "m_initialZombies: " + a_count );
		// Post-decrement on a float: a_count 2.5 passes at 2.5, 1.5 and 0.5, spawning three
		// zombies, all within the same frame.
		while( a_count-- > 0f ) {
			SpawnZombie( LocationSystem.Instance.GetVanInitialSpawnPosition() );
		}

		yield return null;
	}

	private GameObject GetZombiePrefab( GameObject a_puppet )
	{
		// Strips the hit, death, health and 2D collider components from the copy so it carries
		// none of that behaviour.
		foreach( LegDeathScript l_script in a_puppet.GetComponentsInChildren<LegDeathScript>( true ) ) {
			GameObject.Destroy( l_script );
		}

		foreach( ShooterTargetScript l_script in a_puppet.GetComponentsInChildren<ShooterTargetScript>( true ) ) {
			GameObject.Destroy( l_script );
		}

		foreach( ChildHealthSystem l_script in a_puppet.GetComponentsInChildren<ChildHealthSystem>( true ) ) {
			GameObject.Destroy( l_script );
		}

		foreach( Collider2D l_collider in a_puppet.GetComponentsInChildren<Collider2D>( true ) ) {
			GameObject.Destroy( l_collider );
		}

		a_puppet.tag = "zombie";
		a_puppet.gameObject.layer = LayerMask.NameToLayer( "zombie" );

		// Starts from an empty bounds at the origin, so the combined box includes that point as
		// well as every mesh renderer's bounds.
		Bounds l_bounds = new Bounds();
		foreach( MeshRenderer l_renderer in a_puppet.GetComponentsInChildren<MeshRenderer>() ) {
			l_bounds.Encapsulate( l_renderer.bounds );
		}
		BoxCollider2D l_collider2d = a_puppet.gameObject.AddComponent<BoxCollider2D>();
		// The box matches the combined x/y extent of the renderers and is a trigger, so it reports
		// overlaps without physical pushing.
		l_collider2d.offset = new Vector2( l_bounds.center.x, l_bounds.center.y );
		l_collider2d.size = new Vector2( l_bounds.size.x, l_bounds.size.y );

		l_collider2d.isTrigger = true;

		a_puppet.transform.localScale = new Vector3( .85f, .85f, .85f );

		return a_puppet;
	}

	public GameObject GetZombie()
	{
		string l_zombieName = k_prefix + m_vanZombieSpawnData.GetZombieToSpawn();
		return ObjectPoolManager.Instance.GetObject( l_zombieName );
	}

	public void ReleaseZombie( GameObject a_zombie )
	{
		VanZombieController l_controller = a_zombie.GetComponent<VanZombieController>();

		// Reparents the zombie to the spawner, the same transform passed to CreatePool, and
		// deactivates it.
		a_zombie.transform.parent = transform;
		a_zombie.SetActive( false );
	}

	public void StartSpawn()
	{
		m_shouldSpawnZombies = true;

		// Each call starts another coroutine, so calling it twice without StopSpawn runs two spawn
		// loops at once.
		StartCoroutine( SpawnZombies() );
	}

	public void StopSpawn()
	{
		m_shouldSpawnZombies = false;
	}

	private IEnumerator SpawnZombies()
	{
		// The flag is checked once per frame, so StopSpawn takes effect on the next frame.
		while( m_shouldSpawnZombies ) 
		{
			// At rate 3 per second and 0.02 s per frame this adds 0.06, so a zombie spawns about
			// every 17 frames; whole units are spawned and the remainder carries over.
			m_zombiesToSpawn += m_vanSequenceDataHolder.m_vanZombieSpawnData.ZombieSpawnRate() * Time.deltaTime;

			// spawn another 
			while( m_zombiesToSpawn >= 1f ) {

				SpawnZombie( LocationSystem.Instance.GetVanSpawnPosition() );
				m_zombiesToSpawn--;
			}
			yield return null;
		}
	}

	private void SpawnZombie( Vector3 a_position )
	{
		GameObject l_zombie = GetZombie();

		// A null from the pool means nothing spawns for this call.
		if( l_zombie != null ) {
			l_zombie.transform.position = a_position;
			l_zombie.SetActive( true );
			l_zombie.transform.parent = m_walkingZombieHolder;

			Vector3 l_newPosition = l_zombie.transform.position;
			// Z is recomputed from y after placement, so depth follows vertical position.
			l_newPosition.z = LocationSystem.Instance.GetDepthPosition( l_newPosition.y );
			l_zombie.transform.position = l_newPosition;

			VanZombieController l_controller = l_zombie.GetComponent<VanZombieController>();
			if( l_controller != null ) {
				l_controller.OnSpawn();
				l_controller.OnWalk();
			}
		}
	}

	public void KillZombie( GameObject a_zombie )
	{
		if( a_zombie != null ) {
			// In the dying holder the zombie still scrolls with the background but is no longer
			// among the walking set.
			a_zombie.transform.parent = m_dyingZombieHolder;

			VanZombieController l_controller = a_zombie.GetComponent<VanZombieController>();
			if( l_controller != null ) {
				l_controller.OnHit();
			}
		}
	}

	public void ScrollZombies()
	{
		// Moves left by the background's current speed times frame time; e.g. speed 5 at 0.02 s
		// shifts 0.1 units.
		Vector3 l_vanDeltaPosition = new Vector3( -Time.deltaTime * BackgroundSceneManager.Instance.GetCurrentSpeed(), 0f, 0f );
		foreach( Transform l_child in m_walkingZombieHolder ) {
			l_child.position += l_vanDeltaPosition;

			if( l_child.position.x < m_deadZombieHolder.position.x ) {
				ReleaseZombie( l_child.gameObject );
			}
		}

		foreach( Transform l_child in m_dyingZombieHolder ) {
			l_child.position += l_vanDeltaPosition;

			if( l_child.position.x < m_deadZombieHolder.position.x ) {
				ReleaseZombie( l_child.gameObject );
			}
		}
	}
}

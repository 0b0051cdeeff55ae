/*
 * Opens the crate screen on Awake and waits for the store menu to report itself open; it then
 * claims the crate stored in the app data, unsubscribes and destroys its own object.
 */
using UnityEngine;

public class ResumeCrateStoreOperation : MonoBehaviour
{
	void Awake()
	{
		GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenuChanged += OnFrontEndMenu;
		OpenFrontEndScreen.Instance.OpenCrateScreen();
	}
	
	void Update()
	{
		
	}
	
	private void OnFrontEndMenu( GameEvent.FEScreen menu, bool open ) {
		// Listen for when the store opens
		if( open && menu == GameEvent.FEScreen.Store ) {
			OpenFrontEndScreen.Instance.m_crateStore.TryFree( GameAppStateManager.Instance.m_data.CrateID, GameAppStateManager.Instance.m_data.UserWatchedCrateAd );
			GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenuChanged -= OnFrontEndMenu;
			Destroy( gameObject );
		}
	}
}

/*
 * Hides the top panel's screen name and damage meter when a UI object exists, skipping either
 * child that cannot be found.
 */
using UnityEngine;

public class TutorialFirstRun : MonoBehaviour
{
	private void Awake()
	{
		GameObject ui = GameObject.Find("UI");
		if( ui == null )
		{
			return;
		}
		Transform screenName = ui.transform.Find("InfoPanel/TopPanel/ScreenName");
		if( screenName )
			screenName.gameObject.SetActive(false);

		Transform damageMeter = ui.transform.Find("InfoPanel/TopPanel/DamageMeter");
		if( damageMeter )
			damageMeter.gameObject.SetActive(false);
	}
}

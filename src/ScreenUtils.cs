/*
 * Reports whether a scene with the given name is among the currently loaded scenes, scanning them
 * until one matches.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreenUtils : MonoBehaviour 
{

	public ScreenUtils ()
	{
	}

	public static bool IsScreen(string a_sceneName)
	{
		bool result = false;

		for(int i = 0; i < SceneManager.sceneCount; i++ ) {
			if( SceneManager.GetSceneAt(i).name == a_sceneName ) {
				result = true;
				break;
			}
		}

		return result;
	}
}

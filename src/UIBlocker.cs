/*
 * Keeps a single canvas object alive across scene loads. After each load, it sets that canvas's
 * world camera to the new scene's main camera.
 */
using UnityEngine;

public class UIBlocker : MonoBehaviour
{
    private static UIBlocker mInstance = null;

    private Canvas canvas;

    void Awake()
    {
        if (mInstance != null)
        {
            // A later copy removes only this component, not its GameObject.
            Destroy(this);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += this.OnSceneLoaded;
            canvas = GetComponent<Canvas>();
            mInstance = this;
        }
    }

	void OnSceneLoaded (UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode) {
        canvas.worldCamera = Camera.main;
	}
}

/*
 * Keeps one fader alive across scene loads. FadeIn covers the screen and turns input off. When a
 * scene loads while covered, it is faded back out over twice the fade-in time, and input comes
 * back when that fade-out finishes unless the last FadeIn passed false.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneFader : MonoBehaviour
{
	private FadeScript fader;
	private bool isFaded;
	private float cachedTime;
	private bool enableInputWhenDone = true;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		fader = GetComponent<FadeScript>();

		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	public void FadeOut(float time, Transition<Color>.FinishedAction callback = null)
	{
		// Reads the flag left by the most recent FadeIn; before any FadeIn it is true.
		if (enableInputWhenDone)
		{
			fader.Transition.OnTransitionFinished += FadeOutFinished;
		}
		if (callback != null)
		{
			fader.Transition.OnTransitionFinished += callback;
		}

		fader.FadeOut(time);
		isFaded = false;
		cachedTime = time;
	}
	public void FadeIn(float time, Transition<Color>.FinishedAction callback = null, bool enableInputWhenDone = true)
	{
		GameAppStateManager.Instance.m_input.SetInputEnabled(false);
		if (callback != null)
		{
			fader.Transition.OnTransitionFinished += callback;
		}
		fader.FadeIn(time);
		isFaded = true;
		cachedTime = time;
		this.enableInputWhenDone = enableInputWhenDone;
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (isFaded)
		{
			// A 0.5 s fade-in before the load gives a 1 s fade-out after it.
			FadeOut(cachedTime * 2.0f);
		}
	}
    private void FadeOutFinished()
    {
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
    }
}

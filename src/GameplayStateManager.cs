/*
 * Keeps one pause controller alive across scenes, found lazily or set in Awake, and freezes or
 * restores game time by setting Time.timeScale to 0 or 1. Unity's focus and pause callbacks update
 * two flags and call OnChanged, which pauses and opens the pause screen only during a playing
 * stage with input enabled. Pause and resume act only when the paused flag actually flips.
 */
using UnityEngine;
using Playground.App;

public class GameplayStateManager : MonoBehaviour
{
	private static GameplayStateManager _instance;

	private bool m_isAppPaused = false;
	private bool m_isAppFocused = false;

	private bool m_isPaused = false;

	public GameplayStateManager()
	{
	}

	public static GameplayStateManager Instance
	{
		get 
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<GameplayStateManager> ();
			}

			return _instance;
		}
	}

	void Awake () 
	{
		// The first instance to wake, or one the Instance getter already found, becomes the
		// singleton; later copies destroy their whole GameObject.
		if (_instance == null || _instance == this)
		{
			_instance = this;
			this.Initialize ();
			DontDestroyOnLoad(this);
		}
		else if (this != _instance)
		{
			Destroy (gameObject);
		}
	}
	void OnDestroy () 
	{
		// Clearing only when this is the registered instance stops a destroyed duplicate from
		// unsetting the live one.
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public bool Paused
	{
		get { return m_isPaused; }
	}

	//-----------------------------------------------------------------------------
	// Private
	//-----------------------------------------------------------------------------
	private void Initialize()
	{
		m_isAppPaused = false;
		m_isAppFocused = false;
	}
	void OnApplicationFocus(bool focusStatus)
	{
		m_isAppFocused = focusStatus;
		OnChanged ();
	} 
	void OnApplicationPause(bool pauseStatus)
	{
		m_isAppPaused = pauseStatus;
		OnChanged ();
	}
	void OnApplicationQuit()
	{
	}

	private void OnChanged()
	{
		// Either trigger suffices, e.g. losing focus while the OS has not paused the app.
		if (m_isAppPaused || m_isAppFocused == false)
		{
			if (Manager.LocalPlayer != null && LocalPlayer.Instance.isOnRun == true)
			{
				if (m_isPaused)
				{
					// Already paused, so the pause screen is not reopened.
					return;
				}

				if (StageManager.Instance && 
				    StageManager.Instance.m_data.IsStagePlaying &&
				    GameAppStateManager.Instance &&
				    GameAppStateManager.Instance.m_input.m_inputEnabled)
				{
					RequestPause();

					if (OpenFrontEndScreen.Instance != null && 
					    !OpenFrontEndScreen.Instance.IsScreenOpen("Screen_Pause") &&
					    !OpenFrontEndScreen.Instance.HasActiveModalPrompt())
					{
						OpenFrontEndScreen.Instance.OpenPauseScreen();
					}
				}
			}
		}
	}

	//-----------------------------------------------------------------------------
	// public
	//-----------------------------------------------------------------------------
	public void RequestPause()
	{
		if (m_isPaused == false)
		{
			m_isPaused = true;
			
			// Zero time scale makes scaled Time.deltaTime zero, halting time-driven gameplay.
			Time.timeScale = 0.0f;
		}
	}

	public void RequestResume()
	{
		if (m_isPaused)
		{
			m_isPaused = false;
			
			Time.timeScale = 1.0f;
		}
	}

	public void RequestIngamePause()
	{
		if (StageManager.Instance != null &&
		    StageManager.Instance.m_data.IsStagePlaying &&
		    GameAppStateManager.Instance != null &&
		    GameAppStateManager.Instance.m_input.m_inputEnabled)
		{
			RequestPause ();
		}
	}

	public void RequestIngameResume()
	{
		// Outside a playing stage with input enabled, resume is skipped and timeScale stays 0
		// until RequestResume is called.
		if (StageManager.Instance != null &&
		    StageManager.Instance.m_data.IsStagePlaying &&
		    GameAppStateManager.Instance != null &&
		    GameAppStateManager.Instance.m_input.m_inputEnabled)
		{
			RequestResume ();
		}
	}
}

/*
 * Pause menu: enabling it plays a sound and requests a gameplay pause, and disabling it requests a
 * resume, so any path that deactivates the screen also resumes play. The quit button opens a
 * confirmation prompt. Its yes choice forces a lose transition, and its no choice returns to the
 * pause menu. Each step re-registers the Android back button for the new state.
 */
using UnityEngine;

using UnityEngine.UI;

public class PauseScreen : MonoBehaviour 
{
	public GameObject m_confirmPrompt;
	public GameObject m_quitButton;

	void OnEnable()
	{
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Gameplay_Pause);

		GameplayStateManager.Instance.RequestPause();
        
        if (TutorialManager.Instance.CrateDone)
        {
            m_quitButton.SetActive(true);
        }else{
	  		m_quitButton.SetActive(false);
        }

		// Runs after the tutorial check, so this assignment decides whether the quit button ends
		// up shown or hidden.
		m_quitButton.SetActive(!AIManager.Instance.AutoPlayPlusActive);
	}

	void OnDisable()
	{
		// Guards the case where the manager no longer exists when this screen is disabled.
		if(GameplayStateManager.Instance != null)
		{
			GameplayStateManager.Instance.RequestResume();
		}
	}

	void Update()
	{
		//if nothing is instantiate, do not update method
		if (Playground.App.Manager.LocalPlayer.Profile == null)
			return;

		if (StageManager.Instance == null)
			return;

		// Polled every frame so the quit button tracks whether the stage currently allows a
		// restart.
		m_quitButton.GetComponent<Button>().enabled = StageManager.Instance.m_data.m_canRestart;
        m_quitButton.GetComponent<ButtonDisable>().SetEnabled(StageManager.Instance.m_data.m_canRestart);
	}

	public void OnResumeClicked(GameObject a_button)
	{
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Gameplay_Resume);

		TransistionEditor.Instance.ButtonPressed(a_button);

		OpenFrontEndScreen.Instance.DismissScreen();

		AndroidBackButton.Instance.Register_Pause();
	}

	public void OnQuitClicked(GameObject a_button)
	{
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Gameplay_Resume);

		TransistionEditor.Instance.ButtonPressed(a_button);
		
		m_confirmPrompt.SetActive(true);

		AndroidBackButton.Instance.Register_DismissRestart();
	}

	public void OnQuitYesClicked(GameObject a_button)
	{
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Gameplay_Resume);
		
		m_confirmPrompt.SetActive(false);

		TransistionEditor.Instance.ButtonPressed(a_button);
		
		OpenFrontEndScreen.Instance.DismissScreen();

		StageManager.Instance.SetTransition(StageFSM.StageTransition.K_LOSE);
	}

	public void OnQuitNoClicked(GameObject a_button)
	{
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Gameplay_Resume);

		m_confirmPrompt.SetActive(false);

		TransistionEditor.Instance.ButtonPressed(a_button);

		AndroidBackButton.Instance.Register_Resume();
	}
}

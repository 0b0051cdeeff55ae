/*
 * Disables the reload button while AI autoplay is on, following the AIController on the
 * SurvivorGroupManager object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReloadButtonPauseScript : MonoBehaviour {

	private Button m_button;

	void Awake()
	{
		m_button = GetComponent<Button>();
		AIController aiController = SurvivorGroupManager.Instance.gameObject.GetComponent<AIController>();
		if(aiController != null)
		{
			aiController.OnAutoPlayStatusChanged += OnAutoPlayStatusChanged;
			m_button.interactable = !aiController.IsAIActive;
		}
	}

	public void OnAutoPlayStatusChanged(bool a_isEnabled)
	{
		// A change made while paused is not applied until a later change arrives when the game is
		// not paused.
		if( GameplayStateManager.Instance.Paused == false )
		{
			m_button.interactable = !a_isEnabled;
		}
	}
}

/*
 * Drives the button that cycles the AI mode through AIManager, keeping its label in step with
 * AIManager's mode events and saving the mode to PlayerPrefs on each click. After a click into
 * Auto or AutoPlus it opens that mode's tooltip popup unless the player chose not to see it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoPlayButton : MonoBehaviour
{
	//members
	Text m_text;

	/// <summary>
	/// PlayerPrefs key holding the current AIMode as an int.
	/// </summary>
	public const string k_aiMode = "ai_mode";

	public string m_playerActiveMessage = "PLAY";
	public string m_autoActiveMessage = "AUTO";
	public string m_autoPlusActiveMessage = "+";

	//---------------------------------------------------------------------

	private void OnEnable()
	{
		if( m_text == null )
		{
			m_text = GetComponentInChildren< Text >();
		}

		// The unlock day comes from tuning data and is written to the child named UnlockText, if
		// present.
		string unlockText = string.Format( "UNLOCKED AT DAY {0}", TuningManager.Instance.unlocks.autoButtonUnlock );
		SetUnlockText( unlockText );

		// Subscribes only when the manager exists, and OnDisable removes the handler so a disabled
		// button is not left attached.
		if( AIManager.Instance )
		{
			SetText( AIManager.Instance.CurrentMode );

			AIManager.Instance.OnAutoPlayStatusChanged += AutoPlayStatusChanged;
		}
	}

	//---------------------------------------------------------------------

	private void OnDisable()
	{
		if ( AIManager.Instance )
		{
			AIManager.Instance.OnAutoPlayStatusChanged -= AutoPlayStatusChanged;
		}
	}

	//---------------------------------------------------------------------

	public void AutoPlayStatusChanged( AIMode a_currentAIMode )
	{
		SetText( a_currentAIMode );
	}

	//---------------------------------------------------------------------

	void SetText( AIMode a_currentAIMode )
	{
		if ( m_text )
		{
			// The label follows AIManager's NextMode; the passed mode is not read.
			switch( AIManager.Instance.NextMode )
			{
				case AIMode.Play:
					m_text.text = m_playerActiveMessage;
					break;
	
				case AIMode.Auto:
					m_text.text = m_autoActiveMessage;
					break;
	
				case AIMode.AutoPlus:
					m_text.text = m_autoPlusActiveMessage;
					break;
	
				default:
					break;
			}
		}
	}

	//---------------------------------------------------------------------

	void SetUnlockText( string new_text )
	{
		Transform text_transform = transform.Find( "UnlockText" );
		if ( text_transform )
		{
			Text textComponent = text_transform.GetComponent< Text >();
			if ( textComponent != null )
			{
				textComponent.text = new_text;
			}
		}
	}

	//---------------------------------------------------------------------
	//---------------------------------------------------------------------

	public void OnClick()
	{
        // Clicks are ignored while paused, including while the tooltip popups it opens are up.
        if ( GameplayStateManager.Instance.Paused )
        {
            return;
        }

        SoundManager.Instance.PlaySfxUI( SfxUIEvent.Main_Menu_Buttonpress );
        TransistionEditor.Instance.ButtonPressed( gameObject );

		AIManager.Instance.ChangeToNextMode();
		// Saves CurrentMode after the change as the int value of the enum.
		PlayerPrefs.SetInt( k_aiMode, (int)AIManager.Instance.CurrentMode );

		DisplayAutoPopup();
	}

	//---------------------------------------------------------------------

	void DisplayAutoPopup()
	{
		switch ( AIManager.Instance.CurrentMode )
		{
			case AIMode.AutoPlus:

				// Only the existence of the key matters, so the tooltip's DontShowAgain stops this
				// popup for good.
				if ( !PlayerPrefs.HasKey( AutoPlayPlusTooltip.k_dontShowAutoPlus ) )
				{
					OpenFrontEndScreen.Instance.OpenPopup( "Screen_AutoPlayPlusTooltip", false, false );
					AndroidBackButton.Instance.Register_DismissAutoPlusPrompt();
				}

				break;

			case AIMode.Auto:

				if( !PlayerPrefs.HasKey( AutoPlayTooltip.k_dontShowAuto ) )
				{
					OpenFrontEndScreen.Instance.OpenPopup( "Screen_AutoPlayTooltip", false, false );
					AndroidBackButton.Instance.Register_DismissAutoPrompt();
				}

				break;

			default:
				break;
		}
	}

	//---------------------------------------------------------------------
}

/*
 * Explains auto play mode in a popup that pauses the game while shown; the player can close it or
 * mute it for good, which writes the key AutoPlayButton looks for.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoPlayTooltip : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key whose presence stops AutoPlayButton from opening this popup.
    /// </summary>
    public const string k_dontShowAuto = "ai_dont_show_auto";

    public Text m_headingText;
    public Text m_messageText;

    //---------------------------------------------------------------------

	private void OnEnable()
	{
	    GameplayStateManager.Instance.RequestPause();

        if( m_headingText != null )
        {
            // Localised heading and message, falling back to the given English text.
            m_headingText.text = TextTableManager.Instance.GetText( "$popup_auto_heading", "AUTO PLAY MODE" );
        }

        if ( m_messageText != null )
        {
            m_messageText.text = TextTableManager.Instance.GetText( "$popup_auto_message", "AUTO PLAY MODE WILL MAKE YOUR SURVIVOR FIRE AUTOMATICALLY." );
        }
	}

    //---------------------------------------------------------------------

    private void OnDisable()
    {
        GameplayStateManager.Instance.RequestResume();
    }

    //---------------------------------------------------------------------

    public void DismissScreen()
    {
		OpenFrontEndScreen.Instance.DismissScreen();
		// Returns the Android back button to pausing the game.
		AndroidBackButton.Instance.Register_Pause();
    }

    //---------------------------------------------------------------------

    public void DontShowAgain()
    {
        PlayerPrefs.SetInt( k_dontShowAuto, 1 );
        DismissScreen();
    }

    //---------------------------------------------------------------------

}

/*
 * Explains auto play plus mode in a popup that pauses the game while open and can be muted for
 * good through a PlayerPrefs key that AutoPlayButton checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoPlayPlusTooltip : MonoBehaviour
{
    public const string k_dontShowAutoPlus = "ai_dont_show_auto_plus";

    public Text m_headingText;
    public Text m_messageText;

    //---------------------------------------------------------------------

    private void OnEnable()
    {
        GameplayStateManager.Instance.RequestPause();

        if( m_headingText != null )
        {
            // Text table entries with built-in fallback strings; either text field may be left
            // unassigned.
            m_headingText.text = TextTableManager.Instance.GetText( "$popup_autoplus_heading", "AUTO PLAY PLUS MODE" );
        }

        if ( m_messageText != null )
        {
            m_messageText.text = TextTableManager.Instance.GetText( "$popup_autoplus_message", "AUTO PLAY PLUS MODE WILL AUTOMATICALLY UPGRADE YOUR SURVIVORS EVERY STAGE. THIS ALSO MAKES YOUR SURVIVOR FIRE AUTOMATICALLY." );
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
		// Hands the Android back button back to its pause action once the popup closes.
		AndroidBackButton.Instance.Register_Pause();
    }

    //---------------------------------------------------------------------

    public void DontShowAgain()
    {
        // Any stored value works, since only the key's presence is checked.
        PlayerPrefs.SetInt( k_dontShowAutoPlus, 1 );
        DismissScreen();
    }

    //---------------------------------------------------------------------
}

/*
 * Shows the auto play plus button, which opens the purchase popup while auto plus is locked and
 * hides itself once both auto and auto plus are unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoPlayPlusButton : MonoBehaviour
{
    //members
    Text m_text;

    //configuration
    public string m_message = "+";

    //---------------------------------------------------------------------

    private void OnEnable()
    {
        if ( m_text == null )
        {
            m_text = GetComponentInChildren< Text >();
        }

        if ( m_text != null )
        {
            m_text.text = m_message;
        }

        // Hiding needs both flags; with only auto plus unlocked the button stays, and clicks then
        // do nothing beyond the sound.
        if( LocalPlayer.Instance.autoUnlocked && LocalPlayer.Instance.autoPlusUnlocked )
        {
            gameObject.SetActive( false );
        }
    }

    //---------------------------------------------------------------------

    private void Update()
    {

    }

    //---------------------------------------------------------------------

    public void OnAutoPlayPlusClick()
    {
        if ( GameplayStateManager.Instance.Paused )
        {
            return;
        }

        SoundManager.Instance.PlaySfxUI( SfxUIEvent.Main_Menu_Buttonpress );

        if ( !LocalPlayer.Instance.autoPlusUnlocked )
        {
            OpenFrontEndScreen.Instance.OpenAutoPlayPlusPopup();
        }
    }

    //---------------------------------------------------------------------

}

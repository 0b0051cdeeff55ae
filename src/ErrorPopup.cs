using UnityEngine;
using UnityEngine.UI;

public class ErrorPopup : MonoBehaviour 
{
    /// <summary>
    /// The child paths are fixed. A renamed child throws here.
    /// </summary>
    public void ShowPopup(string a_heading, string a_message)
    {
        transform.Find("background_panel/info_panel/text_heading").GetComponent<Text>().text = a_heading;

        transform.Find("background_panel/info_panel/text_message").GetComponent<Text>().text = a_message;
    }

    // Note: this is called when the GameObject is removed, so don't try
    // destroying it from inside a function, go through OpenFrontEndScreen.
    private void OnDisable()
    {
        // Closing the popup resumes gameplay unless the pause screen is open, since that screen
        // keeps the game paused.
        if (GameplayStateManager.Instance != null
            && OpenFrontEndScreen.Instance != null
            && !OpenFrontEndScreen.Instance.IsScreenOpen("Screen_Pause"))
        {
            GameplayStateManager.Instance.RequestResume();
        }
    }

    // Go through OpenFrontEndScreen
    public void DismissPopup()
    {
        OpenFrontEndScreen.Instance.DismissScreen();
    }
}

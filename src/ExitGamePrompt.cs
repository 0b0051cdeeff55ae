/*
 * Hides the exit prompt and re-registers the back-button prompt, or quits the application.
 */
using UnityEngine;

public class ExitGamePrompt : MonoBehaviour 
{   
    

    public void DismissScreen()
    {
        gameObject.SetActive(false);
        AndroidBackButton.Instance.Register_ShowExitGamePrompt();
    }

    public void ExitGame()
    {
        Application.Quit();
    }

}

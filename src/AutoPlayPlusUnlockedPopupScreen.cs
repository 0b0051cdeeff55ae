/*
 * Pauses the game for as long as the auto play plus unlocked popup is enabled and resumes it when
 * the popup is disabled, pairing one pause request with one resume.
 */
using UnityEngine;
using UnityEngine.UI;
using MsgPack;

public class AutoPlayPlusUnlockedPopupScreen : MonoBehaviour
{
    //---------------------------------------------------------------------

    void OnEnable()
    {
        GameplayStateManager.Instance.RequestPause();
    }

    //---------------------------------------------------------------------

    void OnDisable()
    {
        GameplayStateManager.Instance.RequestResume();
    }

    //---------------------------------------------------------------------

}

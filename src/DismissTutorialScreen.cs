/*
 * Forwards reload and book screen dismissals to the TutorialManager singleton, so they can be
 * called through a component on a GameObject.
 */
using UnityEngine;

public class DismissTutorialScreen : MonoBehaviour
{
    public void DismissReloadScreen()
    {
        TutorialManager.Instance.DismissReloadScreen();
    }
    public void DismissAbilitiesScreen()
    {
    }

    public void DismissMultiSurvivorUpgradesScreen()
    {
    }
    public void DismissPrestigeScreen()
    {
    }

    public void DismissBookScreen()
    {
        TutorialManager.Instance.DismissBookScreen();
    }

}

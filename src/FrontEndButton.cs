using UnityEngine;

/// <summary>
/// Front-end menu buttons. Screens that open on top register the Android back button so it
/// dismisses them.
/// </summary>
public class FrontEndButton : MonoBehaviour 
{
    public void OnClickBack()
    {
        OpenFrontEndScreen.Instance.DismissScreen();
        AndroidBackButton.Instance.Register_Dismiss_Teamselect();
    }

    public void OnClickCrateButton()
    {
        OpenFrontEndScreen.Instance.OpenCrateScreen();
        SubscribeDismissScreen();
    }

    private void SubscribeDismissScreen()
    {
        AndroidBackButton.Instance.Register_DismissScreen();
    }

    public void OnClickVanButton()
    {
        OpenFrontEndScreen.Instance.OpenVanUpgradesScreen();
    }

    public void OnClickSurvivorButton()
    {
        OpenFrontEndScreen.Instance.OpenSurvivorUpgradesScreen( string.Empty );
    }

    public void OnClickTeamButton()
    {
        OpenFrontEndScreen.Instance.OpenTeamSelectScreen();
    }

    public void OnClickPremiumCurrencyButton()
    {
        // The diamond screen stays closed during the van tutorial or the survivor book tutorial.
        if( TutorialManager.Instance.IsVanTutorialActive == true && TutorialManager.Instance.HasCompletedVanTutorial == false )
        {
            return;
        }

        if( TutorialManager.Instance.VanTutorial != null && TutorialManager.Instance.VanTutorial.VanState != TutorialVan.State.Done )
        {
            return;
        }

        if( TutorialSurvivorBook.HasFinishedBookTutorial() == false )
        {
            return;
        }

        // When tourney is expiring, the player is kicked out of the tourney, and into the main menu. Premium currency button pops open after that and throws the game out of main menu
        if ( TournamentsManager.Instance.Exiting == true )
        {
            return;
        }
        OpenFrontEndScreen.Instance.OpenDiamondScreen();
        SubscribeDismissScreen();
    }
}

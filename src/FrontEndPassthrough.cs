/*
 * Gives scene objects a local component whose methods forward to the OpenFrontEndScreen singleton
 * to open screens. Awake caches the singleton, so it must exist first, then points its Canvas at
 * the main camera, closes any open screens and hands it this scene's MainScreen. Most open methods
 * then register the Android back-button dismiss handler, but the crate, diamond, prestige upsell,
 * reload tutorial and pause screens do not.
 */
using UnityEngine;

public class FrontEndPassthrough : MonoBehaviour
{
    private OpenFrontEndScreen m_fe;

    void Awake()
    {
        m_fe = OpenFrontEndScreen.Instance;
        m_fe.gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        m_fe.DismissAllScreens();
        m_fe.m_mainScreen = FindObjectOfType<MainScreen>();
    }

    public void OpenVanUpgradesScreen()
    {
        m_fe.OpenVanUpgradesScreen();
        // The van and survivor screens also report the press to MessengerManager before the
        // back-button registration.
        MessengerManager.OnVanBasePressed();
        SubscribeDismissScreen();
    }

    public void OpenSurvivorUpgradesScreen()
    {
        m_fe.OpenSurvivorUpgradesScreen(string.Empty);
        MessengerManager.OnSurvivorBasePressed();
        SubscribeDismissScreen();
    }

    public void OpenCrateScreen()
    {
        m_fe.OpenCrateScreen();
    }

    public void OpenDiamondScreen()
    {
        m_fe.OpenDiamondScreen();
    }

    public void OpenAchievementsScreen()
    {
        m_fe.OpenAchievementsScreen();
        SubscribeDismissScreen();
    }

    public void OpenTournamentRewardsScreen()
    {
        m_fe.OpenTournamentRewardsScreen();
        SubscribeDismissScreen();
    }

    public void OpenPrestigeUpsellPrompt()
    {
        m_fe.OpenPrestigeUpsellPrompt();
    }

    public void OpenSettingsScreen()
    {
        m_fe.OpenSettingsScreen();
        SubscribeDismissScreen();
    }

    public void OpenReloadTutorialScreen()
    {
        m_fe.OpenReloadTutorialScreen();
    }

    public void OpenAnnouncementScreen()
    {
        m_fe.OpenAnnouncements();
        SubscribeDismissScreen();
    }

    public void OpenDailyScreen()
    {
        m_fe.OpenDaily();
        SubscribeDismissScreen();
    }

	public void OpenPauseScreen(GameObject a_button)
	{
        // A pause press is ignored while any popup is up; otherwise the button is passed to
        // TransistionEditor before the pause screen opens.
        if (UIManager.Instance.IsPopupActive())
            return;

		TransistionEditor.Instance.ButtonPressed(a_button);
       	m_fe.OpenPauseScreen();
	}

    public void OpenLeaderboardsScreen()
    {
        m_fe.OpenLeaderboardsScreen();
        SubscribeDismissScreen();
    }

    public void OpenTournyLeaderboards()
    {
        m_fe.OpenTournamentLeaderboards();
        SubscribeDismissScreen();
    }

    public void OpenTournyResultScreen()
    {
        m_fe.OpenTournamentResults();
        SubscribeDismissScreen();
    }

    private void SubscribeDismissScreen()
    {
        // Every method that uses this calls it after the screen has been opened.
        AndroidBackButton.Instance.Register_DismissScreen();
    }
}

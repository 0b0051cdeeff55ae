/*
 * Wires up and gates the buttons of a bottom menu bar each time the object is enabled. It first
 * picks which of two hierarchy layouts is present. Then, for each reference not yet cached, it
 * finds the button by path, makes sure it carries a ButtonDisable, and points that helper at the
 * button's Button, Image and Icon. It then enables or disables the buttons from tutorial progress,
 * stage, run and tournament state. Last, it shows the crate label only when the store button ended
 * up usable, and Hide turns off a subset of the same buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomBar : MonoBehaviour {

    /// <summary>
    /// Cached on the first enable by path lookup and reused afterwards; Unity's null test also
    /// treats a destroyed object as missing, which sends the lookup through again.
    /// </summary>
    private GameObject m_settingsButton;
    private GameObject m_achievementsButton;
    private GameObject m_leaderboardsButton;
    private GameObject m_storeButton;
    private GameObject m_announcementButton;
    private GameObject m_crateText;

    /// <summary>
    /// Public so it can be set in the Inspector; the path lookup below only fills it when left
    /// unassigned.
    /// </summary>
    public GameObject m_fleeButton;

    /// <summary>
    /// Optional: every use is null-checked, and its active state follows the same gating as the
    /// other buttons.
    /// </summary>
    public GameObject m_dailyButton;

    private void OnEnable() {
        // Prefix for every lookup below: Panel/ when SettingsButton sits directly under a Panel
        // child (style 1), otherwise the same names are sought under ControlPanel/Panel/ (style
        // 2). Only SettingsButton is probed, so both layouts must keep it as the marker.
        string path1 = string.Empty;

        if (transform.Find("Panel/SettingsButton")) {
            //Style 1
            path1 = "Panel/";
        }
        else {
            //Style 2
            path1 = "ControlPanel/Panel/";
        }
        // Setup runs only while the reference is unset, so a later enable skips it and keeps the
        // helper already wired. GetComponent comes first and AddComponent runs only when that
        // finds nothing, so the button ends up with one helper even when the prefab already
        // carries one.
        if (!m_settingsButton) {
            Transform settingsButton = transform.Find(path1 + "SettingsButton");
            if (settingsButton) {
                m_settingsButton = settingsButton.gameObject;
            }
            ButtonDisable s = m_settingsButton.GetComponent<ButtonDisable>();
            if (s == null) {
                s = m_settingsButton.AddComponent<ButtonDisable>();
            }
            // ColorBlock is a struct, so it is copied out, edited and written back; editing colors
            // in place would not reach the Button.
            ColorBlock cb = m_settingsButton.GetComponent<Button>().colors;
            // Unity multiplies the target graphic by the disabled colour when a Button is not
            // interactable; white means the Button adds no tint of its own in that state.
            cb.disabledColor = Color.white;
            m_settingsButton.GetComponent<Button>().colors = cb;
            // The helper gets the Button, the background Image and the Icon child's Image.
            s.buttonScript = m_settingsButton.GetComponent<Button>();
            s.button = m_settingsButton.GetComponent<Image>();
            s.decal = m_settingsButton.transform.Find("Icon").GetComponent<Image>();
        }
        if (!m_achievementsButton) {
            Transform achievementsButton = transform.Find(path1 + "AchievementsButton");
            if (achievementsButton) {
                m_achievementsButton = achievementsButton.gameObject;
            }
            ButtonDisable s = m_achievementsButton.GetComponent<ButtonDisable>();
            if (s == null) {
                s = m_achievementsButton.AddComponent<ButtonDisable>();
            }
            ColorBlock cb = m_achievementsButton.GetComponent<Button>().colors;
            cb.disabledColor = Color.white;
            m_achievementsButton.GetComponent<Button>().colors = cb;
            s.buttonScript = m_achievementsButton.GetComponent<Button>();
            s.button = m_achievementsButton.GetComponent<Image>();
            s.decal = m_achievementsButton.transform.Find("Icon").GetComponent<Image>();
            // Achievements, announcements and crates also pass their Badge/Image child as badge;
            // settings and leaderboards pass none.
            s.badge = m_achievementsButton.transform.Find("Badge/Image").GetComponent<Image>();
        }
        if (!m_leaderboardsButton) {
            Transform leaderboardsButton = transform.Find(path1 + "LeaderboardButton");
            if (leaderboardsButton) {
                m_leaderboardsButton = leaderboardsButton.gameObject;
            }
            ButtonDisable s = m_leaderboardsButton.GetComponent<ButtonDisable>();
            if (s == null) {
                s = m_leaderboardsButton.AddComponent<ButtonDisable>();
            }
            ColorBlock cb = m_leaderboardsButton.GetComponent<Button>().colors;
            cb.disabledColor = Color.white;
            m_leaderboardsButton.GetComponent<Button>().colors = cb;
            s.buttonScript = m_leaderboardsButton.GetComponent<Button>();
            s.button = m_leaderboardsButton.GetComponent<Image>();
            s.decal = m_leaderboardsButton.transform.Find("Icon").GetComponent<Image>();
        }
        if (!m_announcementButton) {
            Transform announcementButton = transform.Find(path1 + "AnnouncementButton");
            if (announcementButton) {
                m_announcementButton = announcementButton.gameObject;
            }
            ButtonDisable s = m_announcementButton.GetComponent<ButtonDisable>();
            if (s == null) {
                s = m_announcementButton.AddComponent<ButtonDisable>();
            }
            ColorBlock cb = m_announcementButton.GetComponent<Button>().colors;
            cb.disabledColor = Color.white;
            m_announcementButton.GetComponent<Button>().colors = cb;
            s.buttonScript = m_announcementButton.GetComponent<Button>();
            s.button = m_announcementButton.GetComponent<Image>();
            s.decal = m_announcementButton.transform.Find("Icon").GetComponent<Image>();
            s.badge = m_announcementButton.transform.Find("Badge/Image").GetComponent<Image>();
        }
        if (!m_storeButton) {
            // The store reference is the CratesButton node, whose state later decides whether
            // crate_text is shown.
            Transform storeButton = transform.Find(path1 + "CratesButton");
            if (storeButton) {
                m_storeButton = storeButton.gameObject;
            }
            ButtonDisable s = m_storeButton.GetComponent<ButtonDisable>();
            if (s == null) {
                s = m_storeButton.AddComponent<ButtonDisable>();
            }
            ColorBlock cb = m_storeButton.GetComponent<Button>().colors;
            cb.disabledColor = Color.white;
            m_storeButton.GetComponent<Button>().colors = cb;
            s.buttonScript = m_storeButton.GetComponent<Button>();
            s.button = m_storeButton.GetComponent<Image>();
            s.decal = m_storeButton.transform.Find("Icon").GetComponent<Image>();
            s.badge = m_storeButton.transform.Find("Badge/Image").GetComponent<Image>();
        }
        if (!m_crateText) {
            Transform crateText = transform.Find(path1 + "crate_text");
            if (crateText) {
                m_crateText = crateText.gameObject;
            }
        }
        if (!m_fleeButton) {
            Transform fleeButton = transform.Find(path1 + "FleeHolder/FleeFrame/FleeButton");
            if (fleeButton) {
                m_fleeButton = fleeButton.gameObject;
            }
        }
        // Until the prestige tutorial is done, buttons unlock by stage. Below 3, only settings is
        // allowed; at 3 or 4, settings and store; above 4, none. Achievements, leaderboards and
        // announcements stay off at every stage, and the daily button is hidden.
        if (!TutorialManager.Instance.HasCompletedPrestigeTutorial) {
            if (LocalPlayer.Instance.currentStage > 4) {
                m_settingsButton.GetComponent<ButtonDisable>().SetEnabled(false);
                m_achievementsButton.GetComponent<ButtonDisable>().SetEnabled(false);
                m_leaderboardsButton.GetComponent<ButtonDisable>().SetEnabled(false);
                m_announcementButton.GetComponent<ButtonDisable>().SetEnabled(false);
                m_storeButton.GetComponent<ButtonDisable>().SetEnabled(false);
            }
            else if (LocalPlayer.Instance.currentStage < 3) {
                m_settingsButton.GetComponent<ButtonDisable>().SetEnabled(true);
                m_achievementsButton.GetComponent<ButtonDisable>().SetEnabled(false);
                m_leaderboardsButton.GetComponent<ButtonDisable>().SetEnabled(false);
                m_announcementButton.GetComponent<ButtonDisable>().SetEnabled(false);
                m_storeButton.GetComponent<ButtonDisable>().SetEnabled(false);
            }
            else if (LocalPlayer.Instance.currentStage >= 3) {
                m_settingsButton.GetComponent<ButtonDisable>().SetEnabled(true);
                m_achievementsButton.GetComponent<ButtonDisable>().SetEnabled(false);
                m_leaderboardsButton.GetComponent<ButtonDisable>().SetEnabled(false);
                m_announcementButton.GetComponent<ButtonDisable>().SetEnabled(false);
                m_storeButton.GetComponent<ButtonDisable>().SetEnabled(true);
            }
            if (m_dailyButton != null) {
                m_dailyButton.SetActive(false);
            }
        }
        else if (!TutorialSurvivorBook.HasFinishedBookTutorial()) {
            // With the prestige tutorial done but the survivor book tutorial unfinished, or while
            // the van tutorial runs, every gated button is disabled and the daily button hidden.
            // The checks run in this order, so the earlier tutorial decides first.
            m_settingsButton.GetComponent<ButtonDisable>().SetEnabled(false);
            m_achievementsButton.GetComponent<ButtonDisable>().SetEnabled(false);
            m_leaderboardsButton.GetComponent<ButtonDisable>().SetEnabled(false);
            m_announcementButton.GetComponent<ButtonDisable>().SetEnabled(false);
            m_storeButton.GetComponent<ButtonDisable>().SetEnabled(false);
            if (m_dailyButton != null) {
                m_dailyButton.SetActive(false);
            }
        }
        else if (TutorialManager.Instance.IsVanTutorialActive) {
            m_settingsButton.GetComponent<ButtonDisable>().SetEnabled(false);
            m_achievementsButton.GetComponent<ButtonDisable>().SetEnabled(false);
            m_leaderboardsButton.GetComponent<ButtonDisable>().SetEnabled(false);
            m_announcementButton.GetComponent<ButtonDisable>().SetEnabled(false);
            m_storeButton.GetComponent<ButtonDisable>().SetEnabled(false);
            if (m_dailyButton != null) {
                m_dailyButton.SetActive(false);
            }
        }
        else {
            // During a run, the buttons are usable only while AutoPlayPlusActive is false; off a
            // run, they are always usable. For example, on a run with AutoPlayPlusActive true,
            // isEnable is false and all five buttons plus the daily button are turned off.
            bool isEnable = LocalPlayer.Instance.isOnRun ? !AIManager.Instance.AutoPlayPlusActive : true;

            m_settingsButton.GetComponent<ButtonDisable>().SetEnabled(isEnable);
            m_achievementsButton.GetComponent<ButtonDisable>().SetEnabled(isEnable);
            // Leaderboards are also blocked while the player is active in a tournament, even when
            // the rest are enabled.
            m_leaderboardsButton.GetComponent<ButtonDisable>().SetEnabled(isEnable && !LocalPlayer.Instance.ActiveInTournament);
            m_announcementButton.GetComponent<ButtonDisable>().SetEnabled(isEnable);
            m_storeButton.GetComponent<ButtonDisable>().SetEnabled(isEnable);
            if (m_dailyButton != null) {
                m_dailyButton.SetActive(isEnable);
            }
        }

        // TutorialManager.Instance is tested here, so a missing manager counts as prestige not
        // done. The label needs a store button that is both active and interactable, read after
        // the branches above have set the buttons.
        bool prestigeDone = (TutorialManager.Instance && TutorialManager.Instance.PrestigeDone);
        m_crateText.SetActive(prestigeDone && m_storeButton.activeSelf && m_storeButton.GetComponent<Button>().interactable);
    }

    public void SetEnableButtons(bool a_isEnabled, bool a_affectPrestige) {

    }

    public void Hide() {
        // Only settings, achievements and store are disabled; leaderboard and announcement buttons
        // keep their current state.
        m_settingsButton.GetComponent<ButtonDisable>().SetEnabled(false);
        m_achievementsButton.GetComponent<ButtonDisable>().SetEnabled(false);
        m_storeButton.GetComponent<ButtonDisable>().SetEnabled(false);
        // Unlike OnEnable, the crate label here follows only whether the store object is active,
        // not its interactable state.
        if (m_crateText) {
            m_crateText.SetActive(m_storeButton.activeSelf);
        }
    }

}

// The content of the startup scenes that the game's boot path finds, as Unity scenes would hold it, in its
// plainest form: server_connect (the first scene) with the persistent singletons that the code looks up with
// FindObjectOfType instead of creating them, front_end with the front-end screen and modal, and the
// Spinner prefab of the Resources folder (and blank placeholders for the hat prefabs). Objects are made inactive and switched on at the end, so that every
// Awake finds the scene's other objects, as Unity calls Awake once the whole scene is loaded.
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class FirstScene
{
    public const string Name = "server_connect";

    public static void Register()
    {
        SceneManager.SceneBuilders[Name] = scene => BuildServerConnect();
        SceneManager.SceneBuilders["front_end"] = scene => BuildFrontEnd();
        Resources.PrefabBuilders["Spinner"] = BuildSpinner;
        // The zombie hat prefabs, whose art is missing, as blank placeholders.
        foreach (string zombie in new[] { "walker", "runner", "tank", "prince" })
        {
            Resources.PrefabBuilders["hats_" + zombie] = () => new GameObject("hats_" + zombie);
        }
    }

    /// <summary>
    /// The player's one answer: when the first-launch "sign in or play as guest" prompt shows, presses its
    /// second button (Guest). True when it pressed.
    /// </summary>
    public static bool AnswerSignInPromptAsGuest()
    {
        FrontEndPopup3 prompt = Object.FindObjectOfType<FrontEndPopup3>();
        Transform guest = prompt != null ? prompt.transform.Find("main_panel/button_2") : null;
        if (guest == null || guest.GetComponentInChildren<Text>().text != "Guest")
        {
            return false;
        }
        Debug.Log("[Start] the sign-in prompt shows: pressing its second button (Guest)");
        guest.GetComponent<Button>().onClick.Invoke();
        return true;
    }

    static void BuildServerConnect()
    {
        // The boot objects outlive every scene load once made; a later server_connect finds them.
        if (Object.FindObjectOfType<GameAppStateManager>() != null)
        {
            return;
        }
        GameObject sound = Root("SoundManager", typeof(BGMManager), typeof(SoundManager));
        sound.GetComponent<SoundManager>().m_masterMixer = new AudioMixer();
        Activate(
            Root("TextTableManager", typeof(TextTableManager)),
            sound,
            Root("UIBlocker", typeof(Canvas), typeof(UIBlocker)),
            // NotificationManager keeps no object of its own alive: it shares the persistent one.
            Root("GameAppStateManager", typeof(NotificationManager), typeof(GameAppStateManager)),
            Root("ConnectionManager", typeof(ConnectionManager)));
    }

    /// <summary>
    /// The front-end screen with the error screen that a failed request opens (its button wired to dismiss it), and
    /// the front-end modal with the three popups that the boot path shows, each with its panel, and the tutorial
    /// panels it closes.
    /// </summary>
    static void BuildFrontEnd()
    {
        GameObject screen = Root("OpenFrontEndScreen", typeof(Canvas), typeof(OpenFrontEndScreen));
        GameObject error = Child(screen, "Screen_Error");
        error.SetActive(false);
        ErrorPopup errorPopup = error.AddComponent<ErrorPopup>();
        GameObject background = Child(error, "background_panel");
        GameObject info = Child(background, "info_panel");
        Child(info, "text_heading").AddComponent<Text>();
        Child(info, "text_message").AddComponent<Text>();
        // The code leaves its button to the scene, which wires it to DismissPopup.
        UnityEventTools.AddPersistentListener(Button(Child(background, "navigation_panel"), "Button").onClick, errorPopup.DismissPopup);

        GameObject modal = Root("UI_FrontEndModal", typeof(Canvas), typeof(FrontEndModal));
        Popup(modal, "Screen_Popup", false).AddComponent<FrontEndPopup>();
        Popup(modal, "Screen_Popup2", false).AddComponent<FrontEndPopup2>();
        Popup(modal, "Screen_Popup_2_button", true).AddComponent<FrontEndPopup3>();
        // The tutorial panels that a relaunch closes.
        Child(modal, "Screen_TutorialModal").SetActive(false);
        Child(modal, "Screen_Day_2_Arrow").SetActive(false);
        Activate(screen, modal);
    }

    /// <summary>A hidden popup: main_panel with heading_text, message_text and its buttons, and bg_overlay.</summary>
    static GameObject Popup(GameObject modal, string name, bool twoButtons)
    {
        GameObject popup = Child(modal, name);
        popup.SetActive(false);
        GameObject panel = Child(popup, "main_panel");
        Child(panel, "heading_text").AddComponent<Text>();
        Child(panel, "message_text").AddComponent<Text>();
        Button(panel, "button");
        if (twoButtons)
        {
            Button(panel, "button_2");
        }
        Child(popup, "bg_overlay").AddComponent<Image>();
        return popup;
    }

    static Button Button(GameObject panel, string name)
    {
        GameObject button = Child(panel, name);
        Button buttonComponent = button.AddComponent<Button>();
        Child(button, "text").AddComponent<Text>();
        return buttonComponent;
    }

    /// <summary>The Spinner prefab: a spinner with its widget, kept inactive as an asset is.</summary>
    static Object BuildSpinner()
    {
        GameObject spinner = new GameObject("Spinner");
        spinner.SetActive(false);
        spinner.AddComponent<Spinner>().spinnerWidget = Child(spinner, "widget").AddComponent<RectTransform>();
        return spinner;
    }

    /// <summary>An inactive root object with its components, switched on by Activate.</summary>
    static GameObject Root(string name, params System.Type[] components)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        foreach (System.Type component in components)
        {
            go.AddComponent(component);
        }
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static void Activate(params GameObject[] roots)
    {
        foreach (GameObject go in roots)
        {
            go.SetActive(true);
        }
    }
}

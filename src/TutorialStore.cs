/*
 * Runs the first-crate store tutorial, unless TutorialManager reports CrateDone, in which case the
 * object destroys itself at once. Awake sends a tutorialProgress message with tutorialStep
 * "crate", disables input, makes the crates button clickable and schedules the intro message. From
 * there m_state advances in four steps: opening the store (Intro to ShowPrompt), a short countdown
 * in Update (to Buy), a crate purchase (to Crate), and closing the crate screen (to Gems). The gem
 * part starts when GemsStoreOpened is called. It then runs through two OK-button popups chained
 * with Invoke, and the last one destroys the object.
 */
using MsgPack;
using Playground;
using UnityEngine;
using UnityEngine.UI;

public class TutorialStore : MonoBehaviour
{
    enum State
    {
        Init,
        Intro,
        ShowPrompt,
        Buy,
        Crate,
        Gems,
        Done,
    }

    /// <summary>
    /// The base delay is 0.5 seconds, scaled per use. The intro comes after 0.5 × 3.6 = 1.8
    /// seconds, the first gem popup after 1.5, the second after 0.5, and the ShowPrompt countdown
    /// lasts 0.5.
    /// </summary>
    const float k_storeScreenDelay = 0.5f;

    float m_counter;

    GameObject m_frontEndModal;

    TutorialScreen m_screen;

    /// <summary>
    /// Holds the Screen_Store_Tutorial object, which contains separate iphone and ipad arrow
    /// variants.
    /// </summary>
    GameObject m_arrow;

    ScaleIn m_scale;

    /// <summary>
    /// The Canvas and GraphicRaycaster on the crates button, found or added by ShowCrateButton so
    /// the button can be layered and clicked during the tutorial.
    /// </summary>
    Canvas crateCanvas;

    GraphicRaycaster crateCaster;

    State m_state;

    public void Awake()
    {
        if(!TutorialManager.Instance.CrateDone)
        {
            m_state = State.Init;
            
            m_frontEndModal = GameObject.Find("UI_FrontEndModal");
            m_frontEndModal.SetActive(true);
            m_screen = m_frontEndModal.transform.Find("Screen_TutorialModal").GetComponent<TutorialScreen>();

            m_arrow = m_frontEndModal.transform.Find("Screen_Store_Tutorial").gameObject;
            m_scale = m_screen.GetComponentInChildren<ScaleIn>();

            Transform iphone = m_arrow.transform.Find( "iphone" );
            // Only the variant matching the device stays active, so enabling m_arrow later shows
            // one arrow.
            iphone.gameObject.SetActive( !TransistionEditor.Instance.IsIPad );

            Transform ipad = m_arrow.transform.Find( "ipad" );
            ipad.gameObject.SetActive( TransistionEditor.Instance.IsIPad );

            GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenuChanged += OnFrontEndMenu;
            GameAppStateManager.Instance.m_gameEvent.OnCratePurchased += OnCratePurchased;

            MessagePackObjectDictionary tutorial = new MessagePackObjectDictionary();
            tutorial.Add("tutorialStep", "crate");
            ConnectionManager.Instance.Message("tutorialProgress", tutorial);

            // Input stays off until ShowOpenStoreScreen turns it back on 1.8 seconds later.
            GameAppStateManager.Instance.m_input.SetInputEnabled(false);

            ShowCrateButton();
            // Invoke looks up the method by its string name, so renaming ShowOpenStoreScreen
            // breaks this call without a compile error.
            Invoke("ShowOpenStoreScreen", k_storeScreenDelay * 3.6f);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        // if we complete the tutorial deactivate these components
        Destroy(crateCaster);
        // Removes the raycaster and the canvas from the crates button when this object goes away.
        Destroy(crateCanvas);

        if (GameAppStateManager.Instance)
        {
            GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenuChanged -= OnFrontEndMenu;
            GameAppStateManager.Instance.m_gameEvent.OnCratePurchased -= OnCratePurchased;
        }
    }

    void Update()
    {
        if (m_state == State.ShowPrompt)
        {
            m_counter -= Time.deltaTime;

            if (m_counter <= 0f)
            {
                ShowUpgradeButton();
            }
        }
    }

    public void HideArrowUIs()
    {
        m_arrow.transform.Find( "iphone" ).gameObject.SetActive( false );
        m_arrow.transform.Find( "ipad" ).gameObject.SetActive( false );
    }

    void ShowCrateButton()
    {
        StageManager.Instance.GetStageView().m_cratesButton.SetActive(true);

        // Both fields are null only on the first call, so the raycaster is added once per
        // instance. GetComponent may return null, which is why ShowOpenStoreScreen checks
        // crateCanvas.
        if (crateCaster == null && crateCanvas == null)
        {
            // store the references so we can deactivate them later if we complete the tutorial
            crateCaster = StageManager.Instance.GetStageView().m_cratesButton.AddComponent<UnityEngine.UI.GraphicRaycaster>();
            crateCanvas = StageManager.Instance.GetStageView().m_cratesButton.GetComponent<Canvas>();
        }

    }

    void ShowOpenStoreScreen()
    {
        m_state = State.Intro;
        m_screen.gameObject.SetActive(true);

        StageManager.Instance.GetStageView().m_fullOverlay.SetActive(true);
        // The x offset is 235 on iPad and 282 otherwise; y is -53.
        float xOffset = (TransistionEditor.Instance.IsIPad ? 235 : 282);
        m_screen.SetMessage("$tut_store_intro", xOffset, -53);
        m_screen.HideButton();
        m_screen.HideArrow();

        if (m_scale != null)
        {
            m_scale.Show();
        }

        if (crateCanvas != null)
        {
            // overrideSorting lets the crates button's canvas use the ui_front_end layer
            // independently of its parent canvas.
            crateCanvas.overrideSorting = true;
            crateCanvas.sortingLayerName = "ui_front_end";
        }

        m_arrow.SetActive(true);
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
    }

    void ShowUpgradeButton()
    {
        m_state = State.Buy;
        m_screen.gameObject.SetActive(true);

        m_screen.SetMessage("$tut_store_buy_message", 241f, -85f);
        m_screen.HideButton();
        m_screen.HideArrow();

        if (m_scale != null)
        {
            m_scale.Show();
        }
    }

    void OnFrontEndMenu(GameEvent.FEScreen screen, bool open)
    {
        // While offline, every menu event is ignored, so the tutorial stays in its current state
        // until a later change arrives online.
        if (!Playground.App.Manager.IsOnline)
        {
            return;
        }
        
        if (open && m_state == State.Intro)
        {
            if (screen == GameEvent.FEScreen.Store)
            {
                m_screen.gameObject.SetActive(false);
                m_arrow.SetActive(false);

                // if we complete the tutorial deactivate these components
                Destroy(crateCaster);
                Destroy(crateCanvas);

                StageManager.Instance.GetStageView().m_fullOverlay.SetActive(false);
                // ShowPrompt waits 0.5 seconds in Update, and then ShowUpgradeButton moves the
                // state to Buy.
                m_counter = k_storeScreenDelay;
                m_state = State.ShowPrompt;
            }
        }
        else if (!open && m_state == State.Crate)
        {
            if (screen == GameEvent.FEScreen.Crate)
            {
                // This is reached only by closing the crate screen after a purchase. The gem setup
                // below stays in the crate store until GemsStoreOpened is called.
                m_state = State.Gems;
                m_screen.gameObject.SetActive(false);
                m_arrow.SetActive(false);

                // Setup for the Gem boost popups
                Transform store = OpenFrontEndScreen.Instance.m_crateStore.transform;
                store.Find("CrateViewPanel/DiamondsButton/Arrow").gameObject.SetActive(true);
                store.Find("TutorialOverlay").gameObject.SetActive(true);
                store.Find("Screen_TutorialGems/Main Panel/MessageText").GetComponent<Text>().text = TextTableManager.Instance.GetText("$tut_store_gems_1", string.Empty);
                store.Find("Screen_TutorialGems").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// This public entry point does not check m_state.
    /// </summary>
    public void GemsStoreOpened()
    {
        // Setup for the Gem boost popups
        Transform store = OpenFrontEndScreen.Instance.m_crateStore.transform;
        store.Find("CrateViewPanel/DiamondsButton/Arrow").gameObject.SetActive(false);
        store.Find("TutorialOverlay").gameObject.SetActive(false);
        store.Find("Screen_TutorialGems").gameObject.SetActive(false);

        GameAppStateManager.Instance.m_input.SetInputEnabled(false);
        // Input stays off for 0.5 × 3 = 1.5 seconds before the first gem popup.
        Invoke("ShowFirstGemsPopup", k_storeScreenDelay * 3f );
    }

    void ShowFirstGemsPopup()
    {
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
        m_screen.gameObject.SetActive(true);
        // The overlay is set again on each popup because TutorialScreen.OnDisable cleared it when
        // the modal was last hidden.
        m_screen.SetOverlay(true);

        m_screen.SetMessage("$tut_store_gems_2", 0, 0);
        // Pressing OK hides the modal and then calls GemsPopupDismissed, which shows the next
        // popup half a second later.
        m_screen.SetButton("$tut_ok_button", GemsPopupDismissed);
        m_screen.HideArrow();

        if (m_scale != null)
        {
            m_scale.Show();
        }
    }

    void GemsPopupDismissed()
    {
        GameAppStateManager.Instance.m_input.SetInputEnabled(false);
        Invoke("ShowNextGemsPopup", k_storeScreenDelay );
    }

    void ShowNextGemsPopup()
    {
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
        m_screen.gameObject.SetActive(true);
        m_screen.SetOverlay(true);

        m_screen.SetMessage("$tut_store_gems_3", 0, 0);
        m_screen.SetButton("$tut_ok_button", GemsTutorialDone);
        m_screen.HideArrow();

        if (m_scale != null)
        {
            m_scale.Show();
        }
    }

    void GemsTutorialDone()
    {
        m_state = State.Done;
        // Shows the arrow on the crate store's back button as a last pointer before this object is
        // destroyed.
        OpenFrontEndScreen.Instance.m_crateStore.m_backButton.transform.Find("Arrow").gameObject.SetActive(true);
        m_screen.gameObject.SetActive(false);
        Destroy(gameObject);
    }

    void OnCratePurchased(string id)
    {
        if (m_state == State.Buy)
        {
            // Unsubscribes right away, so only the first purchase made in Buy advances the
            // tutorial.
            GameAppStateManager.Instance.m_gameEvent.OnCratePurchased -= OnCratePurchased;
            m_screen.gameObject.SetActive(false);
            m_arrow.SetActive(false);
            m_state = State.Crate;
        }
    }
}

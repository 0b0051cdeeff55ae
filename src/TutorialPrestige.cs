/*
 * Runs a timed, step-by-step tutorial for the prestige feature, using the shared tutorial modal.
 * Awake hides two run-panel elements that would clash with the dialog, subscribes to front-end
 * menu changes and starts the first countdown. Update ticks m_counter only in the three waiting
 * states and moves to the next step when it reaches zero. If the prestige screen opens while the
 * intro message is up, the tutorial skips ahead. If it closes while the use message is up, the
 * tutorial ends and this object is destroyed. The OK button on the use message only slides up the
 * prestige screen's bottom bar and then shows its arrow.
 */
using UnityEngine;
using System.Collections;
using Playground;

public class TutorialPrestige : MonoBehaviour
{
    /// <summary>
    /// Init is m_state's default value until Awake switches to DelayForPrestigeScreen. Info and Use
    /// have no timer and wait for menu events instead.
    /// </summary>
    enum State
    {
        Init,
        DelayForPrestigeScreen,
        Info,
        WaitForPrestigeScreen,
        WaitForPrestigePrompt,
        Use,
        Done,
    }

    /// <summary>
    /// Holds the seconds left in the current timed state. It is reloaded from a delay constant on
    /// each timed transition and reduced by Time.deltaTime in Update.
    /// </summary>
    float m_counter;

    const float k_prestigeTutorialStartDelay = 2.5f;
    /// <summary>
    /// Used for both middle waits, so the gap before the use message is 2 seconds whichever way it
    /// is reached.
    /// </summary>
    const float k_prestigeTutorialMidDelay = 2f;

    // Prestige Bar Slide Time to match the bar sliding up.
    const float k_prestigeBarSlideTime = 0.5f;

    GameObject m_frontEndModal;

    TutorialScreen m_screen;

    ScaleIn m_scale;

    State m_state;

    void Awake()
    {
        // GameObject.Find only returns active objects, so UI_FrontEndModal must already be active
        // when this runs. It is then forced active before its children are looked up.
        m_frontEndModal = GameObject.Find("UI_FrontEndModal");
        m_frontEndModal.SetActive(true);
        m_screen = m_frontEndModal.transform.Find("Screen_TutorialModal").GetComponent<TutorialScreen>();
        m_scale = m_frontEndModal.transform.Find("Screen_TutorialModal/Main Panel").GetComponent<ScaleIn>();

        // turning off the progress bar, it moves when we show this dialog and doesn't return
        GameObject go = GameObject.Find("UI/InfoPanel/RunPanelFrame/Main Progress");
        if (go)
        {
            go.SetActive(false);
        }

        // turning off the next reward icon, it overlaps this dialog
        go = GameObject.Find("UI/InfoPanel/RunPanelFrame/RunPanel/NextReward");
        if(go)
        {
            go.SetActive(false);
        }

        // This subscription is removed in OnDestroy. Its events drive the Info to
        // WaitForPrestigePrompt and Use to Done transitions.
        GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenuChanged += OnFrontEndMenuChanged;

        DelayForPrestigeScreen();
    }

    void OnDestroy()
    {
        // Unity's bool conversion is false once the manager is destroyed, so unsubscribing is
        // skipped during teardown.
        if (GameAppStateManager.Instance)
        {
            GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenuChanged -= OnFrontEndMenuChanged;
        }
    }

    void Update()
    {
        // Only the countdown states tick. For example, the 2.5 second start delay at 60 frames per
        // second shows the intro after about 150 frames.
        if (m_state == State.DelayForPrestigeScreen)
        {
            m_counter -= Time.deltaTime;
            if (m_counter <= 0f)
            {
                ShowEnterPrestige();
            }
        }
        else if (m_state == State.WaitForPrestigeScreen)
        {
            m_counter -= Time.deltaTime;
            if (m_counter <= 0f)
            {
                // WaitForPrestigeScreen reloads the counter and changes the state, so this branch
                // fires once.
                WaitForPrestigeScreen();
            }
        }
        else if (m_state == State.WaitForPrestigePrompt)
        {
            m_counter -= Time.deltaTime;
            if (m_counter <= 0f)
            {
                ShowUse();
            }
        }
    }

    void DelayForPrestigeScreen()
    {
        m_counter = k_prestigeTutorialStartDelay;
        m_state = State.DelayForPrestigeScreen;
    }

    void ShowUseInfo()
    {
        m_counter = k_prestigeTutorialMidDelay;
        m_state = State.WaitForPrestigeScreen;
        m_screen.gameObject.SetActive(false);
    }

    void ShowEnterPrestige()
    {
        // Info has no timer. Progress depends on the player opening the prestige screen, which
        // OnFrontEndMenuChanged detects.
        m_state = State.Info;
        m_screen.gameObject.SetActive(true);

        m_screen.SetMessage("$prestige_intro_message", 0f, 0f);

        m_screen.HideButton();
        m_screen.HideArrow();
        m_scale.Show();

        // Input is turned back on so the player can tap the prestige button highlighted below.
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);

        // Puts the flee holder's canvas on the same ui_front_end sorting layer the modal UI uses.
        StageManager.Instance.GetStageView().m_fleeHolder.GetComponent<Canvas>().sortingLayerName = "ui_front_end";
        StageManager.Instance.GetStageView().ShowPrestigeButton(true);
        StageManager.Instance.GetStageView().ShowPrestigeArrow(true);

        StageManager.Instance.GetStageView().m_topOverlay.SetActive(true);
        StageManager.Instance.GetStageView().m_prestigeTutorialOverlay.SetActive(true);
    }

    void WaitForPrestigeScreen()
    {
        // Undoes the highlight set up by ShowEnterPrestige (arrow and both overlays), then waits
        // the mid delay before ShowUse.
        m_state = State.WaitForPrestigePrompt;
        m_counter = k_prestigeTutorialMidDelay;
        m_screen.gameObject.SetActive(false);
        StageManager.Instance.GetStageView().ShowPrestigeArrow(false);
        StageManager.Instance.GetStageView().m_topOverlay.SetActive(false);
        StageManager.Instance.GetStageView().m_prestigeTutorialOverlay.SetActive(false);
    }

    void ShowUse()
    {
        m_state = State.Use;
        m_screen.gameObject.SetActive(true);

        // The iPhone and iPad use slightly different offsets because of their Safe Zone inset amounts.
        float xOffset = (TransistionEditor.Instance.IsIPad ? -260 : -315);

        m_screen.SetMessage("$prestige_use_message", xOffset, -37f);
        // TutorialScreen stores this handler and calls it from OnClickDismiss after hiding the
        // modal.
        m_screen.SetButton("$tut_ok_button", OnClickGotIt);
        m_screen.HideArrow();
        m_scale.Show();
    }

    void OnClickGotIt()
    {
        StartCoroutine(GotIt());
    }

    IEnumerator GotIt()
    {
        // The coroutine waits exactly as long as the bar's slide time, so the arrow appears when
        // the bar finishes moving.
        PrestigeScreen prestigeScreen = FindObjectOfType<PrestigeScreen>();
        prestigeScreen.ShowBottomBar(k_prestigeBarSlideTime);
        yield return new UnityEngine.WaitForSeconds(k_prestigeBarSlideTime);
        prestigeScreen.ShowPrestigeArrow();
    }

    void DismissPrestigeScreen()
    {
        // Destroy triggers OnDestroy, which removes the menu event subscription.
        m_state = State.Done;
        m_screen.gameObject.SetActive(false);
        Destroy(gameObject);
    }

    public void OnFrontEndMenuChanged(GameEvent.FEScreen screen, bool open)
    {
        if (screen == GameEvent.FEScreen.Prestige)
        {
            if (m_state == State.Info && open)
            {
                // This sets the state to WaitForPrestigePrompt, so the Use check below cannot also
                // pass on the same call.
                WaitForPrestigeScreen();
            }
            if (m_state == State.Use && !open)
            {
                DismissPrestigeScreen();
            }
        }
    }
}

/*
 * Guides the player to open the survivor book and buy a first survivor upgrade. It is skipped when
 * the player's tutorialDone flag is set or the levels of their unlocked survivors sum above zero.
 * Awake uses a coroutine to wait for the prestige transition to end before showing the intro. When
 * OnSurvivorBook reports the book opening during Intro, input is disabled, player updates are
 * watched and the buy prompt appears 0.8 seconds later. Once an update shows the skip condition
 * met, three chained OK-button messages follow. The last one refreshes every coin display and
 * destroys this object.
 */
using MsgPack;
using Playground;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialSurvivorBook : MonoBehaviour 
{
    enum State
    {
        Init,
        Intro,
        Buy,
        Done,
    }

    GameObject m_frontEndModal;

    TutorialScreen m_screen;

    ScaleIn m_scale;
    
    State m_state;

    void Awake()
    {
        m_frontEndModal = GameObject.Find("UI_FrontEndModal");
        m_screen = m_frontEndModal.transform.Find("Screen_TutorialModal").GetComponent<TutorialScreen>();
        m_scale = m_screen.GetComponentInChildren<ScaleIn>();
        if (HasFinishedBookTutorial())
        {
            m_state = State.Done;
            gameObject.SetActive(false);
        }
        else
        {

            GameAppStateManager.Instance.m_gameEvent.OnSurvivorBook += OnFrontEnd;
            m_state = State.Init;

            StartCoroutine(DelayForPrestige());
        }
    }

    /// <summary>
    /// OnEnable runs right after Awake on an active object. It registers with AndroidBackButton
    /// even when the check above has just deactivated the object.
    /// </summary>
    void OnEnable()
    {
        if (HasFinishedBookTutorial())
        {
            m_state = State.Done;
            gameObject.SetActive(false);
        }
        AndroidBackButton.Instance.Register_Flashing_Prompt();
    }

    void OnDestroy()
    {
        if (LocalPlayer.Instance != null)
        {
            LocalPlayer.Instance.OnLocalPlayerUpdated -= UpdateUI;
        }
        if (GameAppStateManager.Instance)
        {
            GameAppStateManager.Instance.m_gameEvent.OnSurvivorBook -= OnFrontEnd;
        }
    }

    /// <summary>
    /// Adds up currentLvl for unlocked survivors only. For example, unlocked survivors at levels 1
    /// and 2 plus a locked one at 5 give 3.
    /// </summary>
    public static int SurvivorLevelUpgradeCount()
    {
        int upgrade = 0;
        foreach (KeyValuePair<string, SurvivorInfo> entry in LocalPlayer.Instance.survivors)
        {
            upgrade += entry.Value.unlocked ? entry.Value.level.currentLvl : 0;
        }
        return upgrade;
    }

    public static bool HasFinishedBookTutorial()
    {
        return LocalPlayer.Instance.tutorialDone || SurvivorLevelUpgradeCount() > 0;
    }

    void UpdateUI()
    {
        if(HasFinishedBookTutorial())
        {
            // Unsubscribes before showing the messages, so later player updates do not restart the
            // chain.
            LocalPlayer.Instance.OnLocalPlayerUpdated -= UpdateUI;
            ShowUnlockActiveSkillMessage();
        }
    }

    IEnumerator DelayForPrestige()
    {
        // Checks the flag once per frame and shows the intro on the first frame it is false.
        while (GameAppStateManager.Instance.m_data.ShowingPrestigeTransition)
        {
            yield return null;
        }

        ShowOpenSurvivorBookScreen();
    }

    void ShowOpenSurvivorBookScreen()
    {
        m_state = State.Intro;
        m_frontEndModal.SetActive(true);
        m_screen.gameObject.SetActive(true);
        float xOffset = (TransistionEditor.Instance.IsIPad ? 235 : 282);
        m_screen.SetMessage("$book_intro_message", xOffset, -53);
        m_screen.HideButton();

        // Places the arrow at (-136, -55) with rotation Euler(0, 0, 330) and a PositionAffector
        // offset angle of 90.
        m_screen.ShowArrow(-136, -55, 330, 90, 0);
        m_scale.Show();
    }

    void ShowUpgradeButton()
    {
        TutorialManager.Instance.m_restore.Clear();
        GameAppStateManager.Instance.m_input.SetInputEnabled(true);
        m_state = State.Buy;
        m_screen.gameObject.SetActive(true);

        m_screen.SetMessage("$book_buy_message", -245, -172);
        m_screen.HideButton();

        // A rotX of 180 flips the arrow on X, and its Z rotation becomes 316 - 180 = 136.
        m_screen.ShowArrow(340, 195, 316, 0, 180);
        m_scale.Show();
    }

    void ShowUnlockActiveSkillMessage()
    {
        m_screen.gameObject.SetActive(true);

        m_screen.SetMessage("$book_ok_message_active", -245, -172);
        m_screen.SetButton("$tut_ok_button", ShowUnlockPassiveSkillMessage);
        m_screen.HideArrow();
        m_scale.Show();
    }

    void ShowUnlockPassiveSkillMessage()
    {
        m_screen.gameObject.SetActive(true);

        m_screen.SetMessage("$book_ok_message_passive", -245, -172);
        m_screen.SetButton("$tut_ok_button", ShowBaseInfo);
        m_screen.HideArrow();
        m_scale.Show();
    }

    void ShowBaseInfo()
    {
        SurvivorStatManager.Instance.TutorialUpgradePurchased();

        m_state = State.Done;
        m_screen.gameObject.SetActive(true);

        m_screen.SetMessage("$book_ok_message", 0, 0);
        // This message has no handler, so OK only hides the modal, since this object is destroyed
        // right after.
        m_screen.SetButton("$tut_ok_button");
        m_screen.HideArrow();

        m_screen.SetOverlay(true);

        m_scale.Show();

        // return to base
        ReturnToBase();
        Destroy(gameObject);
    }

    void ReturnToBase()
    {
        CoinDisplayScript[] coins = FindObjectsOfType<CoinDisplayScript>();
        foreach(CoinDisplayScript coin in coins)
        {
            coin.UpdateCurrencyViews();
        }
    }

    public void OnFrontEnd(bool open)
    {
        if(open && m_state == State.Intro)
        {
            // The finish check is subscribed only here. Moving to Buy keeps a second book opening
            // from subscribing again.
            LocalPlayer.Instance.OnLocalPlayerUpdated += UpdateUI;

            GameAppStateManager.Instance.m_input.SetInputEnabled(false);
            Invoke("ShowUpgradeButton", 0.8f);
        }
    }
}

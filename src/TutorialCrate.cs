/*
 * Drives the tutorial hints around opening a crate before the player's first completed run:
 * arrows, a tap prompt and a survivor message. Is2ndSurvivor and Is3rdSurvivor decide from
 * LocalPlayer progress and TutorialManager flags. ShowCrate schedules delayed arrow coroutines,
 * ShowCard and HideCard toggle the tap card, and CrateOpen reveals the unlock hint. A front-end
 * menu subscription hides hints when the survivor book opens, and HideTutorialElements cancels
 * pending coroutines and hides everything.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialCrate : MonoBehaviour
{
	private const float k_survivorFromCrateDelay = 1.5f;
	private const float k_arrowOnCrateDelay = 1.0f;

	private GameObject m_tutorialArrow;
	private GameObject m_tutorialUnlockArrow;
	private GameObject m_tutorialTapScreen;
	private GameObject m_tutorialScreen;

	private GameObject m_tapCard;

	public LootManager m_lootManager;

	private bool Is2ndSurvivor 
	{ 
		get 
		{
			return (LocalPlayer.Instance.runsCompleted == 0 && LocalPlayer.Instance.currentStage == 1);
		}
	}

	/// <summary>
	/// Stage 2 counts only while the crate step is not done or has started. For example, stage 2
	/// with CrateDone true and CrateStarted false gives false.
	/// </summary>
	private bool Is3rdSurvivor 
	{ 
		get 
		{
			return (LocalPlayer.Instance.runsCompleted == 0 && LocalPlayer.Instance.currentStage == 2 && (!TutorialManager.Instance.CrateDone || TutorialManager.Instance.CrateStarted));
		}
	}

	public bool ShouldShowArrow
	{
		get { return (Is2ndSurvivor || Is3rdSurvivor); }
	}

	private void Awake()
	{
		m_tutorialArrow = transform.Find("InfoCanvas/Arrow").gameObject;
		m_tutorialUnlockArrow = transform.Find("InfoCanvas/confirm_button/UnlockArrow").gameObject;
		m_tutorialScreen = transform.Find("InfoCanvas/Screen_TutorialSurvivor").gameObject;
		m_tutorialTapScreen = transform.Find("InfoCanvas/Screen_TutorialCrateOpen").gameObject;
		
		// Subscribed here and removed in OnDestroy, which skips the unsubscribe when the manager
		// no longer exists.
		GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenuChanged += OnFrontEndMenu;
	}
	
	private void OnDestroy()
	{
		if (GameAppStateManager.Instance)
		{
			GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenuChanged -= OnFrontEndMenu;
		}
	}


    public void ShowCrate()
    {
        // The second-survivor case also shows the tap prompt. Otherwise only a started crate step
        // gets the arrow, on its own.
        if (Is2ndSurvivor)
        {
            ShowArrowAndTap();
        }
        else if (TutorialManager.Instance.CrateStarted)
        {
            ShowArrow();
        }
    }

    public void ShowArrow()
    {
        // The arrow appears k_arrowOnCrateDelay (1 s) later, and StopAllCoroutines in
        // HideTutorialElements cancels a pending reveal.
        StartCoroutine(ShowArrow(k_arrowOnCrateDelay));
    }

    IEnumerator ShowArrow(float delay)
    {
        yield return new WaitForSeconds(delay);
         m_tutorialArrow.SetActive(true);
    }

    private void ShowArrowAndTap()
    {
        StartCoroutine(ShowArrowAndTap(k_arrowOnCrateDelay));
    }

    IEnumerator ShowArrowAndTap(float delay)
    {
        yield return new WaitForSeconds(delay);
        m_tutorialArrow.SetActive(true);
        m_tutorialTapScreen.SetActive(true);
        m_tutorialTapScreen.transform.Find("Main Panel/MessageText").GetComponent<Text>().text = 
            TextTableManager.Instance.GetText("$crate_tap_msg");
    }
	
	public void ShowCard()
	{
		// Found once, choosing the iPhone or iPad variant; CrateOpen uses m_tapCard directly, so
		// ShowCard has to have run first.
		if (m_tapCard == null)
		{
			m_tapCard = transform.Find("InfoCanvas/Screen_CrateOpen").gameObject;

			bool isIPad = TransistionEditor.Instance.IsIPad;
			m_tapCard.transform.Find("iphone").gameObject.SetActive(!isIPad);
			m_tapCard.transform.Find("ipad").gameObject.SetActive(isIPad);

		}
		
		if (m_tapCard && ShouldShowArrow)
		{
			m_tapCard.SetActive(true);
		}
	}
	
	public void HideCard()
	{
		if (m_tapCard && ShouldShowArrow)
		{
			m_tapCard.SetActive(false);
		}
	}
	
	public void CrateOpen(CrateItemData data)
	{
		// Once the prestige step is done nothing here runs, and the same guard stops
		// OnFrontEndMenu.
		if (TutorialManager.Instance.PrestigeDone)
		{
			return;
		}
		
		if (Is2ndSurvivor)
		{
			SoundManager.Instance.PlaySfxUI(SfxUIEvent.Tutorial_PopUp);
            m_tutorialScreen.SetActive(true);
            m_tutorialScreen.transform.Find("Main Panel/MessageText").GetComponent<Text>().text = TextTableManager.Instance.GetText("$survivor_crate_msg");
            m_tutorialUnlockArrow.SetActive(true);
            m_tapCard.SetActive(true);
        }
        else if (ShouldShowArrow)
        {
            m_tutorialUnlockArrow.SetActive(true);
            m_tapCard.SetActive(true);
        }
	}

	private void OnFrontEndMenu(GameEvent.FEScreen screen, bool open)
	{
		if (TutorialManager.Instance.PrestigeDone)
		{
			return;
		}

		// Opening the survivor book hides the survivor message and the tap card, and closing it
		// turns dismissal back on in the loot manager.
		if (open && screen == GameEvent.FEScreen.SurvivorBook)
		{
			m_tutorialScreen.SetActive(false);
			if (m_tapCard)
			{
				m_tapCard.SetActive(false);
			}
		}
		else if (!open && screen == GameEvent.FEScreen.SurvivorBook)
		{
			m_lootManager.SetDismissEnable(true);
		}
	}
	
	public void HideTutorialElements()
	{
		// Stopping the coroutines first keeps a pending delayed reveal from showing the arrow
		// again after it has been hidden.
		StopAllCoroutines();
		
		m_tutorialArrow.SetActive(false);
		m_tutorialUnlockArrow.SetActive(false);
		m_tutorialTapScreen.SetActive(false);
		m_tutorialScreen.SetActive(false);
		if (m_tapCard)
		{
			m_tapCard.SetActive(false);
		}
	}
}

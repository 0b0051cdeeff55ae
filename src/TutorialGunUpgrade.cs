/*
 * Points the player at affordable gun upgrades with a message screen and per-survivor arrows, and
 * hides the continue arrow while any upgrade is affordable. Initialize must run first, because it
 * caches the UI transforms and subscribes to stage entry and player updates. ShowUpgrade decides
 * whether to start, and ShowUpgradeDelayed enters Active state. Each player update then rechecks
 * until nothing is affordable.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialGunUpgrade : MonoBehaviour
{
	private enum State
	{
		Idle,
		Active
	}

	private Transform m_ui;
	private Transform m_continueArrow;
	private Transform m_upgradeScreen;
	private bool m_upgradeCallbackSet;
	private State m_state;
	
	/// <summary>
	/// Each lookup and subscription runs only while its field is unset, so repeated calls add no
	/// duplicate handlers.
	/// </summary>
	public void Initialize()
	{
		if( m_ui == null )
		{
			m_ui = GameObject.Find("UI").transform;
			m_continueArrow = m_ui.transform.Find("InfoPanel/RunPanelFrame/RunPanel/ContinueButton/Arrow");
			StageManager.Instance.m_data.OnEnterStage += HideUpgrade;
		}
		if( m_upgradeScreen == null )
		{
			m_upgradeScreen = StageManager.Instance.GetStageView().m_upgradeHUD.transform.Find("Screen_TutorialUpgrade");
		}
		if( m_upgradeCallbackSet == false )
		{
			LocalPlayer.Instance.OnLocalPlayerUpdated += OnSurvivorUpgraded;
			m_upgradeCallbackSet = true;
		}
	}

	private void OnDestroy()
	{
		if(GameAppStateManager.Instance)
		{
			LocalPlayer.Instance.OnLocalPlayerUpdated -= OnSurvivorUpgraded;
		}
		if( StageManager.Instance )
		{
			StageManager.Instance.m_data.OnEnterStage -= HideUpgrade;
		}
	}

	public void ShowUpgrade()
	{
		m_state = State.Idle;
		if (LocalPlayer.Instance.currentStage == 1)
			return;

		// Past stage 2, every slot's arrow is cleared and the object destroyed.
		if( LocalPlayer.Instance.currentStage > 2 )
		{
			foreach( var kvp in LocalPlayer.Instance.team )
			{
				EnableArrow(kvp.Key, false);
			}
			Destroy(gameObject);
			return;
		}
		bool canUpgrade = CheckUpgrade(false);
		m_continueArrow.gameObject.SetActive(canUpgrade == false);
		if( canUpgrade )
		{
			GameAppStateManager.Instance.m_input.SetInputEnabled(false);
			// Input stays off until ShowUpgradeDelayed turns it back on.
			Invoke("ShowUpgradeDelayed", TutorialManager.Instance.m_upgradeTutorialDelay);
		}
	}

	private void ShowUpgradeDelayed()
	{
		GameAppStateManager.Instance.m_input.SetInputEnabled( true );
		m_state = State.Active;
		CheckUpgrade(true);

		// The key names the next stage; for example, stage 2 gives "$upgrade_day3_message".
		var day = string.Format("$upgrade_day{0}_message", LocalPlayer.Instance.currentStage + 1);
		if ( day != string.Empty)
		{
			m_upgradeScreen.gameObject.SetActive(true);
			m_upgradeScreen.Find("Main Panel/MessageText").GetComponent<Text>().text = TextTableManager.Instance.GetText(day,string.Empty);
		}
	}

	public void HideUpgrade(float a_transitionTime = 0.0f)
	{
		m_state = State.Idle;
		m_upgradeScreen.gameObject.SetActive(false);
	}

	public void OnSurvivorUpgraded()
	{
		if( m_state != State.Active )
		{
			return;
		}

		bool canUpgrade = CheckUpgrade(true);
		m_continueArrow.gameObject.SetActive(canUpgrade == false);
		if( canUpgrade == false )
		{
			m_state = State.Idle;
			m_upgradeScreen.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// An upgrade is affordable when its cost is at most the player's coins. For example, with 50
	/// coins and costs 40 and 60, only the first slot gets an arrow and the result is true. A null
	/// or empty team returns false.
	/// </summary>
	public bool CheckUpgrade(bool enableArrows = true)
	{
		bool canUpgrade = false;
		if( LocalPlayer.Instance.team == null || LocalPlayer.Instance.team.Count == 0)
		{
			Debug.Log("Team not ready");
			return canUpgrade;
		}

		foreach( var kvp in LocalPlayer.Instance.team )
		{
			bool canUpgradeGun = LocalPlayer.Instance.team[kvp.Key].gunLevel.upgradeCost <= LocalPlayer.Instance.coins;
			canUpgrade |= canUpgradeGun;
			if( enableArrows )
			{
				EnableArrow(kvp.Key, canUpgradeGun);
			}
		}
		return canUpgrade;
	}

	private void EnableArrow(int slot, bool enabled)
	{
		// Frame names are one-based, so slot 0 maps to UpgradeFrame1.
		Transform panel = m_ui.transform.Find("InfoPanel/SurvivorUpgradePanel/Layout/Panel/UpgradeFrame" + (slot + 1));
		if( panel == null )
		{
			return;
		}
		Transform arrow = panel.Find("Arrow");
		if( arrow )
		{
			arrow.gameObject.SetActive(enabled);
		}
	}
}

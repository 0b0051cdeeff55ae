/*
 * Manages a button that links a guest account to a Google account. UpdateUI enables the button
 * only for guest accounts; it runs on enable, on each focus change and after a successful link. A
 * click first checks that the app is online, then LinkAccounts calls Playground's LinkAccount and
 * reacts to the result with a success message, an overwrite prompt or an error message. Focus
 * changes also drive a Game Center sign-in prompt through two flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// This acts as a toggle on top of hiding gameobject
public class LinkAccount : MonoBehaviour 
{
	private Button m_button;
	private Text m_text;
	private ButtonDisable m_buttonDisable;

	// gamecenter variables
	private bool m_isWaitingForGameCenterPrompt;
	/// <summary>
	/// Set when focus is lost while a Game Center prompt is pending, and checked again when focus
	/// returns.
	/// </summary>
	private bool m_hasShownGCPrompt;

	private const float k_gcWaittime = 2.0f;

	void OnEnable()
	{
		UpdateUI();
	}

	void Awake() 
	{
		if(m_button == null)
		{
			m_button = GetComponent<Button>();
		}

		if(m_text == null)
		{
			// The label is the first Text found under the parent object, not under this one.
			m_text = gameObject.transform.parent.gameObject.GetComponentInChildren<Text>();
		}

		if(m_buttonDisable == null)
		{
			m_buttonDisable = GetComponent<ButtonDisable>();
		}
	}

	void UpdateUI()
	{
		bool isActive = ConnectionManager.IsGuestAccount;

		Debug.Log("LinkAccountDebug: UpdateUI, isActive? "+isActive);

		if(m_button)
		{
			// Listeners are cleared before adding, so repeated UpdateUI calls leave exactly one
			// click handler.
			m_button.onClick.RemoveAllListeners();
			m_button.onClick.AddListener(()=>{OnClick();});
			m_button.interactable = isActive;
		}

		if(m_text)
		{
			m_text.text = TextTableManager.Instance.GetText("$auth_use_link_button", string.Empty);
		}

		if(m_buttonDisable)
		{
			m_buttonDisable.SetEnabled(isActive);
		}		
	}

	public void OnClick()
	{
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);

		if(!Playground.App.Manager.IsOnline)
		{
			Debug.Log("LinkAccountDebug: onclick, connection to playground required: not online");
			return;
		}

		// An unsigned Social user and a guest account both lead to LinkAccounts. A signed-in,
		// non-guest account only logs.
		if(!Social.localUser.authenticated)
		{
			Debug.Log("LinkAccountDebug: onclick, !authed");
			LinkAccounts();
			return;
		}

		if(ConnectionManager.IsGuestAccount)
		{
			Debug.Log("LinkAccountDebug: onclick, IsGuestAccount");
			LinkAccounts();
			return;
		}

		Debug.Log("LinkAccountDebug: onclick, error cannot link account");
	}

	/// <summary>
	/// Links the accounts.
	/// </summary>
	public void LinkAccounts()
	{
		Debug.Log("LinkAccountDebug: pkey: "+Playground.App.Manager.LocalPlayer.Key
										 +" signed into google play: "+(Social.localUser.authenticated?"YES":"NO")
										 +" account type: "+(Playground.App.Manager.HasCachedAccount()?
										 Playground.App.Manager.CachedAccountType().ToString():"NONE"));

		// Linking proceeds only when the app is online and the cached account type is GUEST.
		// Otherwise the call ends here.
		if(!Playground.App.Manager.IsOnline 
		  || Playground.App.Manager.CachedAccountType() != Playground.AccountType.GUEST)
		{
			return;
		}

		Playground.App.Manager.LinkAccount( Playground.AccountType.GOOGLE, delegate(Playground.Error errLink) 
		{
			Debug.Log("LinkAccountDebug- Playground.App.Manager.LinkAccount: error: "+errLink.ToString());

			switch(errLink)
			{
				case Playground.Error.NONE:
					if( OpenFrontEndScreen.Instance != null )
					{
						string header = TextTableManager.Instance.GetText("$auth_prompt_link_success_heading", string.Empty);
						string text = TextTableManager.Instance.GetText("$auth_prompt_link_success_message", string.Empty);
						OpenFrontEndScreen.Instance.OpenErrorScreen(header, text);
					}
					UpdateUI();
					break;

				// This error opens the overwrite prompt instead of the error message.
				case Playground.Error.ACCOUNT_INVALID_CREDENTIALS:
					ShowOverwritePrompt();
					break;

				default:
					// show an hint
					if( OpenFrontEndScreen.Instance != null )
					{
						string header = TextTableManager.Instance.GetText("$auth_prompt_link_error_heading", string.Empty);
						string text = TextTableManager.Instance.GetText("$auth_prompt_link_error_message", string.Empty);
						// Builds that are not live production append the error name, for example
						// "message (ERROR_NAME)".
						if(!ConnectionManager.Instance.IsLiveProduction)
						{
							text = string.Format("{0} ({1})",text, errLink.ToString());
						}
						OpenFrontEndScreen.Instance.OpenErrorScreen(header, text);
					}
					break;
			}
		});
	}
	
	/// <summary>
	/// 
	/// </summary>
	/// <returns></returns>
	private IEnumerator WaitForGameCenterPrompt()
	{
		// After 2 seconds, the prompt appears only if it is still pending and focus was not lost
		// in the meantime.
		yield return new WaitForSeconds(k_gcWaittime);

		// game center auth failed, prompt to go login
		if( m_isWaitingForGameCenterPrompt && !m_hasShownGCPrompt )
		{
			m_isWaitingForGameCenterPrompt = false;
			m_hasShownGCPrompt = false;
			ShowGameCenterPrompt();
		}
	}
	
	void ShowGameCenterPrompt()
	{
		Debug.Log("not signed into game center");
		
		string header = TextTableManager.Instance.GetText("$auth_prompt_log_into_gc_heading", string.Empty);
		string text = TextTableManager.Instance.GetText("$auth_prompt_log_into_gc_message", string.Empty);
		string button = TextTableManager.Instance.GetText("$auth_prompt_log_into_gc_button", string.Empty);

		OpenFrontEndScreen.Instance.OpenPromptScreen(header, text, button, null);
	}

	void ShowOverwritePrompt()
	{
		Debug.Log("LinkAccountDebug: ShowOverwritePrompt - warn user of overwriting saved data");

		string header = TextTableManager.Instance.GetText("$auth_prompt_link_heading", string.Empty);
		string text = TextTableManager.Instance.GetText("$auth_prompt_link_message", string.Empty);
		string overrideButton = TextTableManager.Instance.GetText("$auth_prompt_link_override_button", string.Empty);
		string continueButton = TextTableManager.Instance.GetText("$auth_prompt_link_continue_button", string.Empty);

		// Continue maps to ContinueAsGuest, which only logs. Override maps to UseGameCenter.
		OpenFrontEndScreen.Instance.OpenPromptScreen(
			header, 
			text, 
			continueButton, ContinueAsGuest, 
			overrideButton, UseGameCenter);
	}

	void UseGameCenter()
	{
		Debug.Log("LinkAccountDebug: ShowOverwritePrompt - Auth: User has choosen to use previous game center save");
		// Marks the app data as linking, then stops the Playground manager.
		GameAppStateManager.Instance.m_data.IsLinkingAccount = true;
		Playground.App.Manager.Stop();
	}
	
	void ContinueAsGuest()
	{
		Debug.Log("LinkAccountDebug: ShowOverwritePrompt - Auth: User has choosen to continue with guest account");
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="a_focusStatus"></param>
	void OnApplicationFocus (bool a_focusStatus)
	{
		UpdateUI();

		// Losing focus while a prompt is pending marks the prompt to be shown when focus returns.
		if(!a_focusStatus && m_isWaitingForGameCenterPrompt)
		{
			// if we go out of the window, let it wait for a while before prompting for game center login
			m_hasShownGCPrompt = true;
		}

		// When focus returns, the prompt is shown once and the pending flag is cleared.
		if(a_focusStatus && m_isWaitingForGameCenterPrompt && m_hasShownGCPrompt)
		{
			m_isWaitingForGameCenterPrompt = false;
			ShowGameCenterPrompt();
		}
	}
}

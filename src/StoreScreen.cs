/*
 * Runs the store screen's two tabs. The crate tab is filled from "crates_shop" tuning in Awake;
 * the diamond tab is filled from "diamond_shop" tuning when first shown, and only if the bank is
 * initialized. LoadStoreFront turns each tuned SKU into StoreItemData, and AddItem instantiates a
 * prefab for it under the tab's content. TryBuy sends a tap either to the platform purchase flow,
 * guarded by m_iapPending and the "iap" spinner, or to a server crate request, guarded by
 * m_waitingForResponse; the callbacks of each flow turn input back on. Tutorial progress decides
 * which items and buttons are visible on enable, and a gem purchase ends in a diamond animation
 * whose Finished callback unlocks the tabs.
 */
using MsgPack;
using Playground;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class StoreScreen : MonoBehaviour
{
	/// <summary>
	/// Crate tab root. Its ScrollRect is reset to the start on enable and disabled while the
	/// diamond animation plays.
	/// </summary>
	public Transform m_crateTab;

	public GameObject m_crateTabHighlight;

	public Transform m_crateScrollViewContent;

	/// <summary>
	/// Found by hierarchy path in Awake rather than assigned in the inspector. It is made
	/// non-interactable during the diamond animation.
	/// </summary>
	private Button m_crateButton;

	public Transform m_premiumTab;

	public GameObject m_premiumTabHighlight;

	public Transform m_premiumScrollViewContent;

	private Button m_premiumButton;

	/// <summary>
	/// Shown over the premium list with a sign-in message when SetStoreOnline is called with false.
	/// </summary>
	private Transform m_unavailablePanel;

	private Text m_unavailableHeading;

	private Text m_unavailableMessage;

	public GameObject m_itemPrefab;

	public GameObject m_billboardPrefab;

	/// <summary>
	/// Given to every item built by LoadStoreFront, on both tabs.
	/// </summary>
	public Sprite m_crateTabCurrencyIcon;

	public Sprite m_premiumTabCurrencyIcon;

	public GameObject m_backButton;

	/// <summary>
	/// Sprites are matched by name against a SKU's icon. The first entry is the fallback, so the
	/// list must not be empty when any store front loads.
	/// </summary>
	public List<Sprite> m_icons;

	/// <summary>
	/// Start point of the diamond animation: the tapped item's transform for IAP, or this screen
	/// for crate purchases.
	/// </summary>
	private Transform m_diamondSource;

	public CoinDisplayScript m_coinDisplayScript;

	/// <summary>
	/// The "crate_tutorial" item, captured by AddItem. Until the crate tutorial is done, it is the
	/// only crate item whose button stays enabled.
	/// </summary>
	private StoreItem m_tutorialItem;

	/// <summary>
	/// The "crate_premium_currency" item, which FinishTutorial shows again.
	/// </summary>
	private StoreItem m_regularItem;

	/// <summary>
	/// True from a server crate request until its success or failure callback. While set, it blocks
	/// new paid and free crate requests.
	/// </summary>
	private bool m_waitingForResponse;

	/// <summary>
	/// True while a platform purchase is in flight. Both IAP callbacks clear it, and TryBuy ignores
	/// IAP taps while it is set.
	/// </summary>
	private bool m_iapPending;

	private const string k_iapSpinnerID = "iap";

	/// <summary>
	/// Last item passed to TryBuy. OnInAppPurchaseSuccess reads its sale quantity instead of
	/// looking up the completed product.
	/// </summary>
	private global::StoreItemData m_item;

	private void OnEnable()
	{
		GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.Store, true);
		// During the crate tutorial, the back button is hidden and every crate item except the
		// tutorial one has its button disabled.
		if (TutorialManager.Instance && !TutorialManager.Instance.CrateDone)
		{
			this.m_backButton.SetActive(false);
			StoreItem[] storeItems = this.m_crateScrollViewContent.GetComponentsInChildren<StoreItem>(true);
			foreach (StoreItem storeItem in storeItems)
			{
				if (storeItem != this.m_tutorialItem)
				{
					storeItem.DisableButton();
				}
			}
		}
		else
		{
			this.m_backButton.transform.Find("Arrow").gameObject.SetActive(false);
			StoreItem[] storeItems = this.m_crateScrollViewContent.GetComponentsInChildren<StoreItem>(true);
			foreach (StoreItem storeItem in storeItems)
			{
				// Before prestige, only items flagged ActiveInTutorial are shown; after prestige,
				// all crate items are.
				storeItem.gameObject.SetActive((!TutorialManager.Instance.PrestigeDone) ? storeItem.ActiveInTutorial : true);
			}
			storeItems = this.m_premiumScrollViewContent.GetComponentsInChildren<StoreItem>(true);
			foreach (StoreItem storeItem in storeItems)
			{
				storeItem.gameObject.SetActive(true);
			}
			if (this.m_tutorialItem != null)
			{
				this.m_tutorialItem.gameObject.SetActive(false);
			}
			// If the back button is still hidden from the tutorial state, FinishTutorial restores
			// it and the regular item. Otherwise, crate buttons that the tutorial branch disabled
			// are re-enabled.
			if (!this.m_backButton.activeSelf)
			{
				this.FinishTutorial();
			}
			else
			{
				StoreItem[] crateItems = this.m_crateScrollViewContent.GetComponentsInChildren<StoreItem>(true);
				foreach (StoreItem storeItem in crateItems)
				{
					storeItem.EnableButton();
				}
			}
			// Both lists start scrolled to the left edge each time the screen opens.
			this.m_crateTab.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;
			this.m_premiumTab.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;
		}
		// After prestige, asks for notification permission if it has not yet been requested. It
		// only asks when no child of the FrontEndModal is active in the hierarchy, so the request
		// never stacks over another modal.
		if (TutorialManager.Instance.PrestigeDone && !NotificationManager.Instance.HasRequestedPermission)
		{
			FrontEndModal frontEndModal = UnityEngine.Object.FindObjectOfType<FrontEndModal>();
			bool anyModalScreenOpen = false;
			foreach (Transform transform in frontEndModal.transform)
			{
				anyModalScreenOpen |= transform.gameObject.activeInHierarchy;
			}
			if (!anyModalScreenOpen)
			{
				TutorialManager.Instance.ShowNotificationRequest();
			}
		}
		// The diamond tab stays locked, both interactively and visually, until the crate tutorial
		// is done.
		this.m_premiumButton.interactable = TutorialManager.Instance.CrateDone;
		this.m_premiumButton.GetComponent<ButtonDisable>().SetEnabled(TutorialManager.Instance.CrateDone);
		// Asks for the "crate_redeem" ad to be prepared each time the screen is enabled.
		AdsManager.Instance.TryPrepareAd("crate_redeem");
	}

	private void OnDisable()
	{
		// The bool cast uses Unity's object check, which is also false for a destroyed manager,
		// for example while the app shuts down.
		if ((bool)GameAppStateManager.Instance)
		{
			GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.Store, false);
		}
		// Undoes the tab and scroll lock set by ShowDiamondPurchaseAnim and hides the IAP spinner,
		// so a screen closed mid-animation or mid-purchase reopens usable.
		this.m_crateButton.interactable = true;
		this.m_crateTab.GetComponent<ScrollRect>().enabled = true;
		this.m_premiumButton.interactable = true;
		this.m_premiumTab.GetComponent<ScrollRect>().enabled = true;
		Spinner.Hide(k_iapSpinnerID);
	}

	private void Awake()
	{
		// These fixed hierarchy paths must match the prefab; a renamed child makes Find return
		// null and the next call fails. Only crate items are built here; premium items load when
		// their tab is first shown.
		this.m_unavailablePanel = base.transform.Find("Premium Scroll View/unavailable_panel");
		this.m_unavailableHeading = this.m_unavailablePanel.Find("info_panel/text_heading").GetComponent<Text>();
		this.m_unavailableMessage = this.m_unavailablePanel.Find("info_panel/text_message").GetComponent<Text>();
		this.m_crateButton = base.transform.Find("CrateViewPanel/CratesButton/Background").GetComponent<Button>();
		this.m_premiumButton = base.transform.Find("CrateViewPanel/DiamondsButton/Background").GetComponent<Button>();
		this.SwitchTab(StoreScreenTab.Crate);
		this.LoadCrateStoreItems();
	}

	public void SwitchTab(StoreScreenTab a_tab)
	{
		// Sets tab visibility without the click sound or button transition that the On...Click
		// handlers add.
		switch (a_tab)
		{
		case StoreScreenTab.Crate:
			this.SetCrateView();
			break;
		case StoreScreenTab.Premium:
			this.SetPremiumView();
			break;
		}
	}

	public void OnCrateViewClick()
	{
		// Taps on the tab already shown are ignored, so sound and transition only play on a real
		// switch.
		if (this.m_crateTab.gameObject.activeSelf)
		{
			return;
		}
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
		TransistionEditor.Instance.ButtonPressed(this.m_crateButton.transform.parent.gameObject);
		this.SetCrateView();
	}

	public void SetCrateView()
	{
		this.m_crateTab.gameObject.SetActive(true);
		this.m_crateTabHighlight.SetActive(true);
		this.m_premiumTab.gameObject.SetActive(false);
		this.m_premiumTabHighlight.gameObject.SetActive(false);
	}

	public void OnPremiumViewClick()
	{
		if (this.m_premiumTab.gameObject.activeSelf)
		{
			return;
		}
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
		TransistionEditor.Instance.ButtonPressed(this.m_premiumButton.transform.parent.gameObject);
		this.SetPremiumView();
	}

	public void SetPremiumView()
	{
		this.m_crateTab.gameObject.SetActive(false);
		this.m_crateTabHighlight.gameObject.SetActive(false);
		this.m_premiumTab.gameObject.SetActive(true);
		this.m_premiumTabHighlight.gameObject.SetActive(true);
		// An empty content means premium items have not been built yet. This covers both the first
		// view and an earlier view while the bank was offline.
		if (this.m_premiumScrollViewContent.childCount == 0)
		{
			this.SetStoreOnline(Playground.Extension.Bank.IsInitialized());
		}
		// Reported to the tutorial on every switch to this tab, including calls through SwitchTab.
		TutorialManager.Instance.GemsStoreOpened();
	}

	public bool IsGemsStoreOpen()
	{
		// Uses activeInHierarchy, so this returns false whenever the whole store screen is
		// inactive, even with the premium tab selected.
		return this.m_premiumTab.gameObject.activeInHierarchy && this.m_premiumTabHighlight.gameObject.activeInHierarchy;
	}

	private void LoadCrateStoreItems()
	{
		this.LoadStoreFront("crates_shop", this.m_crateScrollViewContent, this.m_icons);
	}

	public void SetStoreOnline(bool online)
	{
		// Offline shows the sign-in panel and leaves any existing items in place. Online hides the
		// panel and builds the diamond shop at most once, since non-empty content counts as
		// already loaded.
		if (!online)
		{
			UnityEngine.Debug.Log("bank is not intialized");
			this.m_unavailableHeading.text = "PLEASE SIGN IN";
			this.m_unavailableMessage.text = "PLEASE ENSURE YOU ARE SIGNED IN TO A GOOGLE ACCOUNT ON YOUR DEVICE TO USE OUR STORE";
			this.m_unavailablePanel.gameObject.SetActive(true);
			return;
		}
		this.m_unavailablePanel.gameObject.SetActive(!online);
		if (this.m_premiumScrollViewContent.childCount > 0)
		{
			UnityEngine.Debug.Log("iap already loaded");
			return;
		}
		this.LoadStoreFront("diamond_shop", this.m_premiumScrollViewContent, this.m_icons);
	}

	private void LoadStoreFront(string a_storeName, Transform a_content, List<Sprite> a_icons)
	{
		// Both tuning dictionaries are indexed directly, so a store name or SKU id missing from
		// tuning throws here.
		StoreFrontTuning storeFrontTuning = TuningManager.Instance.storeFrontTuning[a_storeName];
		// Only the diamond shop produces IAP items; the name comparison ignores case.
		bool isIAP = a_storeName.Equals("diamond_shop", StringComparison.OrdinalIgnoreCase);
		foreach (KeyValuePair<string, SkuInfo> keyValuePair in storeFrontTuning.skuInfos)
		{
			SkuTuning skuTuning = TuningManager.Instance.skuTuning[keyValuePair.Key];
			// Defaults to the first sprite and switches to the first sprite whose name equals the
			// SKU's icon field.
			Sprite icon = a_icons[0];
			if (skuTuning.icon != null)
			{
				foreach (Sprite sprite in a_icons)
				{
					if (skuTuning.icon == sprite.name)
					{
						icon = sprite;
						break;
					}
				}
			}
			StoreItemData storeItemData = new StoreItemData();
			storeItemData.m_skuId = keyValuePair.Key;
			storeItemData.m_sku = skuTuning;
			// Colours are stored as "r,g,b" strings in the range 0–255, so "255,128,0" becomes (1,
			// 0.502, 0, 1). Title and outline colours are only read when a background colour is
			// set.
			if (skuTuning.background != null)
			{
				string[] array = skuTuning.background.Split(new char[]
				{
					','
				});
				Color background = new Color(float.Parse(array[0]) / 255f, float.Parse(array[1]) / 255f, float.Parse(array[2]) / 255f, 1f);
				storeItemData.m_background = background;
				if (skuTuning.titleColour != null)
				{
					array = skuTuning.titleColour.Split(new char[]
					{
						','
					});
					Color titleColor = new Color(float.Parse(array[0]) / 255f, float.Parse(array[1]) / 255f, float.Parse(array[2]) / 255f, 1f);
					storeItemData.m_titleColor = titleColor;
				}
				if (skuTuning.outlineColour != null)
				{
					array = skuTuning.outlineColour.Split(new char[]
					{
						','
					});
					Color outlineColor = new Color(float.Parse(array[0]) / 255f, float.Parse(array[1]) / 255f, float.Parse(array[2]) / 255f, 1f);
					storeItemData.m_outlineColor = outlineColor;
				}
			}
			storeItemData.m_icon = icon;
			storeItemData.m_currencyIcon = this.m_crateTabCurrencyIcon;
			storeItemData.m_showInTutorial = keyValuePair.Value.showInTutorial;
			storeItemData.m_isIAP = isIAP;
			storeItemData.m_billboard = skuTuning.billboard;
			if (storeItemData.m_sku.sale != null)
			{
				// A tuned sale replaces the bank amount later, in OnInAppPurchaseSuccess.
				storeItemData.sale_quantity = Convert.ToInt32(storeItemData.m_sku.sale.newQuantity);
			}
			// Items whose billboard end time has passed are skipped; items without a billboard are
			// always added.
			if (storeItemData.m_billboard == null || !this.BallisticPackExpires(storeItemData.m_billboard.time_ends_utc))
			{
				this.AddItem(a_content, storeItemData);
			}
		}
		// AddItem may have activated the tutorial item because it shows during the tutorial. It
		// stays hidden until the crate tutorial has started.
		if (!TutorialManager.Instance.CrateStarted && this.m_tutorialItem != null)
		{
			this.m_tutorialItem.gameObject.SetActive(false);
		}
	}

	private void AddItem(Transform a_content, global::StoreItemData a_data)
	{
		GameObject itemObject = null;
		// The prefab is chosen by whether the SKU has billboard data.
		if (a_data.m_sku.billboard != null)
		{
			itemObject = UnityEngine.Object.Instantiate<GameObject>(this.m_billboardPrefab);
		}
		else
		{
			itemObject = UnityEngine.Object.Instantiate<GameObject>(this.m_itemPrefab);
		}
		StoreItem storeItem = itemObject.GetComponent<StoreItem>();
		storeItem.InitData(a_data);
		// Until the crate tutorial is done, only items flagged showInTutorial start active.
		itemObject.SetActive((!TutorialManager.Instance.CrateDone) ? a_data.m_showInTutorial : true);
		// These two SKU ids are remembered for tutorial swapping. If several items share an id,
		// the last one added wins.
		if (a_data.m_skuId == "crate_tutorial")
		{
			this.m_tutorialItem = storeItem;
			this.m_tutorialItem.m_tutorialArrow.SetActive(true);
		}
		else if (a_data.m_skuId == "crate_premium_currency")
		{
			this.m_regularItem = storeItem;
		}
		// Passing false keeps the prefab's local layout rather than its world position under the
		// scroll content.
		itemObject.transform.SetParent(a_content, false);
	}

	private bool BallisticPackExpires(long time_ends)
	{
		long serverNowUtc = Playground.App.Manager.ServerNowUtc;
		// Only a positive end time that the server clock has passed counts as expired. For
		// example, an end of 1000 with now at 1001 is expired, while an end of 0 never expires.
		if (serverNowUtc > time_ends && time_ends > 0L)
		{
			return true;
		}
		return false;
	}

	public void TryBuy(global::StoreItemData a_data, Transform a_source = null)
	{
		this.m_item = a_data;
		if (a_data.m_isIAP)
		{
			if (this.m_iapPending)
			{
				return;
			}
			// The coin display stops updating here and resumes only in Finished, after the diamond
			// animation.
			this.m_coinDisplayScript.SetShouldUpdateUI(false);
			this.m_diamondSource = a_source;
			// When connected, input is disabled and the spinner shown until an IAP callback clears
			// them; when offline, only an error screen opens.
			if (ConnectionManager.Instance.m_state == ConnectionManager.State.CONNECTED)
			{
				GameAppStateManager.Instance.m_input.SetInputEnabled(false);
				PurchaseManager.Instance.Purchase(a_data.m_skuId);
				this.m_iapPending = true;
				Spinner.Show(k_iapSpinnerID, null);
			}
			else
			{
				string errorHeader = TextTableManager.Instance.GetText("$error_heading", string.Empty);
				string message = TextTableManager.Instance.GetText("$error_purchase_offline", "You must be online to make in-app purchases.");
				OpenFrontEndScreen.Instance.OpenErrorScreen(errorHeader, message);
			}
		}
		else
		{
			if (this.m_waitingForResponse)
			{
				UnityEngine.Debug.Log("Waiting for purchase response!");
				return;
			}
			// No new crate purchase starts while an error screen is open.
			if (OpenFrontEndScreen.Instance.IsScreenOpen("Screen_Error"))
			{
				return;
			}
			this.m_diamondSource = base.transform;
			// Too few gems opens a prompt instead. After prestige, the prompt gets a second button
			// that leads to the diamond screen.
			if (LocalPlayer.Instance.premiumCurrency < a_data.m_sku.currencyAmount)
			{
				string errorHeader = TextTableManager.Instance.GetText("$error_heading", string.Empty);
				string message = TextTableManager.Instance.GetText("$error_insufficient_premium", "Insufficient funds");
				string buttonText = TextTableManager.Instance.GetText("$OK", string.Empty);
				string buttonText2 = TextTableManager.Instance.GetText("$get_more_gems", string.Empty);
				if (!TutorialManager.Instance.PrestigeDone)
				{
					OpenFrontEndScreen.Instance.OpenPromptScreen(errorHeader, message, buttonText, new ButtonPressedHandler(this.InsufficientFundsHandler));
				}
				else
				{
					OpenFrontEndScreen.Instance.OpenPromptScreen(errorHeader, message, buttonText, new ButtonPressedHandler(this.InsufficientFundsHandler), buttonText2, new ButtonPressedHandler(this.GetMoreGemsHandler));
				}
				return;
			}
			// The soft-currency crate goes through the upsell prompt instead of being bought
			// directly.
			if (a_data.m_skuId == "crate_soft_currency")
			{
				OpenFrontEndScreen.Instance.OpenCrateUpsellPrompt(a_data.m_skuId);
				return;
			}
			this.PurchaseCrate(a_data.m_skuId, false);
		}
	}

	private void InsufficientFundsHandler()
	{
		// Closes the crate info screen behind the prompt, if it is open.
		if (OpenFrontEndScreen.Instance.IsScreenOpen("Screen_CrateInfo"))
		{
			OpenFrontEndScreen.Instance.DismissScreen();
		}
	}

	private void GetMoreGemsHandler()
	{
		if (OpenFrontEndScreen.Instance.IsScreenOpen("Screen_CrateInfo"))
		{
			OpenFrontEndScreen.Instance.DismissScreen();
		}
		OpenFrontEndScreen.Instance.OpenDiamondScreen();
	}

	public void StartFree(StoreItem a_item)
	{
		// Proceeds only for a free item whose free-crate tuning names a reward upsell. It clears
		// the ad and upsell flags, records the daily reward id as the pending crate, then opens
		// the upsell prompt for it.
		if (!a_item.m_isFree)
		{
			return;
		}
		if (string.IsNullOrEmpty(GameAppStateManager.Instance.m_freeCrate.m_tuning.rewardUpsell))
		{
			return;
		}
		GameAppStateManager.Instance.m_data.UserCrateUpsellPending = false;
		GameAppStateManager.Instance.m_data.UserWatchedCrateAd = false;
		GameAppStateManager.Instance.m_data.CrateID = GameAppStateManager.Instance.m_freeCrate.m_dailyRewardID;
		GameAppStateManager.Instance.m_data.UserCrateUpsellPending = true;
		OpenFrontEndScreen.Instance.OpenCrateUpsellPrompt(GameAppStateManager.Instance.m_freeCrate.m_dailyRewardID);
	}

	public void TryFree(string a_id, bool a_adWatched)
	{
		if (this.m_waitingForResponse)
		{
			return;
		}
		// Set before the request and cleared by either callback; input stays off until then.
		this.m_waitingForResponse = true;
		GameAppStateManager.Instance.m_input.SetInputEnabled(false);
		MessagePackObjectDictionary request = new MessagePackObjectDictionary();
		request.Add("id", a_id);
		request.Add("upsell", a_adWatched);
		if (LocalPlayer.Instance.isOnRun)
		{
			// During a run, sends the number of free team slots out of five. A team of 3 sends 2,
			// and six or more members clamp to 0.
			int emptyTeamSlots = Mathf.Max(5 - LocalPlayer.Instance.team.Count, 0);
			request.Add("team", emptyTeamSlots);
		}
		ConnectionManager.Instance.Request("claimTimeBasedCrate", request, new ConnectionManager.RequestSuccess(this.OnPurchaseSuccess), new ConnectionManager.RequestFailure(this.OnPurchaseFailed));
	}

	public void TryPaid(string a_id, bool a_adWatched)
	{
		if (this.m_waitingForResponse)
		{
			return;
		}
		this.PurchaseCrate(a_id, a_adWatched);
	}

	private void PurchaseCrate(string a_id, bool a_adWatched)
	{
		if (this.m_waitingForResponse)
		{
			return;
		}
		this.m_waitingForResponse = true;
		GameAppStateManager.Instance.m_input.SetInputEnabled(false);
		MessagePackObjectDictionary request = new MessagePackObjectDictionary();
		request.Add("skuId", a_id);
		request.Add("upsell", a_adWatched);
		// The tutorial SKU uses its own server command; every other SKU uses the general one.
		string command = (!(a_id == "crate_tutorial")) ? "purchase_crate_by_sku" : "tutorial_purchase_crate_by_sku";
		if (LocalPlayer.Instance.isOnRun)
		{
			int emptyTeamSlots = Mathf.Max(5 - LocalPlayer.Instance.team.Count, 0);
			request.Add("team", emptyTeamSlots);
		}
		ConnectionManager.Instance.Request(command, request, new ConnectionManager.RequestSuccess(this.OnPurchaseSuccess), new ConnectionManager.RequestFailure(this.OnPurchaseFailed));
	}

	private void OnPurchaseSuccess(MessagePackObjectDictionary response)
	{
		UnityEngine.Debug.Log(response.PrettyPrint());
		this.m_waitingForResponse = false;
		GameAppStateManager.Instance.m_input.SetInputEnabled(true);
		// A reply flagged unsuccessful becomes a text key by prefixing its response with "$", with
		// "Unable to purchase." as the default text.
		if (!response.GetSuccess())
		{
			SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
			string errorHeader = TextTableManager.Instance.GetText("$error_heading", string.Empty);
			string message = TextTableManager.Instance.GetText("$" + response.GetResponse(), "Unable to purchase.");
			OpenFrontEndScreen.Instance.OpenErrorScreen(errorHeader, message);
			return;
		}
		GameAppStateManager.Instance.m_gameEvent.CratePurchased(string.Empty);
		GameAppStateManager.Instance.m_data.UserCrateUpsellPending = false;
		// The ad flag is read before being cleared, so analytics still records whether an ad was
		// watched.
		bool adWatched = GameAppStateManager.Instance.m_data.UserWatchedCrateAd;
		GameAppStateManager.Instance.m_data.UserWatchedCrateAd = false;
		GameAppStateManager.Instance.m_data.CrateID = string.Empty;
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Item_Purchase);
		CrateScreen crateScreen = OpenFrontEndScreen.Instance.m_crateScreen;
		// Loading crate contents, scheduling free crates and sending analytics all happen only if
		// the crate screen exists.
		if (crateScreen != null)
		{
			MessagePackObject data = response.GetData();
			GameAppStateManager.Instance.m_crate.LoadData(response.GetData(), "metal");
			crateScreen.InitCrateWithItems(false, 0);
			// When the reply names a free crate, a notification is scheduled for that daily
			// reward's timer if its "_cc" player property is below maxPerDay. For example, with a
			// maxPerDay of 3, a count of 2 schedules and a count of 3 does not.
			if (data.IsDictionary && data.AsDictionary().ContainsKey("free"))
			{
				NotificationManager.Instance.ClearBadgeNumber();
				string freeCrateId = data.AsDictionary()["free"].AsString();
				Dictionary<string, DailyRewardTuning> dailyRewards = TuningManager.Instance.dailyRewardTuning;
				foreach (KeyValuePair<string, DailyRewardTuning> keyValuePair in dailyRewards)
				{
					long num = Playground.App.Manager.LocalPlayer.Property(keyValuePair.Key + "_cc", 0L);
					if (keyValuePair.Key == freeCrateId && num < keyValuePair.Value.maxPerDay)
					{
						NotificationManager.Instance.ScheduleFreeCrateMessage(keyValuePair.Value.timer);
					}
				}
			}
			Dictionary<string, object> analyticsData = new Dictionary<string, object>();
			analyticsData.Add("adWatched", adWatched);
			AnalyticsManager.Instance.CustomEvent("crate_redeem", analyticsData);
		}
	}

	private void OnPurchaseFailed(global::Playground.Error code)
	{
		// Every failure code gets the same offline message.
		this.m_waitingForResponse = false;
		GameAppStateManager.Instance.m_input.SetInputEnabled(true);
		string errorHeader = TextTableManager.Instance.GetText("$error_heading", string.Empty);
		string message = TextTableManager.Instance.GetText("$error_purchase_offline", "You must be online to make in-app purchases.");
		OpenFrontEndScreen.Instance.OpenErrorScreen(errorHeader, message);
	}

	public void OnInAppPurchaseSuccess(Product product)
	{
		this.m_iapPending = false;
		Spinner.Hide(k_iapSpinnerID);
		GameAppStateManager.Instance.m_input.SetInputEnabled(true);
		int gemCount = 0;
		// A positive sale quantity on the last tapped item replaces the bank amount; a sale of 120
		// gives 120 gems for whatever product completed.
		if (this.m_item.sale_quantity > 0)
		{
			gemCount = this.m_item.sale_quantity;
			UnityEngine.Debug.Log("Playground IAP sale: " + gemCount + "gems");
		}
		else
		{
			gemCount = Playground.Extension.Bank.GetAmount(product.definition.id);
			UnityEngine.Debug.Log("Playground IAP not sale: " + gemCount + "gems");
		}
		Dictionary<string, object> analyticsData = new Dictionary<string, object>();
		analyticsData.Add("count", gemCount);
		AnalyticsManager.Instance.CustomEvent("purchaseHardCurrency", analyticsData);
		// The animation only runs for a positive gem count.
		if (gemCount > 0)
		{
			this.ShowDiamondPurchaseAnim(gemCount);
		}
	}

	public void OnInAppPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		this.m_iapPending = false;
		Spinner.Hide(k_iapSpinnerID);
		GameAppStateManager.Instance.m_input.SetInputEnabled(true);
		// A user cancellation closes silently. Any other reason shows a popup over an overlay with
		// the reason name appended to the message.
		if (failureReason != PurchaseFailureReason.UserCancelled)
		{
			UnityEngine.Debug.Log("RELOAD-2402: IAP failed due to " + failureReason.ToString());
			string errorHeader = TextTableManager.Instance.GetText("$error_heading", string.Empty);
			string message = TextTableManager.Instance.GetText("$error_purchase_redeem_failed", string.Empty) + " " + failureReason.ToString();
			string buttonText = TextTableManager.Instance.GetText("$idle_timeout_button", string.Empty);
			FrontEndModal frontEndModal = UnityEngine.Object.FindObjectOfType<FrontEndModal>();
			frontEndModal.DismissOnReconnect = false;
			FrontEndPopup popup = frontEndModal.transform.Find("Screen_Popup").GetComponent<FrontEndPopup>();
			popup.SetOverlay(true);
			popup.ShowPopup(errorHeader, message, buttonText, null);
		}
	}

	public void ShowDiamondPurchaseAnim(int a_amount)
	{
		AndroidBackButton.Instance.Register_Flashing_Prompt_Unavailable();
		// Nothing animates if the screen is hidden or no DiamondGiver exists. Otherwise, tabs and
		// scrolling stay locked until Finished is called back.
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		DiamondGiver diamondGiver = UnityEngine.Object.FindObjectOfType<DiamondGiver>();
		if (diamondGiver)
		{
			this.m_crateButton.interactable = false;
			this.m_crateTab.GetComponent<ScrollRect>().enabled = false;
			this.m_premiumButton.interactable = false;
			this.m_premiumTab.GetComponent<ScrollRect>().enabled = false;
			RectTransform sourceRect = this.m_diamondSource.GetComponent<RectTransform>();
			diamondGiver.Spawn(sourceRect, this.m_coinDisplayScript, a_amount, 0.025f, false, new DiamondGiver.Finished(this.Finished));
		}
	}

	private void Finished()
	{
		// Reverses the locks from ShowDiamondPurchaseAnim, resumes the coin display paused in
		// TryBuy, and turns input back on.
		this.m_crateButton.interactable = true;
		this.m_crateTab.GetComponent<ScrollRect>().enabled = true;
		this.m_premiumButton.interactable = true;
		this.m_premiumTab.GetComponent<ScrollRect>().enabled = true;
		this.m_coinDisplayScript.SetShouldUpdateUI(true);
		GameAppStateManager.Instance.m_input.SetInputEnabled(true);
		AndroidBackButton.Instance.Register_DismissScreen();
	}

	public void FinishTutorial()
	{
		// Swaps the tutorial crate for the regular premium-currency crate and shows the back
		// button; a null item is skipped.
		if (this.m_tutorialItem != null)
		{
			this.m_tutorialItem.gameObject.SetActive(false);
		}
		if (this.m_regularItem != null)
		{
			this.m_regularItem.gameObject.SetActive(true);
		}
		this.m_backButton.SetActive(true);
	}
}

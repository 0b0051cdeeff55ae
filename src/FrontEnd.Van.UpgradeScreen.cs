/*
 * Shows the player's owned van modules as a scrolling list and sends module purchase and upgrade
 * requests to the server. On enable it tints two panels according to tournament state. It then
 * starts a coroutine that loads the icon prefab, builds the list and subscribes to player-update
 * and module-upgrade events. Each of those events rebuilds the whole list through UpdateUI.
 * OnDisable destroys the icons and list entries and removes those subscriptions, and selling is
 * handed off to the sell popup.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;
using MsgPack;
using System.Collections.Specialized;

/// <summary>
/// GUI class for purchasing and selling vehicle upgrade modules
/// </summary>
public class VanUpgradeScreen : MonoBehaviour
{
    //////////////////
    #region Constants
    //////////////////

    /// <summary>
    /// Server item ID for van upgrade / tuning module
    /// </summary>
    private const string k_vanUpgradeID = "VanLevel";

    #endregion

    //////////////////
    #region Fields
    //////////////////

    public GameObject m_modulePrefab;
    public List<VanModule> m_modules;
    public UnityEngine.UI.ScrollRect m_scrollView;
    public Transform m_contentRect;
    public Button m_buyButton;
    public Image m_buyButtonGlow;
    public Image buyPanelImage;
    public Image slotImage;
    public Text m_moduleCost;
    public Text m_slotsUsed;
    public SellModulePopup m_sellPopup;
    private bool m_waitingForResponse;
    private VanModuleIcons m_icons;

    #endregion

    // gets a module icon sprite by id
    public Sprite GetVanModuleIconById(string id)
    {
        // m_icons is assigned only at the end of LoadAsync, so this relies on the coroutine having
        // finished loading the icon prefab.
        return m_icons.GetSprite(id);
    }

    private IEnumerator LoadAsync()
    {
        ResourceRequest req = Resources.LoadAsync<GameObject>("van_module_icons");
        // Yields once per frame until the asynchronous resource load completes.
        while (!req.isDone)
        {
            yield return null;
        }

        GameObject temp = Instantiate(req.asset as GameObject);
        temp.transform.parent = this.transform;
        m_icons = temp.GetComponent<VanModuleIcons>();
        m_icons.Initialize();

        // The list is first built only once m_icons exists, since every VanModule receives this
        // screen in Init.
        UpdateUI();

        // These subscriptions are added on each enable and removed in OnDisable, so each
        // enable/disable cycle leaves at most one handler registered.
        LocalPlayer.Instance.OnLocalPlayerUpdated += UpdateUI;

        GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.Van, true);
        GameAppStateManager.Instance.m_gameEvent.OnVanModuleUpgraded += OnVanModuleUpgraded;
    }

    void OnEnable()
    {
        // Each time the screen opens, the list scrolls back to its left edge.
        m_scrollView.horizontalNormalizedPosition = 0;

        if(buyPanelImage != null)
        { 
            buyPanelImage.color = LocalPlayer.Instance.ActiveInTournament ? new Color(0.6f, 0.204f, 0.675f) : new Color(0.231f, 0.212f, 0.384f);
        }

        if(slotImage != null)
        { 
            slotImage.color = LocalPlayer.Instance.ActiveInTournament ? new Color(0.447f, 0.145f, 0.459f) : new Color(0.102f, 0.086f, 0.184f);
        }

        // Icons and the module list are loaded on every enable, because OnDisable destroys both.
        StartCoroutine(LoadAsync());
    }

    private void OnDisable()
    {
        if (m_icons != null)
        {
            Destroy(m_icons.gameObject);
        }

        // Both the component list and the instantiated children are cleared, so the next enable
        // starts from an empty list.
        m_modules.Clear();

        foreach (Transform child in m_contentRect)
        {
            Destroy(child.gameObject);
        }

        LocalPlayer.Instance.OnLocalPlayerUpdated -= this.UpdateUI;
        // GameAppStateManager.Instance is tested before use here, while LocalPlayer.Instance above
        // is not.
        if (GameAppStateManager.Instance)
        {
            GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.Van, false);
            GameAppStateManager.Instance.m_gameEvent.OnVanModuleUpgraded -= OnVanModuleUpgraded;
        }
    }

    /// <summary>
    /// Refresh the UI with latest player module data
    /// </summary>
    [ContextMenu("refresh")]
    private void UpdateUI()
    {
        // The list is rebuilt from scratch on every refresh instead of being updated in place.
        m_modules.Clear();

        //clear it
        foreach (Transform child in m_contentRect)
        {
            Destroy(child.gameObject);
        }

        //get the updated list of modules owned
        HybridDictionary itemsData = 
            (HybridDictionary)Playground.App.Manager.LocalPlayer.Property("modules");
        IList ownedModulesData = (IList)itemsData["owned"];

        long moduleCost = LocalPlayer.Instance.VanModuleCost;

        // Buying requires a nonzero cost, enough prestige tokens, and an owned count below both
        // the number of tuned module types and maxOwned. For example, with maxOwned 5 and 5 owned,
        // this is false.
        bool shouldShowBuyButton = 
            (moduleCost != 0
            && LocalPlayer.Instance.prestigeTokens >= moduleCost
            && ownedModulesData.Count < TuningManager.Instance.moduleTuning.Count 
            && ownedModulesData.Count < TuningManager.Instance.playerTuning.moduleStats.maxOwned);

        // Even when a purchase is possible, the button stays off until the van tutorial is
        // completed.
        m_buyButton.interactable = TutorialManager.Instance.HasCompletedVanTutorial && shouldShowBuyButton;
        m_buyButton.GetComponent<ButtonDisable>().SetEnabled(TutorialManager.Instance.HasCompletedVanTutorial && shouldShowBuyButton);
        m_buyButtonGlow.gameObject.SetActive(TutorialManager.Instance.HasCompletedVanTutorial && shouldShowBuyButton);
        // Unlike the buy check, this ignores tokens, so an unaffordable cost is still shown. "MAX"
        // appears once the owned count equals the number of tuned modules or reaches maxOwned.
        m_moduleCost.text = ((ownedModulesData.Count != TuningManager.Instance.moduleTuning.Count) && (ownedModulesData.Count < TuningManager.Instance.playerTuning.moduleStats.maxOwned)) ? TuningManager.Instance.currencyTuning.Convert(moduleCost) : "MAX";

        //count backwards because the it is sorted with newest additions added first in the modules list
        for (int i = ownedModulesData.Count - 1; i >= 0; i--)
        {
            HybridDictionary moduleData = (HybridDictionary)ownedModulesData[i];
            string id = System.Convert.ToString(moduleData["id"]);
            long cost = System.Convert.ToInt64(moduleData["cost"]);
            int level = System.Convert.ToInt32(moduleData["lvl"]);

            // The distance module is hidden during a tournament, but it still counts toward the
            // slots shown below.
            if ((id == "van_distance") && LocalPlayer.Instance.ActiveInTournament)
            {
                continue;
            }

            //set the upgrade module using the local player tuning module items
            ModuleTuning tuning = TuningManager.Instance.moduleTuning[id];

            //instantiate from prefab reference
            GameObject vanModule = Instantiate(m_modulePrefab);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position under the content rect.
            vanModule.transform.SetParent(m_contentRect, false);
            this.m_modules.Add(vanModule.GetComponent<VanModule>());

            //initialize the ui
            VanModule module = vanModule.GetComponent<VanModule>();
            module.Init(tuning, id, cost, level, this);
        }

        // Uses the full owned count, including any module skipped above. For example, 3 owned with
        // one hidden still reads 3/maxOwned.
        m_slotsUsed.text = string.Format("SLOTS USED: {0}/{1}", ownedModulesData.Count, TuningManager.Instance.playerTuning.moduleStats.maxOwned);
    }

    /// <summary>
    /// Request server to purchase a van upgrade
    /// </summary>
    public void OnClick()
    {
        MessagePackObjectDictionary data = new MessagePackObjectDictionary();
        // The request always sends the same fixed upgrade ID and has no in-flight guard.
        data.Add("upgradeId", k_vanUpgradeID);

        // send request to the server
        ConnectionManager.Instance.Request("purchaseVanUpgrade", data, delegate (MessagePackObjectDictionary response)
        {
            SoundManager.Instance.PlaySfxUI(SfxUIEvent.Van_Module_Upgraded);

            //update UI
            UpdateUI();
        }, 
        null
        );
    }

    /// <summary>
    /// Buy a NEW module at current prestige level
    /// </summary>
    public void OnClickPurchase()
    {
        // Allows only one purchase request at a time; both the success and error callbacks clear
        // the flag.
        if (this.m_waitingForResponse != true)
        {
            this.m_waitingForResponse = true;
            ConnectionManager.Instance.Request("purchaseVanModule", null, (response) =>
            {
                this.m_waitingForResponse = false;
                Debug.Log(response.PrettyPrint());
                // The list refreshes whether or not the purchase succeeded. Sound and messenger
                // notification follow only on success.
                UpdateUI();

                //if it was succesful
                if (response.GetSuccess())
                {
                    SoundManager.Instance.PlaySfxUI(SfxUIEvent.Van_Module_Purchased);
                    MessengerManager.OnVanModulePurchased();
                }
            }, (error) => this.m_waitingForResponse = false);
        }
    }

    /// <summary>
    /// Open sell confirmation for a module
    /// </summary>
    /// <param name="a_module">The module to sell</param>
    public void OpenSellPopup(VanModule a_module)
    {
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Van_Module_Sell_Prompt);
        // The popup is initialised with the module before it is shown.
        m_sellPopup.Init(a_module);
        m_sellPopup.gameObject.SetActive(true);
    }

    private void OnVanModuleUpgraded(GameEvent.VanModuleUpgradeType type, string id)
    {
        // Both arguments are ignored, so any module upgrade rebuilds the whole list.
        UpdateUI();
    }
}

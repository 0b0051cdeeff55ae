/*
 * Builds and drives one store tile from a StoreItemData. InitData fills in the names, colours,
 * sale banner, price, button listeners and an optional billboard image loaded from an asset
 * bundle. In-app purchases show a price string from the Bank; other items show the SKU's currency
 * amount. An item whose SKU id matches a daily reward becomes free, and for those UpdateUI, run by
 * Update about once a second, reads the shared free-crate status and switches between the claim
 * and buy buttons. The m_canClaimFree flag set there decides whether OnClickPurchase starts a free
 * claim or a purchase. StoreItemData is the plain record that InitData reads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Playground.Extension;

using System.Collections.Generic;

public class StoreItem : MonoBehaviour {    
    
    private StoreItemData m_data;
    public Image m_backgroundImage;
    public GameObject m_icon;
    public Text m_displayName;
    public Text m_displaySubtitle;

    public GameObject m_sale;
    public Text m_saleLast;
    public Text m_salePromotion;
    public Text m_saleRegularQuantity;
    public Text m_saleNewQuantity;
    public Text m_saleItem;

    public GameObject m_purchaseButton;
    public GameObject m_currencyIcon;
    public string m_currencyAmount;
    public Text m_displayPrice;
    public Text m_iapPrice;

    public GameObject m_buyButton;
    public GameObject m_freeButton;
    public GameObject m_tutorialArrow;

    public Text m_promoInfoLabel;
    public Text m_promoTimerLabel;

    [Header("Billboard Data")]
    public Image m_billboardImg;
    public GameObject m_loadingSpinner;
    public Text m_tokenCount;
    public Text m_tokenName;
    public GameObject m_tokenIcon;
    public Text m_crateCount;
    public Text m_crateName;
    public Text m_crateSubtitle;
    public GameObject m_crateIcon;

    [Space(10)]
    public bool m_isFree;
    private bool m_canClaimFree;

    public bool m_showInTutorial;

    /// <summary>
    /// Requires InitData to have run, since it reads m_data.
    /// </summary>
    public bool ActiveInTutorial
    {
        get { return m_data.m_showInTutorial; }
    }

    /// <summary>
    /// Set only when the info screen is opened from this tile; UpdateUI then passes the claimable
    /// state on to it.
    /// </summary>
    CrateInfoScreen crateInfoScript;

    void OnEnable()
    {
        // The buy buttons of in-app items stay disabled until the tutorial's prestige step is
        // done; this is checked again on each enable.
        if (m_data != null && m_data.m_isIAP == true)
            m_buyButton.GetComponent<ButtonDisable>().SetEnabled(TutorialManager.Instance.PrestigeDone);
    }

    /// <summary>
    /// Accumulates frame time so UpdateUI runs about once a second; subtracting 1 instead of
    /// resetting keeps the leftover, so 1.02 leaves 0.02.
    /// </summary>
    private float m_counter = 0;
    void Update()
    {
        m_counter += Time.deltaTime;
        if (m_counter >= 1.0f)
        {
            m_counter -= 1.0f;
            UpdateUI();
        }
    }

    private bool m_onSale = false;

    public void InitData(StoreItemData a_data)
    {        
        m_data = a_data;

        if (m_backgroundImage != null)
        {
            m_backgroundImage.color = m_data.m_background;       
        }

        if (m_displayName != null && m_displaySubtitle != null)
        {
            // A zero alpha in the data keeps the prefab's colours; any other alpha overrides the
            // title and sale text colours.
            if (m_data.m_titleColor.a != 0f)
            {
                m_displayName.color = m_data.m_titleColor;
                m_displaySubtitle.color = m_data.m_titleColor;
                m_saleRegularQuantity.color = m_data.m_titleColor;
                m_saleItem.color = m_data.m_titleColor;
            }

            if (m_data.m_outlineColor.a != 0f)
            {
                m_displayName.gameObject.GetComponent<Outline>().effectColor  = m_data.m_outlineColor;
                m_displaySubtitle.gameObject.GetComponent<Outline>().effectColor = m_data.m_outlineColor; 
                m_saleRegularQuantity.gameObject.GetComponent<Outline>().effectColor  = m_data.m_outlineColor;
                m_saleNewQuantity.gameObject.GetComponent<Outline>().effectColor = m_data.m_outlineColor; 
                m_saleItem.gameObject.GetComponent<Outline>().effectColor  = m_data.m_outlineColor;
            }

            // A null name or description shows as empty text; anything else is upper-cased.
            m_displayName.text = m_data.m_sku.name != null ? m_data.m_sku.name.ToUpper() : string.Empty;
            m_displaySubtitle.text = m_data.m_sku.description != null ? m_data.m_sku.description.ToUpper() : string.Empty;

            m_onSale = ! (m_data.m_sku.sale == null);

            // The sale block replaces the subtitle with the regular and new quantities and the
            // item text; once m_sale is set, every sale Text field is written.
            if (m_onSale && m_sale)
            {            
                m_sale.SetActive(m_onSale);
                m_saleLast.text = "ONLY FOR " + m_data.m_sku.sale.saleLast;
                m_salePromotion.text = m_data.m_sku.sale.salePromotion;
                m_displaySubtitle.gameObject.SetActive(false);
                m_saleRegularQuantity.gameObject.SetActive(true);
                m_saleRegularQuantity.text = m_data.m_sku.sale.regularQuantity;
                m_saleNewQuantity.gameObject.SetActive(true);
                m_saleNewQuantity.text = m_data.m_sku.sale.newQuantity;
                m_saleItem.gameObject.SetActive(true);
                m_saleItem.text = m_data.m_sku.sale.item;
            }
        }

        if (m_icon != null)
        {
            m_icon.GetComponent<Image>().sprite = m_data.m_icon;
        }

        // The currency icon shows only for items priced in in-game currency, not for in-app
        // purchases.
        m_currencyIcon.SetActive(!m_data.m_isIAP);
        m_currencyIcon.GetComponent<Image>().sprite = m_data.m_currencyIcon;

        if (m_data.m_isIAP)
        {
            // For in-app items the Button on the background is removed, so the background no
            // longer takes clicks.
            Destroy(m_backgroundImage.gameObject.GetComponent<Button>());
            m_currencyAmount = Bank.GetPriceString(m_data.m_skuId);
            m_iapPrice.text = m_currencyAmount;
            m_buyButton.GetComponent<ButtonDisable>().SetEnabled(TutorialManager.Instance.PrestigeDone);
        }
        else
        {
            m_currencyAmount = m_data.m_sku.currencyAmount.ToString();
            m_displayPrice.text = m_currencyAmount;
        }

        if (m_iapPrice != null)
            m_iapPrice.gameObject.SetActive(m_data.m_isIAP);

        if (m_displayPrice != null)
            m_displayPrice.gameObject.SetActive(!m_data.m_isIAP);
          
        // If the SKU id matches any daily reward's reward, the item is treated as free, which
        // turns on the free-crate cycle in UpdateUI.
        Dictionary<string, DailyRewardTuning> list = TuningManager.Instance.dailyRewardTuning;
        foreach (KeyValuePair<string, DailyRewardTuning> reward in list)
        {
              if (reward.Value.reward == m_data.m_skuId)
              {           
                  m_isFree = true;
                  break;
              }
        }

        // With promo text, the label shows it; otherwise, for paid items, under_frame is hidden
        // and the purchase button moves to y 54.3.
        if (m_promoInfoLabel != null && m_data.m_sku.promoInfo != null)
        {
            m_promoInfoLabel.text = m_data.m_sku.promoInfo.ToUpper();
        }
        else if (m_purchaseButton != null && m_isFree == false)
        {
            m_purchaseButton.transform.Find("under_frame").gameObject.SetActive(false);
            Vector3 pos = m_purchaseButton.transform.localPosition;
            pos.y = 54.3f;
            m_purchaseButton.transform.localPosition = pos;
        }
        
        m_buyButton.AddComponent<ScaleIn>();

        Button button = m_buyButton.GetComponent<Button>();
        // Clearing the listeners first leaves a re-initialised tile with a single press handler
        // instead of one per call.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(delegate
        {
            TransistionEditor.Instance.ButtonPressed(m_buyButton);
        } );

        if (m_freeButton)
        {
            m_freeButton.AddComponent<ScaleIn>();

            button = m_freeButton.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(delegate
            {
                SoundManager.Instance.PlaySfxUI(SfxUIEvent.Item_Purchase);
                TransistionEditor.Instance.ButtonPressed(m_freeButton);
            });
        }
        

        if (a_data.m_billboard != null)
        {
            // When there are tokens, the billboard shows the token and crate names and counts, so
            // a count of 3 shows "3 X". With no tokens, the counts' parent is hidden and the
            // regular icon and name are shown.
            if (m_data.m_billboard.tokenCount > 0)
            {
                m_crateName.text = a_data.m_billboard.crateText;
                m_crateSubtitle.text = a_data.m_billboard.crateSubtext;
                m_tokenName.text = a_data.m_billboard.tokenText;
                m_tokenCount.text = a_data.m_billboard.tokenCount + " X";
                m_crateCount.text = a_data.m_billboard.crateCount + " X";
                m_crateIcon.GetComponent<Image>().sprite = a_data.m_icon;
				
				string promoteId = a_data.m_billboard.promotedSurvivor;
				if(promoteId!= null)
				{
					// Tints the token icon with the promoted survivor's rarity colour and shows
					// that survivor's sprite; the id has to be a key in survivorTuning.
					SurvivorTuning survivorTuning = TuningManager.Instance.survivorTuning[promoteId];
					Color promotedColor = TuningManager.Instance.rarityTuning.GetColorForRarity(survivorTuning.rarity);
					m_tokenIcon.GetComponent<Image>().color = promotedColor; 

					m_tokenIcon.transform.Find("token_icon").GetComponent<Image>().sprite = ItemIconFinder.Instance.GetSpriteBySurvivorID(promoteId);
				}
            }
            else
            {
                m_crateName.transform.parent.gameObject.SetActive(false);
                m_icon.SetActive(true);
                m_displayName.gameObject.SetActive(true);
            }

            // The spinner is hidden only when the bundle holds exactly one sprite; any other count
            // logs an error and leaves the spinner showing.
            m_loadingSpinner.SetActive(true);
            AssetManager.Instance.RequestAssetBundle(a_data.m_billboard.image,
                delegate(AssetBundle assetBundle)
                {
                    if (assetBundle != null)
                    {
                        Sprite[] sprites = assetBundle.LoadAllAssets<Sprite>();
                        if (sprites != null && sprites.Length == 1)
                        {
                            m_billboardImg.sprite = sprites[0];
                            m_billboardImg.gameObject.SetActive(true);
                            m_loadingSpinner.SetActive(false);
                            // reinit scale in animation
                            GetComponent<ScaleIn>().enabled = false;
                            GetComponent<ScaleIn>().enabled = true;
                        }
                        else
                        {
                            Debug.LogError("ERROR: billboard image was not found");
                        }

                        // The bundle is released once it has been read, whether or not it held a
                        // usable sprite.
                        AssetManager.Instance.UnloadAssetBundle(a_data.m_billboard.image, false);
                    }
                });
        }

        m_showInTutorial = a_data.m_showInTutorial;
                  
        // Setting the counter to 1 makes the next Update call UpdateUI at once instead of a second
        // later.
        m_counter = 1.0f;
    }  

    public void UpdateUI()
    {        
        // Only free items with a promo label take part in the free-crate cycle; paid items keep
        // the state InitData gave them.
        if (!m_isFree || m_promoInfoLabel == null)
            return;

        // Refreshes the shared free-crate status before reading it.
        GameAppStateManager.Instance.m_freeCrate.UpdateStatus();

        // While a crate is claimable, the free button replaces the buy button's parent, and an
        // open info screen is told it can claim.
        if (GameAppStateManager.Instance.m_freeCrate.m_status == FreeCrateStatus.Available)
        {   
            m_promoInfoLabel.text = "CLAIM NOW!";
            m_buyButton.transform.parent.gameObject.SetActive(false);
            m_freeButton.SetActive(true);

            if (crateInfoScript != null)
            {
                crateInfoScript.SetClaimFreeCrate(this, true);
            }
            
            m_canClaimFree = true;
        }
        else
        {   
            // Available_At and Max_Reach show a countdown from GetNextCrateTime prefixed with
            // "FREE IN "; any other status shows the tomorrow message.
            if (GameAppStateManager.Instance.m_freeCrate.m_status == FreeCrateStatus.Available_At ||
                GameAppStateManager.Instance.m_freeCrate.m_status == FreeCrateStatus.Max_Reach)
            {
                m_promoInfoLabel.text = GameAppStateManager.Instance.m_freeCrate.GetNextCrateTime("FREE IN ", string.Empty);
            }
            else
            {
                m_promoInfoLabel.text = "MORE FREE CRATES TOMORROW!";
            }
            
            m_buyButton.transform.parent.gameObject.SetActive(true);
            m_freeButton.SetActive(false);

            if (crateInfoScript != null)
            {
                crateInfoScript.SetClaimFreeCrate(this, false);
            }

            // Restores the price text shown with the buy button.
            m_displayPrice.text = m_currencyAmount;            

            m_canClaimFree = false;
        }
    }

    public void OnClickPurchase()
    {
        AndroidBackButton.Instance.Register_Flashing_Prompt_Unavailable();
        StoreScreen store = OpenFrontEndScreen.Instance.m_crateStore;

        // m_canClaimFree reflects the last UpdateUI run, so it is at most about a second old.
        if (m_canClaimFree)
        {
            store.StartFree(this);
        }
        else
        {
            // The tile's DisplayButton/item_icon transform goes to the store together with the
            // item data.
            Transform currencyIcon = this.transform.Find("DisplayButton/item_icon");
            store.TryBuy(m_data, currencyIcon);
        }
    }

    public void OnClickInfo()
    {
        // In-app items have no info screen.
        if (m_data.m_isIAP)
        {
            return;
        }

        // Opens only once the tutorial's crate step is done; the reference kept here lets UpdateUI
        // update the screen's claim state.
        if (TutorialManager.Instance && TutorialManager.Instance.CrateDone)
        {
            CrateInfoScreen infoScreen = OpenFrontEndScreen.Instance.m_crateInfo;                        
            infoScreen.SetupForCrate(m_data, this);
            crateInfoScript = infoScreen;
            OpenFrontEndScreen.Instance.OpenCrateInfoScreen();
            SubscribeDismissScreen();
        }
    }

    void SubscribeDismissScreen()
    {
        AndroidBackButton.Instance.Register_DismissScreen();
    }

    public void DisableButton()
    {
        // Sets both the Button's interactable flag and ButtonDisable; EnableButton does the
        // reverse.
        m_buyButton.GetComponent<Button>().interactable = false;
        m_buyButton.GetComponent<ButtonDisable>().SetEnabled(false);
    }

    public void EnableButton()
    {
        m_buyButton.GetComponent<Button>().interactable = true;
        m_buyButton.GetComponent<ButtonDisable>().SetEnabled(true);
    }
}

/// <summary>
/// Holds one tile's SKU, colours, sprites and flags, which StoreItem.InitData reads; a colour with
/// zero alpha means the prefab's colour is kept.
/// </summary>
public class StoreItemData
{
    public string m_skuId;
    public SkuTuning m_sku;
    public Color m_background;
    public Color m_titleColor;
    public Color m_outlineColor;       
    public Sprite m_icon;
    public Sprite m_currencyIcon;    
    public bool m_isIAP;
    /// <summary>
    /// Copied into StoreItem.m_showInTutorial by InitData and returned by ActiveInTutorial.
    /// </summary>
    public bool m_showInTutorial = false;
    public int sale_quantity;
    public SkuTuning.Billboard m_billboard;
}

/*
 * Fills a crate detail screen from store tuning for one SKU. It sets the title, price, effect
 * colours, crate artwork, up to three promoted-survivor cards and a scrolling list of info rows.
 * The StoreItem passed to SetupForCrate is remembered. SetClaimFreeCrate compares against it, and
 * the purchase button forwards to it, so SetupForCrate must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


public class CrateInfoScreen : MonoBehaviour
{
    public Text m_title;
    public GameObject m_buyButton;
    public GameObject m_freeButton;

    public GameObject m_cardCenter;
    public GameObject m_cardLeft;
    public GameObject m_cardRight;

    public UnityEngine.UI.Image m_heroshot;
    public UnityEngine.UI.Image m_crateBack;
    public UnityEngine.UI.Image m_crateLeft;
    public UnityEngine.UI.Image m_crateRight;
    public UnityEngine.UI.Image m_glow;
    public UnityEngine.UI.Image m_sparkle;
    public UnityEngine.UI.Image m_rays;
    
    public Transform m_infoScrollViewContent;
    public GameObject m_infoPrefab;

    private StoreItem m_storeItem;

    public KeyValuePair<string, DailyRewardTuning> m_dailyReward;

    public float m_scaleMultiplier = 65f;

    /// <summary>
    /// The free button replaces the buy button only when the given item is the one on show, its
    /// display name is "CARDBOARD BOX", and a crate is available. Every other case shows the buy
    /// button.
    /// </summary>
    public void SetClaimFreeCrate(StoreItem a_storeItem, bool crateAvail)
    {
        if (m_storeItem != null &&
            m_storeItem == a_storeItem &&
            m_storeItem.m_displayName.text == "CARDBOARD BOX")
        {
            m_buyButton.gameObject.SetActive(!crateAvail);
            m_freeButton.SetActive(crateAvail);
        }
        else
        {
            m_buyButton.gameObject.SetActive(true);
            m_freeButton.SetActive(false);
        }
    }

    public void SetupForCrate(StoreItemData a_data, StoreItem a_storeItem)
    {
        m_storeItem = a_storeItem;

        //clear scroll list
        foreach (Transform child in m_infoScrollViewContent)
        {
            // Old info rows are destroyed before new ones are added, so reopening the screen does
            // not stack duplicate rows.
            Destroy(child.gameObject);
        }

        string skuName = a_data.m_skuId;
        StoreFrontTuning storeTuning = TuningManager.Instance.storeFrontTuning["crates_shop"];
        // If the SKU has no entry in "crates_shop", only the row list is cleared. Title, price and
        // art keep their previous values.
        if (storeTuning.skuInfos.ContainsKey(skuName))
        {
            SkuInfo skuInfo = storeTuning.skuInfos[skuName];

            m_title.text = a_data.m_sku.name.ToUpper();
            m_buyButton.transform.Find("item_price").GetComponent<Text>().text = a_data.m_sku.currencyAmount.ToString();

            m_glow.color = skuInfo.sfxColor;
            m_rays.color = skuInfo.sfxColor;

            SkuTuning skuData = TuningManager.Instance.skuTuning[skuName];
            LootManager loot = FindObjectOfType<LootManager>();
            
            // pull crate sprites
            CrateIcons crateIcons = loot.GetCrateArtById(skuData.anim);
            m_crateBack.sprite = crateIcons.m_back;
            m_crateLeft.sprite = crateIcons.m_left;
            m_crateRight.sprite = crateIcons.m_right;

            // populate crate center icons
            m_cardCenter.SetActive(false);
            m_cardLeft.SetActive(false);
            m_cardRight.SetActive(false);

            // pull center sprite
            for (int index = 0; index < skuInfo.promotedSurvivors.Count; index++)
            {
                string survivorId = skuInfo.promotedSurvivors[index];
                // A survivor the player does not own falls back to Rarity.Uncommon for the card
                // frame.
                Rarity rarity = LocalPlayer.Instance.survivors.ContainsKey(survivorId) ? LocalPlayer.Instance.survivors[survivorId].rarity : Rarity.Uncommon;
                // Only the first three promoted survivors are used: index 0 sets the centre card
                // and hero shot, and indexes 1 and 2 just reveal the side cards.
                if (index > 2)
                {
                    break;
                }

                if (index == 0)
                {
                    m_cardCenter.SetActive(true);
                    // The card sprite is looked up by the rarity's lower-cased name; for example,
                    // Rarity.Uncommon becomes "uncommon".
                    m_cardCenter.GetComponent<UnityEngine.UI.Image>().sprite = loot.GetVanModuleIconById(rarity.ToString().ToLower());
                    m_heroshot.sprite = loot.GetVanModuleIconById(survivorId);
                }
                else if (index == 1)
                {
                    m_cardLeft.SetActive(true);
                }
                else if (index == 2)
                {
                    m_cardRight.SetActive(true);
                }
            }

            foreach (var entry in skuInfo.infoEntries)
            {
                // create the necessary template prefabs
                GameObject obj = Instantiate(m_infoPrefab);
                Transform trans = obj.transform;

                obj.GetComponent<InfoElement>().Init(entry.icon, entry.survivor, entry.desc);

                // Set parent
                trans.SetParent(m_infoScrollViewContent, false);
            }
        }
    }

    public void OnClickPurchase()
    {
        m_storeItem.OnClickPurchase();
    }
}

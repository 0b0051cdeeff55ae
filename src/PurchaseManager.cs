using System.Collections;
using System.Collections.Generic;
using MsgPack;
using Playground.Extension;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases through Unity IAP. The bank tuning fills the Bank catalogue and sets the
/// store up with its products; each purchase is answered to the crate store screen, which shows
/// the gems or the failure.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener
{
    private static PurchaseManager _instance;

    /// <summary>
    /// Made on first use and kept across scene loads.
    /// </summary>
    public static PurchaseManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PurchaseManager>();
            }
            if (_instance == null)
            {
                GameObject go = new GameObject("PurchaseManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<PurchaseManager>();
            }
            return _instance;
        }
    }

    private IStoreController m_controller;

    /// <summary>
    /// The bank tuning maps each product id to its gems and price; null leaves the store empty.
    /// </summary>
    public void TuningUpdated(MessagePackObjectDictionary bankTuning)
    {
        Bank.Initialize(bankTuning);
        if (bankTuning == null)
        {
            return;
        }

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> product in bankTuning)
        {
            builder.AddProduct(product.Key.AsString(), ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void Purchase(string skuId)
    {
        if (m_controller == null)
        {
            StartCoroutine(FailWithoutStore());
            return;
        }
        m_controller.InitiatePurchase(skuId);
    }

    /// <summary>
    /// Answered a frame later, as the store would, so the screen has marked the purchase pending.
    /// </summary>
    IEnumerator FailWithoutStore()
    {
        yield return null;
        OnPurchaseFailed(null, PurchaseFailureReason.PurchasingUnavailable);
    }

    #region IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_controller = controller;
        Debug.Log("[IAP] store ready with " + controller.products.all.Length + " products");
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("[IAP] store unavailable: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("[IAP] purchased " + e.purchasedProduct.definition.id);
        StoreScreen store = OpenFrontEndScreen.Instance.m_crateStore;
        if (store != null)
        {
            store.OnInAppPurchaseSuccess(e.purchasedProduct);
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.LogWarning("[IAP] purchase failed: " + reason);
        StoreScreen store = OpenFrontEndScreen.Instance.m_crateStore;
        if (store != null)
        {
            store.OnInAppPurchaseFailed(product, reason);
        }
    }

    #endregion
}

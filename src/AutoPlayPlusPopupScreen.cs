/*
 * Runs the purchase popup for auto play plus: it pauses the game while open, shows the cost and
 * the unlock day, and only lets the buy button work when the player has enough premium currency.
 * Buying sends a request to the server and closes the popup at once. The reply then hides the plus
 * button and opens the unlocked popup if the local player now has auto plus.
 */
using UnityEngine;
using UnityEngine.UI;
using MsgPack;

public class AutoPlayPlusPopupScreen : MonoBehaviour
{
    //members
    Button m_upgradeButton;
    ButtonDisable m_disable;

    //---------------------------------------------------------------------

    private void OnEnable()
    {
        // Paired with RequestResume in OnDisable, so each open and close of the popup balances one
        // pause request.
        GameplayStateManager.Instance.RequestPause();

        // The Button and its ButtonDisable live on the same BuyButton child and are cached after
        // the first lookup.
        if ( m_upgradeButton == null )
        {
            Transform t = transform.Find( "Main Panel/navigation_panel/BuyButton" );
            if ( t )
            {
                m_upgradeButton = t.GetComponent< Button >();
            }
        }

        if ( m_disable == null )
        {
            Transform t = transform.Find( "Main Panel/navigation_panel/BuyButton" );
            if ( t )
            {
                m_disable = t.GetComponent< ButtonDisable >();
            }
        }

        SetCost();

        string infoBoxText = string.Format( "UNLOCK AUTO PLUS BEFORE DAY {0}?", TuningManager.Instance.unlocks.autoPlusButtonUnlock );
        SetInfoBox( infoBoxText );
    }

    //---------------------------------------------------------------------

    private void OnDisable()
    {
        GameplayStateManager.Instance.RequestResume();
    }

    //---------------------------------------------------------------------

    void DismissScreen()
    {
        OpenFrontEndScreen.Instance.DismissScreen();
    }

    //---------------------------------------------------------------------

    void SetCost()
    {
        Transform costText_transform = transform.Find( "Main Panel/navigation_panel/BuyButton/Text" );
        if ( costText_transform )
        {
            Text textComponent = costText_transform.GetComponent< Text >();
            if ( textComponent != null )
            {
                textComponent.text = TuningManager.Instance.unlocks.autoPlusCost.ToString();
                textComponent.color = Color.white;
            }
        }

        // Affordable means at least the cost: with a cost of 100, a balance of 100 enables buying,
        // while 99 disables both the button and its look.
        bool has_premium_currency = LocalPlayer.Instance.premiumCurrency >= TuningManager.Instance.unlocks.autoPlusCost;
        m_upgradeButton.interactable = has_premium_currency;
        m_disable.SetEnabled( has_premium_currency );
    }

    //---------------------------------------------------------------------

    void SetInfoBox( string a_line1 )
    {
        Transform line1_transform = transform.Find( "Main Panel/info_panel/text_message" );
        if ( line1_transform )
        {
            Text textComponent = line1_transform.GetComponent< Text >();
            if ( textComponent != null )
            {
                textComponent.text = a_line1;
            }
        }
    }

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------

    public void OnCancelClick()
    {
        DismissScreen();
    }

    //---------------------------------------------------------------------

    public void OnBuyClick()
    {
        // Players who already have it skip the request, and the popup just closes.
        if( !LocalPlayer.Instance.autoPlusUnlocked )
        {
            ConnectionManager.Instance.Request( "purchaseAutoPlayPlus", new MessagePackObjectDictionary(), ( response ) =>
            {
                Debug.Log( "purchaseAutoPlayPlus: " + response.GetSuccess() + " : " + response.GetResponse() );
                // The callback checks LocalPlayer rather than the response flag, so both steps
                // depend on the unlocked state having been set by the time it runs.
                var plusButton = FindObjectOfType< AutoPlayPlusButton >();
                if( plusButton )
                {
                    if( LocalPlayer.Instance.autoPlusUnlocked )
                    {
                        plusButton.gameObject.SetActive( false );
                    }
                }

                if ( LocalPlayer.Instance.autoPlusUnlocked )
                {
                    OpenFrontEndScreen.Instance.OpenAutoPlayPlusUnlockedPopup();
                }
            } );
        }

        // Dismissed without waiting for the reply, so the unlocked popup, if any, opens after this
        // one is gone.
        DismissScreen();
    }

    //---------------------------------------------------------------------

}

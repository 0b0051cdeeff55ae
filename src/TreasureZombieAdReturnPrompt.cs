/*
 * Asks the server for the treasure zombie currency reward as soon as the prompt is enabled, and
 * hides the OK button until an answer comes back. On success, the text shows the amount and
 * currency kind held in GameAppStateManager's data, not values read from the response. On failure,
 * it shows an error. Dismissing the prompt resumes gameplay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MsgPack;

public class TreasureZombieAdReturnPrompt : MonoBehaviour
{
    public Text m_currencyBonusText;
    public GameObject m_okBtn;

    private void OnEnable()
    {
        //request server for bonus amount
        m_currencyBonusText.text = String.Format("WAITING FOR SERVER.");
        ConnectionManager.Instance.Request("rewardTreasureZombiePremiumCurrency", null, RewardClaimedSuccess, RewardClaimedFailure);

        if (m_okBtn != null)
        {
            m_okBtn.SetActive(false);
        }
    }

    // Add currency success
    void RewardClaimedSuccess(MsgPack.MessagePackObjectDictionary response)
    {
        if (m_okBtn != null)
        {
            m_okBtn.SetActive(true); 
        }

        //change display
        string amountString = TuningManager.Instance.currencyTuning.Convert(GameAppStateManager.Instance.m_data.TreasureZombieReward);
        // isPremium chooses the gems wording, and otherwise coins. The watched flag only chooses
        // between two sentences that both report the same reward.
        bool isPremium = GameAppStateManager.Instance.m_data.TreasureZombieIsPremium;

        if (GameAppStateManager.Instance.m_data.UserWatchedTreasureZombieData)
        {
            m_currencyBonusText.text = String.Format("YOU'VE EARNED {0} FROM WATCHING THAT VIDEO!", isPremium ? "<color=#00FDFB>" + amountString + " GEMS</color>" : "<color=#92D128>" + amountString + " COINS</color>");
        }
        else
        {
            m_currencyBonusText.text = String.Format("Oops! No ad to watch? You still get your {0} reward!", isPremium ? "<color=#00FDFB>" + amountString + " GEMS</color>" : "<color=#92D128>" + amountString + " COINS</color>");  
        }
    }

    // Add currency failure
    void RewardClaimedFailure(Playground.Error err)
    {
        if (m_okBtn != null)
        {
            // The OK button is shown on failure as well, so the prompt can be closed after either
            // answer.
            m_okBtn.SetActive(true);
        }

        m_currencyBonusText.text = String.Format("FAILED TO ADD CURRENCY!");
    }

    public void DismissPrompt()
    {
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
        // Dismiss the prompt and resume gameplay
        OpenFrontEndScreen.Instance.DismissInGameScreen(false);
        GameplayStateManager.Instance.RequestResume();
        // Re-registers the back button for pause handling once gameplay has resumed.
        AndroidBackButton.Instance.Register_Pause();
    }
}

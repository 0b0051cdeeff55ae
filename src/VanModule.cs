/*
 * Fills one row of the van upgrade screen for a single module and sends that module's upgrade and
 * sell requests to the server. Init sets the name, rarity colour, level, bonus and cost. It
 * enables the upgrade button only when the player holds enough prestige tokens. The "van_distance"
 * module is handled separately, with a day lock computed from van tuning. OnClickUpgrade and Sell
 * send the module id and, on success, raise the game event for the upgrade or the sale.
 * OnClickSell only hands this module to the screen's sell popup.
 */
using UnityEngine;
using UnityEngine.UI;
using MsgPack;

public class VanModule : MonoBehaviour
{
    public Text m_name;
    public Text m_description;
    public Text m_level;
    public Image m_frame;
    public Image m_graphic;
    public Text m_upgradeBonus;
    public Button m_sellButton;
    public Button m_upgradeButton;

    private string m_id;
    private VanUpgradeScreen m_screen;

    /// <summary>
    /// Blocks repeat upgrade taps while a request is pending.
    /// </summary>
    private bool m_isActive = true;

    public void Init(ModuleTuning a_tuning, string a_id, long a_price, int a_level, VanUpgradeScreen a_screen)
    {
        m_id = a_id;

        Color rarity = TuningManager.Instance.rarityTuning.GetColorForRarity(a_tuning.rarity);

        m_name.text = a_tuning.name;
        m_name.color = rarity;
        m_frame.color = rarity;

        m_screen = a_screen;

        m_level.text = "LVL " + a_level.ToString();
        m_graphic.sprite = a_screen.GetVanModuleIconById(a_tuning.image);

        // if a_tuning.maxLvl <= 0 then there is no max lvl.
        if (a_tuning.maxLvl > 0 && a_level >= a_tuning.maxLvl)
        {
            // Maximum level reached: shows "MAX" and disables the button. A maxLvl of 0 or less
            // never takes this branch.
            m_upgradeBonus.text = string.Empty;

            Text t = m_upgradeButton.transform.Find("content/cost_of_upgrade").GetComponent<Text>();
            t.text = "MAX";

            m_upgradeButton.GetComponent<ButtonDisable>().SetEnabled(false);
            m_upgradeButton.interactable = false;
        }
        else
        {
            // A percentage bonus takes precedence: percentVal 5 shows "+5%"; otherwise flatVal 10
            // shows "+10".
            m_upgradeBonus.text = "+" + (a_tuning.percentVal > 0 ? a_tuning.percentVal.ToString() + "%" : a_tuning.flatVal.ToString());

            Text t = m_upgradeButton.transform.Find("content/cost_of_upgrade").GetComponent<Text>();
            t.text = TuningManager.Instance.currencyTuning.Convert(a_price);

            // Enabled only when tokens cover the price; for example, 40 tokens against a price of
            // 50 leaves it disabled.
            m_upgradeButton.GetComponent<ButtonDisable>().SetEnabled(LocalPlayer.Instance.prestigeTokens >= a_price);
            m_upgradeButton.interactable = LocalPlayer.Instance.prestigeTokens >= a_price;
        }

        if (a_id == "van_distance")
        {
            // Get the levels
            Van vanTuning = TuningManager.Instance.playerTuning.van;
            // Number of "VanLevel" inventory items, which is the number of distance levels already
            // bought.
            int levels = LocalPlayer.Instance.GetInventoryCount("VanLevel", 0);
            int nextLevel = levels + 1;

            // Day the next purchase would reach: initBonus for the first level plus levelBonus for
            // each later one. With initBonus 5, levelBonus 3 and levels 2, nextLevel is 3 and
            // maxDay is 5 + 3*2 = 11; with levelLock 2, the upgrade unlocks at day 13.
            int maxDay = (vanTuning.initBonus * (nextLevel >= 1 ? 1 : 0)) + (vanTuning.levelBonus * Mathf.Max(0, nextLevel - 1));
            int unlocksAtDay = maxDay + vanTuning.levelLock;
            int gainedDays = levels == 0 ? vanTuning.initBonus : vanTuning.levelBonus;
            // The first level is always available. Later levels need highestStage + 1 to reach
            // unlocksAtDay, which in that example means highestStage 12 or more.
            bool available = (levels == 0 || LocalPlayer.Instance.highestStage + 1 >= unlocksAtDay);

            UnityEngine.UI.Text lockText = m_upgradeButton.transform.Find("content/LockedText").GetComponent<UnityEngine.UI.Text>();

            if (available)
            {
                m_upgradeButton.GetComponent<ButtonDisable>().SetEnabled(LocalPlayer.Instance.prestigeTokens >= a_price);
                m_upgradeButton.interactable = LocalPlayer.Instance.prestigeTokens >= a_price;
                lockText.gameObject.SetActive(false);
                m_upgradeButton.transform.Find("content/coin_icon").gameObject.SetActive(true);
            }
            else
            {
                m_upgradeButton.GetComponent<ButtonDisable>().SetEnabled(false);
                m_upgradeButton.interactable = false;
                if(lockText != null)
                {
                    // Shows the day at which the lock lifts and hides the cost and coin icon in
                    // its place.
                    lockText.text = string.Format("Unlocked After Reaching Day {0}", unlocksAtDay).ToUpper();
                    lockText.gameObject.SetActive(true);
                    m_upgradeButton.transform.Find("content/cost_of_upgrade").GetComponent<Text>().text = string.Empty;
                    m_upgradeButton.transform.Find("content/coin_icon").gameObject.SetActive(false);
                }
            }

            // Replaces the bonus text set above with the days gained: initBonus for the first
            // purchase and levelBonus after that.
            m_upgradeBonus.text = string.Format("+{0} DAYS", gainedDays);
            // Stage 0 uses a fixed singular "DAY" sentence; otherwise the tuning description gets
            // the one-based day.
            if (LocalPlayer.Instance.startingStage == 0)
            {
                m_description.text = string.Format("CURRENTLY YOU TRAVEL {0} DAY IN THE VAN", LocalPlayer.Instance.startingStage + 1);
            }
            else
            {
                m_description.text = string.Format(a_tuning.description, LocalPlayer.Instance.startingStage + 1);
            }
            // This module has no sell option, so its sell button is hidden.
            m_sellButton.gameObject.SetActive(false);
        }
        else
        {
            // The description gets the total bonus at this level; for example, percentVal 5 at
            // level 3 formats as 15.
            m_description.text = string.Format(a_tuning.description, ((a_tuning.percentVal > 0 ? a_tuning.percentVal : a_tuning.flatVal) * a_level));
        }

        gameObject.SetActive(true);
    }

    public void OnClickUpgrade()
    {
        if (!m_isActive)
        {
            return;
        }
        m_isActive = false;

        MessagePackObjectDictionary param = new MessagePackObjectDictionary();
        param.Add("id", m_id);

        ConnectionManager.Instance.Request("upgradeVanModule", param, delegate (MessagePackObjectDictionary response)
        {
            if (response.GetSuccess())
            {
                SoundManager.Instance.PlaySfxUI(SfxUIEvent.Van_Module_Upgraded);

                if (m_id == "van_distance")
                {
                    // Only the distance module raises the van-upgraded message.
                    MessengerManager.OnVanUpgraded();
                }

                GameAppStateManager.Instance.m_gameEvent.VanModuleUpgraded(GameEvent.VanModuleUpgradeType.Upgrade, m_id);
                // Set back only when the server reports success.
                m_isActive = true;
            }
        });
    }

    public void OnClickSell()
    {
        // Does not sell anything itself: the screen's sell popup gets this module, and Sell sends
        // the request.
        m_screen.OpenSellPopup(this);
    }

    public void Sell()
    {
        MessagePackObjectDictionary param = new MessagePackObjectDictionary();
        param.Add("id", m_id);

        ConnectionManager.Instance.Request("sellVanModule", param, delegate (MessagePackObjectDictionary response)
        {
            Debug.Log("Sold van module successfully: " + m_id);
            if (response.GetSuccess())
            {
                SoundManager.Instance.PlaySfxUI(SfxUIEvent.Van_Module_Sell_Sold);
                MessengerManager.OnVanModuleSold(m_id);
                // A sale raises the same game event as an upgrade, with the Sell type.
                GameAppStateManager.Instance.m_gameEvent.VanModuleUpgraded(GameEvent.VanModuleUpgradeType.Sell, m_id);
            }
        });
    }
}

/*
 * Asks the player to confirm selling a van module for a premium-currency price taken from tuning.
 * Init fills the button labels and writes the module name into the description in its own colour,
 * as an RGB hex string. OnClickSell rechecks the balance against the current tuning price, then
 * either sells and closes or sends the player to the store.
 */
using UnityEngine;
using UnityEngine.UI;

public class SellModulePopup : MonoBehaviour
{
	public Text m_desc;
	public UnityEngine.UI.Button m_yesButton;
	public UnityEngine.UI.Button m_noButton;

	private VanModule m_module;

	public void Init(VanModule a_module)
	{
		m_module = a_module;

		int price = TuningManager.Instance.playerTuning.moduleStats.sellCost;
		// When the balance is short, the yes label becomes a get-more-gems prompt, and pressing it
		// leads to the store through OnClickSell.
		m_yesButton.gameObject.GetComponentInChildren<Text>().text = (LocalPlayer.Instance.premiumCurrency >= price) ? TextTableManager.Instance.GetText("$YES") : TextTableManager.Instance.GetText("$get_more_gems");
		m_noButton.gameObject.GetComponentInChildren<Text>().text = TextTableManager.Instance.GetText("$NO");

		Color color = m_module.m_name.color;
		string hexColor = ColorUtility.ToHtmlStringRGB(color);

		m_desc.lineSpacing = .8f;
		m_desc.text = string.Format(TextTableManager.Instance.GetText("$module_sell_desc"), price, hexColor, m_module.m_name.text);
	}
	public void OnClickSell()
	{
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Van_Module_Sell_Yes);

		// Same comparison as in Init, made again at click time so a balance changed since Init is
		// respected.
		if (LocalPlayer.Instance.premiumCurrency < TuningManager.Instance.playerTuning.moduleStats.sellCost)
		{
			OnOpenStore();
			return;
		}

		m_module.Sell();
		this.gameObject.SetActive(false);
	}

	public void OnClickCancel()
	{
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Van_Module_Sell_No);
		this.gameObject.SetActive(false);
	}

	public void OnOpenStore()
	{
		OpenFrontEndScreen.Instance.OpenDiamondScreen();
		this.gameObject.SetActive(false);
	}
}

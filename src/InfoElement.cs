/*
 * Configures one info row in one of three layouts, chosen by which arguments are non-null: an item
 * icon beside the description, a survivor card beside the description, or the description alone in
 * a separate blank-style text. Each branch sets the same four objects, so nothing from an earlier
 * layout stays visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoElement : MonoBehaviour 
{
	public Text m_iconText;
	public Text m_blankText;
	public GameObject m_cards;
	public Image m_icon;

	public void Init(string a_icon, string a_survivorName, string a_desc) 
	{
		// An icon name takes precedence over a survivor name when both are given.
		if(a_icon != null) {
			Sprite sprite = ItemIconFinder.Instance.GetSpriteByName(a_icon);
			m_icon.sprite = sprite;
			m_icon.gameObject.SetActive(true);
			m_cards.SetActive(false);
			m_iconText.gameObject.SetActive(true);
			m_iconText.text = a_desc;
			m_blankText.gameObject.SetActive(false);
		} else if(a_survivorName != null) {
			m_icon.gameObject.SetActive(false);
			m_cards.SetActive(true);
			m_iconText.gameObject.SetActive(true);
			m_iconText.text = a_desc;
			m_blankText.gameObject.SetActive(false);

			// For "random" the card container is shown, but its children keep whatever active
			// states they already had.
			if(a_survivorName != "random") {
				Sprite sprite = ItemIconFinder.Instance.GetSpriteBySurvivorID(a_survivorName);
				for(int i = 0; i < m_cards.transform.childCount; i++) {
					m_cards.transform.GetChild(i).gameObject.SetActive(false);
				}

				// Only the last child card is shown. Its token_icon child gets the survivor sprite
				// and has its material cleared.
				Image card = m_cards.transform.GetChild(m_cards.transform.childCount-1).GetComponent<Image>();
				card.gameObject.SetActive(true);
				Image iconImage = card.transform.Find("token_icon").GetComponent<Image>();
				iconImage.sprite = sprite;
				iconImage.material = null;

				// assign color
				Color color = TuningManager.Instance.rarityTuning.GetColorForRarity(LocalPlayer.Instance.survivors[a_survivorName].rarity);

				// The tint comes from the survivor's rarity, so a_survivorName must be a key in
				// LocalPlayer's survivors for this lookup to succeed.
				card.GetComponent<Image>().color = color;
			}
		} else {
			m_icon.gameObject.SetActive(false);
			m_cards.SetActive(false);
			m_iconText.gameObject.SetActive(false);
			m_blankText.gameObject.SetActive(true);
			m_blankText.text = a_desc;
		}
	}
}

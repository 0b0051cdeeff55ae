/*
 * Wraps one ability row of a Unity UI. The constructor finds the row's child objects by path under
 * the row's root, caches them, hides the badge and icon text, and fills in the title and
 * description. SetInteractable keeps the upgrade button and its ButtonDisable component in step.
 * SetLock switches the button area between the unlock-rank message and the cost with its currency
 * icon. Locking also disables the button, but unlocking leaves it as it was, so callers must call
 * SetInteractable(true) afterwards.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[Serializable]
public class AbilityPanel
{

	public Image m_icon;
	public Image m_badge;
	public Image m_decal;
	public Text m_info;
	public Text m_heading;
	public Text m_description;
	public Text m_currentLevel;
	public Text m_currentValue;
	public Text m_upgradeCost;
	public Text m_upgradeValue;
	public GameObject m_currencyIcon;
	public Image m_upgradeDecal;
	public Button m_upgradeButton;
	public Text m_skillUnlock;

    private ButtonDisable m_buttonDisable;

	/// <summary>
	/// Each child is found at a_field plus a fixed relative path; for example, a_field "speed"
	/// gives "speed/skill_icon". If a path is missing, Find returns null and the GetComponent call
	/// after it throws.
	/// </summary>
	public AbilityPanel(Transform a_root, string a_field, string a_title, string a_description = "")
	{
		m_icon = a_root.Find(a_field + "/skill_icon").GetComponent<Image>();
		m_badge = a_root.Find(a_field + "/skill_icon/badge").GetComponent<Image>();
		m_badge.gameObject.SetActive(false);
		m_decal = a_root.Find(a_field + "/skill_icon/decal").GetComponent<Image>();
		m_info = a_root.Find(a_field + "/skill_icon/skill_icon_text").GetComponent<Text>();
		m_info.gameObject.SetActive(false);

		m_heading = a_root.Find(a_field + "/skill_title").GetComponent<Text>();
		m_heading.text = a_title;
		m_description = a_root.Find(a_field + "/skill_description").GetComponent<Text>();
		m_description.text = a_description;
		m_currentLevel = a_root.Find(a_field + "/skill_icon/overlay/skill_lvl").GetComponent<Text>();
		m_currentValue = a_root.Find(a_field + "/left_decal/current_value").GetComponent<Text>();
		m_upgradeCost = a_root.Find(a_field + "/skill_upgrade_button/upgrade_cost").GetComponent<Text>();
		m_upgradeValue = a_root.Find(a_field + "/right_decal/upgrade_value").GetComponent<Text>();
		m_currencyIcon = a_root.Find(a_field + "/skill_upgrade_button/currency_icon").gameObject;
		m_upgradeButton = a_root.Find(a_field + "/skill_upgrade_button").GetComponent<Button>();
		m_upgradeDecal = a_root.Find(a_field + "/right_decal").GetComponent<Image>();
		m_skillUnlock = a_root.Find(a_field + "/skill_unlock").GetComponent<Text>();

        // ButtonDisable must sit on the same GameObject as the button, because SetInteractable
        // calls it without a null check.
        m_buttonDisable = m_upgradeButton.GetComponent<ButtonDisable>();
    }

    public void SetInteractable(bool a_interactable)
	{
		m_upgradeButton.interactable = a_interactable;
        m_buttonDisable.SetEnabled(a_interactable);
    }


	/// <summary>
	/// a_unlockRank is the required rank, shown in place of the cost while locked.
	/// </summary>
	public void SetLock(bool a_locked, int a_unlockRank)
	{
		m_skillUnlock.gameObject.SetActive(a_locked);
		m_currencyIcon.gameObject.SetActive(!a_locked);
		m_upgradeCost.gameObject.SetActive(!a_locked);

		// Rank 5 gives "UNLOCKED AT", a line break, then "SURVIVOR RANK 5". The text is set even
		// when unlocked, where it stays hidden.
		m_skillUnlock.text = "UNLOCKED AT \nSURVIVOR RANK " + a_unlockRank;

		// Only the locked case changes interactability.
		if(a_locked)
		{
			SetInteractable(!a_locked);
		}
	}
}

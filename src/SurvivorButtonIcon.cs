/*
 * Represents one survivor button in the selection list. Clicking plays a sound and selects the
 * stored survivor ID through SurvivorStatManager. Setting Unlocked tints all child images white or
 * dark grey and sets the interaction flag on the Button or, if there is none, on the
 * CharacterSelectButton. The arrow can be toggled only while the button is unlocked.
 */
using UnityEngine;

using UnityEngine.UI;

public class SurvivorButtonIcon : MonoBehaviour 
{
	public GameObject m_arrow = null;

	private bool m_unlocked = false;

	/// <summary>
	/// SurvivorSort sets this when it builds the list; OnClick passes it on as is.
	/// </summary>
	public string m_survivorID { get;set; }

	/// <summary>
	/// The setter reapplies the tint on every assignment, even when the value is unchanged.
	/// </summary>
	public bool Unlocked
	{
		get{return m_unlocked;}
		set
		{
			m_unlocked = value;
			if(m_unlocked)
			{
				DoActivate();
			}
			else
			{
				DoDisable();
			}
		}
	}

	public void OnClick()
	{
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Team_Select_Screen_Survivor_Select);
        SurvivorStatManager.Instance.SelectSurvivor(m_survivorID);
	}

	public void OnSelect()
	{
	}

	public void OnDeselect()
	{
	}

	private void DoActivate()
	{
		if(gameObject.GetComponent<Button>())
		{
			if(gameObject.GetComponent<Button>() != null)
            {
				gameObject.GetComponent<Button>().interactable = true;
			}
		}
		else
		{
			// With no Button, a CharacterSelectButton is fetched and used without a null check.
			gameObject.GetComponent<CharacterSelectButton>().canInteract = true;
		}

		Image[] images = gameObject.GetComponentsInChildren<Image>();
		foreach(var image in images)
		{
			image.color = Color.white;
		}
	}

	private void DoDisable()
	{
		if(gameObject.GetComponent<Button>())
		{
			if(gameObject.GetComponent<Button>() != null)
			{
				gameObject.GetComponent<Button>().interactable = true;
			}
		}
		else
		{
			gameObject.GetComponent<CharacterSelectButton>().canInteract = true;
		}

		Image[] images = gameObject.GetComponentsInChildren<Image>();
		foreach(var image in images)
		{
			// Locked icons are drawn at 40% brightness with full alpha.
			image.color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
		}
	}

	public void SetArrow(bool active)
	{
		if(m_arrow == null)
		{
			return;
		}

		// While locked, calls are ignored and the arrow keeps its current state.
		if(!m_unlocked)
		{
			return;
		}

		m_arrow.SetActive(active);
	}
}

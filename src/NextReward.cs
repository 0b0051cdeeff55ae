/*
 * Shows the day of the player's nearest upcoming reward and up to three icons for the reward kinds
 * that fall on that day. Start caches the text and three named child icons, then draws once. On
 * the game_master screen it also redraws whenever the stage data raises its pre-stage event.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class NextReward : MonoBehaviour
{
	public Sprite m_crate;
	public Sprite m_boss;
	public Sprite m_prestige;

	Text m_text;
	List<Image> m_icons;

	void Start()
	{
		m_text = GetComponentInChildren<Text>();

		m_icons = new List<Image>();
		m_icons.Add(transform.Find("Icon").GetComponent<Image>());
		m_icons.Add(transform.Find("Icon2").GetComponent<Image>());
        m_icons.Add(transform.Find("Icon3").GetComponent<Image>());

		UpdateUI(0f);

		if(ScreenUtils.IsScreen("game_master"))
		{
			StageManager.Instance.m_data.OnEnterPreStage += UpdateUI;
		}
	}

	void UpdateUI(float a_transitionTime)
	{
		// Crates are ruled out in a tournament by putting int.MaxValue in their place. Example:
		// crate 5, prestige 9 and boss 5 give DAY 6, with crate and boss icons and the third icon
		// hidden.
		int nextReward = Mathf.Min(	LocalPlayer.Instance.nextPrestigeReward,
									LocalPlayer.Instance.nextBossBattle,
									LocalPlayer.Instance.ActiveInTournament ? int.MaxValue : LocalPlayer.Instance.nextCrateReward);

		m_text.text = string.Format("DAY {0}", nextReward + 1);

		List<Sprite> spritesToShow = new List<Sprite>();

		if(LocalPlayer.Instance.nextCrateReward == nextReward && !LocalPlayer.Instance.ActiveInTournament)
		{
			spritesToShow.Add(m_crate);
		}

		if(LocalPlayer.Instance.nextPrestigeReward == nextReward)
		{
			spritesToShow.Add(m_prestige);
		}

		if(LocalPlayer.Instance.nextBossBattle == nextReward)
		{
			spritesToShow.Add(m_boss);
		}

		// Icons beyond the matching sprites are cleared and hidden, so extra icons from an earlier
		// draw don't linger.
		for(int i = 0; i < m_icons.Count; i++)
		{
			bool enabled = i < spritesToShow.Count;

			if(enabled) 
			{
				m_icons[i].sprite = spritesToShow[i];
				m_icons[i].gameObject.SetActive(true);
			}
			else
			{
				m_icons[i].sprite = null;
				m_icons[i].gameObject.SetActive(false);
			}
		}
	}
}

/*
 * Fills one leaderboard row from LeaderboardsManager's cached lists. Init stores which list to
 * read, ScrollCellIndex stores the row index and refreshes, and UpdateContents writes the rank,
 * name and formatted score plus one icon per team member. Icon frames get a rarity background only
 * for survivors found in the local player's dictionary.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MsgPack;
using UnityEngine.Assertions;

public class LeaderboardsEntry : MonoBehaviour 
{
	public Text m_rankText;
	public Text m_nameText;
	public Text m_dayText;
	public List<Image> m_survivorIcons;

	public Sprite bgUncommon;
	public Sprite bgRare;
	public Sprite bgSuperRare;
	public Sprite bgEpic;

	private int m_idx;
	private string m_key = string.Empty;

	public Dictionary<string, SurvivorInfo> survivors;
	 
	/// <summary>
	/// Caches the player's survivor dictionary for rarity lookups and restores unit scale each time
	/// the row is enabled.
	/// </summary>
	private void OnEnable(){

		survivors = LocalPlayer.Instance.survivors;
		transform.localScale = Vector3.one;

	}

	public void UpdateContents(  )
	{
		List<Leaderboard> leaderboard = null;
		// A missing key leaves leaderboard null, so after the warning the row keeps its previous
		// contents.
		if( !LeaderboardsManager.Instance.GetLeaderboard().TryGetValue( m_key, out leaderboard ))
		{
			Debug.LogWarning( "Value for leaderboard key " + m_key + " not found.");
		}

		if( leaderboard == null )
			return;

		// m_idx must be below the list's count.
		Leaderboard data = leaderboard[m_idx];
		m_rankText.text = data.rank.ToString();
		m_nameText.text = data.name;
		m_dayText.text = TuningManager.Instance.currencyTuning.Convert(data.score);

		// m_survivorIcons needs at least as many entries as spriteId. A survivor that is not found
		// hides its whole frame.
		for(int i = 0; i < data.spriteId.Count; i++)
		{
			Sprite sprite = ItemIconFinder.Instance.GetSpriteBySurvivorID(data.spriteId[i]);
			m_survivorIcons[i].sprite = sprite;


			SurvivorInfo survivor;
			if( survivors.TryGetValue(data.spriteId[i], out survivor))
			{
				SetBackground(survivor.rarity, m_survivorIcons[i].transform.parent.GetComponent<Image>() );
				m_survivorIcons[i].transform.parent.gameObject.SetActive(true);
			}
			else
			{
				m_survivorIcons[i].transform.parent.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="a_key">A_key.</param>
	public void Init( string a_key ) {

		m_key = a_key;
	}


	private void SetBackground(Rarity a_rarity, Image a_image)
	{
		switch (a_rarity)
		{
			// Common and Uncommon share one background. A rarity not listed here leaves the sprite
			// unchanged.
			case Rarity.Common:
			case Rarity.Uncommon:
				a_image.sprite = bgUncommon;
				break;
			case Rarity.Rare:
				a_image.sprite = bgRare;
				break;
			case Rarity.SuperRare:
				a_image.sprite = bgSuperRare;
				break;
			case Rarity.Epic:
				a_image.sprite = bgEpic;
				break;
		}
	}




	/// <summary>
	/// 
	/// </summary>
	/// <param name="a_idx">A_idx.</param>
	private void ScrollCellIndex( int a_idx )
	{
		m_idx = a_idx;
		UpdateContents();
	}


}

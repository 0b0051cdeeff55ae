/*
 * Places the Filter buttons and the Leaderboard Panel at fixed anchored offsets, when the object
 * wakes and whenever UpdateUI is called again.
 */
using UnityEngine;

public class LeaderboardUIScaler : UIScaler
{
	private void Awake()
	{
		UpdateUI();
	}

	/// <summary>
	/// Update the UI position
	/// </summary>
	public override void UpdateUI()
	{
		Transform switchButtons = transform.Find("Filter");

		// A missing child is skipped. Both branches give the Filter buttons (-20, -10).
		if( switchButtons )
		{
			RectTransform rectTransform = switchButtons.GetComponent<RectTransform>();
			Vector2 anchorPos = rectTransform.anchoredPosition;

			if(TransistionEditor.Instance.IsIPad)
			{
				anchorPos.x = -20.0f;
				anchorPos.y = -10.0f;
			}
			else
			{
				anchorPos.x = -20.0f;
				anchorPos.y = -10.0f;
			}

			rectTransform.anchoredPosition = anchorPos;
		}
		Transform leaderboardPanel = transform.Find("Leaderboard Panel");

		if (leaderboardPanel) 
		{
			// Both branches place the panel at (0, 15). Only anchoredPosition changes, not the
			// panel's size.
			RectTransform rectTransform = leaderboardPanel.GetComponent<RectTransform>();
			Vector2 anchorPos = rectTransform.anchoredPosition;

			if(TransistionEditor.Instance.IsIPad)
			{
				anchorPos.x = 0;
				anchorPos.y = 15.0f;
			}
			else
			{
				anchorPos.x = 0.0f; 
				anchorPos.y = 15.0f;
			}

			rectTransform.anchoredPosition = anchorPos;

		}
	}
}

using UnityEngine;

/// <summary>
/// Scales panel with the IPad settings
/// </summary>
public class TeamSelectScaler : UIScaler
{
	private void Awake()
	{
		UpdateUI();
	}

	/// <summary>
	/// Fetches the RectTransform on the first call, then applies the iPhone or iPad team-select
	/// scale each time this runs.
	/// </summary>
	public override void UpdateUI()
	{
		if (m_rectTransform == null)
		{
			m_rectTransform = GetComponent<RectTransform>();
		}

		if(m_rectTransform != null)
		{
			m_rectTransform.localScale = TransistionEditor.Instance.TeamSelectPanelScale;
		}
	}
}

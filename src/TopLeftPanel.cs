/*
 * Applies the device-dependent top-left scale from TransistionEditor to this RectTransform, on
 * Awake and whenever UpdateUI is called.
 */
using UnityEngine;

public class TopLeftPanel : UIScaler
{
	private void Awake()
	{
		UpdateUI();
	}

	public override void UpdateUI()
	{
		if (m_rectTransform == null)
		{
			m_rectTransform = GetComponent<RectTransform>();
		}

		if(m_rectTransform != null)
		{
			m_rectTransform.localScale = TransistionEditor.Instance.TopLeftScale;
		}
	}
}

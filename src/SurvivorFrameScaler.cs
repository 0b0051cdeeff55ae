/*
 * Applies the survivor frame scale from TransistionEditor to this RectTransform, which is fetched
 * once if not yet cached.
 */
using UnityEngine;

public class SurvivorFrameScaler : UIScaler {

	void Awake ()
	{	
		UpdateUI();
	}
	
	public override void UpdateUI()
	{
		if (m_rectTransform == null) {
			m_rectTransform = GetComponent<RectTransform>();
		}

		if(m_rectTransform != null)
			m_rectTransform.localScale = TransistionEditor.Instance.SurvivorFrameScale;
	}
}

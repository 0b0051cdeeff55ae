/*
 * Applies the crate info panel scale from TransistionEditor to this RectTransform, which is looked
 * up once if unset.
 */
using UnityEngine;

public class CrateInfoScaler : UIScaler {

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
			m_rectTransform.localScale = TransistionEditor.Instance.CrateInfoPanelScale;
	}
}

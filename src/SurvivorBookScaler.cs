/*
 * Applies the survivor book scales from TransistionEditor to the book, its background and its
 * survivor panel. Each child is found by path once and then cached.
 */
using UnityEngine;

public class SurvivorBookScaler : UIScaler {
	
	protected RectTransform m_bgBook;
	protected RectTransform m_gunPanel;
	protected RectTransform m_survivorPanel;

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
			m_rectTransform.localScale = TransistionEditor.Instance.SurvivorBookScale;

		if(m_bgBook == null) {
			m_bgBook = transform.Find("book_bg").GetComponent<RectTransform>();
		}

		if(m_bgBook != null)
			m_bgBook.localScale = TransistionEditor.Instance.SurvivorBookBGScale;

		if(m_survivorPanel == null) {
			m_survivorPanel = transform.Find("book_panel/survivor_panel").GetComponent<RectTransform>();
		}

		if(m_survivorPanel != null)
			m_survivorPanel.localScale = TransistionEditor.Instance.SurvivorBookSurvivorPanelScale;

		if(m_gunPanel != null)
		{
			// Dividing by the parent's scale cancels it, so the net scale equals the panel scale;
			// for example, a parent scale of 2 gives a local scale of 0.5 times the panel scale.
			Vector3 scale = m_gunPanel.parent.transform.localScale;
			m_gunPanel.localScale =  Vector3.Scale(new Vector3(1/scale.x,1/scale.y,1/scale.z), TransistionEditor.Instance.SurvivorBookSurvivorPanelScale);
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slides the survivor list's horizantal scroll bar
/// </summary>
public class SurvivorListSlideAnim : FooterSlideAnim
{
	private Scrollbar m_survivorBookScroll;   // Footer's scroll bar, animates in
	private Scrollbar m_teamSelectScroll = null; // Front-end scroll bar, just follows survivor book's scroll bar

	private void OnEnable()
	{
		Show();
	}

	[ContextMenu("Show")]
	public override void Show()
	{
		Initialize();

		// Get survivor book's horizontal scroll bar
		if (m_survivorBookScroll == null)
		{
			// Looked up once; the null check also stops OnScroll being added as a listener again
			// on every Show.
			m_survivorBookScroll = transform.Find("ScrollRect/Scrollbar Horizontal").GetComponent<Scrollbar>();
			m_survivorBookScroll.onValueChanged.AddListener(OnScroll);
		}
		
		// Get initial scroll value from team selct screen
		bool isFrontEnd = ScreenUtils.IsScreen("team_select");
		if(m_teamSelectScroll == null && isFrontEnd)
		{
			// Ignore SurvivorSort prefab
			SurvivorSort sort = null;
			// Takes the first SurvivorSort with no parent, so only a root-level instance is used.
			foreach(SurvivorSort it in FindObjectsOfType<SurvivorSort>())
			{
				if(it.transform.parent == null)
				{
					sort = it;
					break;
				}
			}

			m_teamSelectScroll = sort.m_survivorList.parent.parent.Find("Scrollbar Horizontal").GetComponent<Scrollbar>();
			// Starts the survivor book at the team-select bar's position before the two are kept
			// in step by OnScroll.
			m_survivorBookScroll.value = m_teamSelectScroll.value;
		}

		// Override footer animation on front end - we want to keep the survivor book at the same scroll
		if (isFrontEnd)
		{
			// Puts the panel back at its original position instead of playing the footer slide, so
			// the copied scroll value stays in view.
			this.gameObject.GetComponent<RectTransform>().anchoredPosition = m_originalPosition;
		}
		else
		{
			base.Show();
		}
	}
	
	[ContextMenu("Hide")]
	public override void Hide()
	{
		base.Hide();
	}
	
	public void OnScroll(float value)
	{
		// Only set on the front end, so elsewhere scrolling the book drives no other bar.
		if(m_teamSelectScroll)
		{
			m_teamSelectScroll.value = value;
			Canvas.ForceUpdateCanvases();	//force update so it doesn't lag behind
		}
	}
}

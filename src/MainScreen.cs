/*
 * Finds and shows the panels of whichever screen scene is loaded. Awake picks child paths by
 * checking loaded scene names and collects the footer slide animations. On game_master it also
 * takes one BounceIn per survivor slot and adds a ScaleIn beside each one, then asks the ad
 * manager to prepare an ad before calling Show. Show, GameplayShow and Hide toggle the panels and
 * play the animations, and one shown flag makes repeated calls do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainScreen : MonoBehaviour 
{	
	void Awake ()
	{
		m_footer = new List<FooterSlideAnim>(); 
		m_survivors = new List<BounceIn>();
		m_survivorShow = new List<ScaleIn>();
		
		// Loaded scenes are checked in this order, so if several are loaded, only the first
		// matching layout is used.
		if(ScreenUtils.IsScreen("base_screen") || ScreenUtils.IsScreen("tournaments_screen"))
		{
			m_footer.Add(transform.Find("ControlPanelFrame/ControlPanel").GetComponent<FooterSlideAnim>());
			
			runPanel = transform.Find("RunPanelFrame/RunPanel").gameObject;
			topPanel = transform.Find("TopPanel").gameObject;
			basePanel = transform.Find("ContextualContentPanel").gameObject;
		}
		else if(ScreenUtils.IsScreen("game_master"))
		{	
			if(!AdsManager.Instance.IsAdPrepared("treasure_zombie"))
			{
				AdsManager.Instance.PrepareAd("treasure_zombie");
			}

			m_footer.Add(transform.Find("InfoPanel/ControlPanelFrame").GetComponent<FooterSlideAnim>());
			
			survivorsPanel = transform.Find("InfoPanel/SurvivorUpgradePanel").gameObject;
			
			// Each direct child of Layout is one survivor slot. The BounceIn may sit on the slot
			// or on a descendant, and the ScaleIn goes on that same object.
			foreach(Transform trans in transform.Find("InfoPanel/SurvivorUpgradePanel/Layout").transform)
			{	
				BounceIn bounceIn = trans.GetComponentInChildren<BounceIn>();
				m_survivors.Add(bounceIn);
				m_survivorShow.Add(bounceIn.gameObject.AddComponent<ScaleIn>());
			}
			
			runPanel = transform.Find("InfoPanel/RunPanelFrame/RunPanel").gameObject;
			mainProgressPanel = transform.Find("InfoPanel/RunPanelFrame/Main Progress").gameObject;
			topPanel = transform.Find("InfoPanel/TopPanel").gameObject;
		}
		else if(ScreenUtils.IsScreen("team_select"))
		{
			runPanel = transform.Find("RunPanelFrame/RunPanel").gameObject;
			topPanel = transform.Find("TopPanel").gameObject;
			AdsManager.Instance.TryPrepareAd("van_sequence");
		}
		
		Show();
	}
	
	[ContextMenu("Show")]
	public void Show()
	{	
		if(m_shown)
			return;
		
		m_shown = true;
		
		foreach(FooterSlideAnim footer in m_footer)
		{	
			footer.m_delayTime = 0;
			footer.Show();
		}
		
		if(basePanel != null)
			basePanel.SetActive(true);

		if(survivorsPanel != null)
			survivorsPanel.SetActive(true);

		foreach(ScaleIn survivor in m_survivorShow)
		{	
			// These objects are reactivated here because Hide switches the same objects off.
			survivor.gameObject.SetActive(true);
			survivor.Show();
		}

		runPanel.SetActive(true);

		if(mainProgressPanel)
			mainProgressPanel.SetActive(true);

		topPanel.SetActive(true);
	}

	public void GameplayShow()
	{
		// GameplayShow is Show without the footer, progress and top panels. It shares the same
		// flag, so either call blocks the other until Hide runs.
		if(m_shown)
			return;
		
		m_shown = true;
		
		if(basePanel != null)
			basePanel.SetActive(true);

		if(survivorsPanel != null)
			survivorsPanel.SetActive(true);

		foreach(ScaleIn survivor in m_survivorShow)
		{	
			survivor.gameObject.SetActive(true);
			survivor.Show();
		}

		runPanel.SetActive(true);
	}

	[ContextMenu("Hide")]
	public void Hide()
	{	
		if(!m_shown)
			return;
		
		m_shown = false;
		
		foreach(FooterSlideAnim footer in m_footer)
		{
			footer.gameObject.SetActive(false);
		}
		
		if(basePanel != null)
			basePanel.SetActive(false);

		if(survivorsPanel != null)
			survivorsPanel.SetActive(false);

		foreach(BounceIn survivor in m_survivors)
		{
			survivor.gameObject.SetActive(false);
		}

		runPanel.SetActive(false);

		if(mainProgressPanel)
			mainProgressPanel.SetActive(false);

		topPanel.SetActive(false);
	}
	
	/// <summary>
	/// Plays the footer animations without touching the shown flag or the other panels.
	/// </summary>
	public void TutorialShowFooter()
	{
		foreach(FooterSlideAnim footer in m_footer)
		{
			footer.Show();
		}
	}

	List<FooterSlideAnim> m_footer;
	List<BounceIn> m_survivors;
	List<ScaleIn> m_survivorShow;
	List<ScaleIn> m_top;

	GameObject runPanel;
	GameObject mainProgressPanel;
	GameObject topPanel;
	GameObject survivorsPanel;
	GameObject basePanel;

	bool m_shown = false;
}

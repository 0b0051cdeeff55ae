/*
 * Runs the team-select tutorial for players who have completed at most one run. It greys out and
 * locks every survivor button except the tutorial's chosen leader, shows a leader prompt, and
 * unlocks the rest after the first team change. Each team slot's icon-changed event feeds
 * OnTeamModified, which moves the state out of Init and then enables the play button only while
 * the team has two or more members. Awake finds every UI object by a fixed path under "Canvas", so
 * those objects must exist when it runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TutorialTeamSelect : MonoBehaviour {
	public GameObject sortButton;
	private GameObject m_backButton;
	private GameObject m_playButton;
	private GameObject m_playButtonGlow;
	private GameObject m_playArrow;
	private GameObject m_tutorialPanel;
	private Transform m_leader;
	private List<SurvivorTeamSelect> m_teamSlots;
	private int m_survivorCount;
	private Transform m_characterHolder;
	private SurvivorSort m_sort;
	private State m_state;
	private string m_nextLeader = string.Empty;
	private enum State {
		Init,
		Leader,
		LastLeader,
		Team
	}
	private void Awake() {
		// With more than one completed run, the component disables itself and returns before any
		// lookup or subscription, so none of its handlers are registered.
		if ( LocalPlayer.Instance.runsCompleted > 1 ) {
			this.enabled = false;
			return;
		}
		GameObject canvas = GameObject.Find("Canvas");
		m_tutorialPanel = canvas.transform.Find("tutorial").gameObject;
		m_backButton = canvas.transform.Find("TopPanel/back_button").gameObject;
		m_playButton = canvas.transform.Find("RunPanelFrame/RunPanel/ContinueButton").gameObject;
		m_playButtonGlow = canvas.transform.Find("RunPanelFrame/RunPanel/ContinueButton_glow").gameObject;
		m_playArrow = canvas.transform.Find("RunPanelFrame/RunPanel/ContinueButton/Arrow").gameObject;
		Transform teamPanel = canvas.transform.Find("Panel/Layout");
		m_leader = teamPanel.Find("Leader");
		// The slots are sorted by sibling index. Each slot's TeamSlot icon-changed event drives
		// the whole state machine.
		m_teamSlots = teamPanel.GetComponentsInChildren<SurvivorTeamSelect>().OrderBy(x=>x.transform.GetSiblingIndex()).ToList();
		foreach ( SurvivorTeamSelect s in m_teamSlots ) {
			s.GetComponentInChildren<TeamSlot>().OnIconChanged += OnTeamModified;
		}
		m_sort = FindObjectOfType<SurvivorSort>();
		// Horizontal scrolling of the survivor list stays locked until the leader is placed.
		m_sort.m_scrollRect.horizontal = false;
		m_characterHolder = canvas.transform.Find("SurvivorListPanel/ScrollRect/Viewport/Content");
		foreach ( CharacterSelectButton c in m_characterHolder.GetComponentsInChildren<CharacterSelectButton>() ) {
			foreach ( Image img in c.gameObject.GetComponentsInChildren<Image>() ) {
				// A 40% grey tint marks locked buttons. The leader's button is switched back to
				// white below.
				img.color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
			}
			c.canInteract = false;
			c.SetArrow(false);
		}
		m_nextLeader = TutorialManager.Instance.TeamSelectLeader;
		Transform leader = m_characterHolder.Find(m_nextLeader);
		CharacterSelectButton leaderButton = leader.GetComponent<CharacterSelectButton>();
		leaderButton.canInteract = true;
		leaderButton.SetArrow(true);
		foreach ( Image img in leaderButton.gameObject.GetComponentsInChildren<Image>() ) {
			img.color = Color.white;
		}
		foreach ( var item in LocalPlayer.Instance.survivors ) {
			if ( item.Value.unlocked ) m_survivorCount++;
		}
		sortButton.GetComponent<ButtonDisable>().SetEnabled(false);
		ShowLeader();

		AndroidBackButton.Instance.Register_Flashing_Prompt();
	}
	private void ShowLeader() {
		m_state = State.Init;
		var img = m_tutorialPanel.transform.Find("main_panel").GetComponent<RectTransform>();
		var lastPos = img.anchoredPosition;
		// The panel's x is 110 on iPad and 140 otherwise.
		lastPos.x = TransistionEditor.Instance.IsIPad ? 110 : 140;
		img.anchoredPosition = lastPos;
		m_tutorialPanel.SetActive(true);
		string text = TextTableManager.Instance.GetText("$team_leader", string.Empty);
		Text message = m_tutorialPanel.transform.Find("main_panel/message").GetComponent<Text>();
		message.text = text;
		m_backButton.SetActive(false);
		m_playButton.GetComponent<ButtonDisable>().SetEnabled(false);
		m_playButtonGlow.SetActive(false);
		m_tutorialPanel.SetActive(true);
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Tutorial_PopUp);
		// Passes the leader's name to the sort component.
		m_sort.SetFirstSurvivor(m_nextLeader);
	}
	private void WaitForLeader() {
		// Leader is set here but replaced by Team at the end. So on the same event,
		// OnTeamModified's second check sees Team and also runs WaitForTeam.
		m_state = State.Leader;
		m_sort.m_scrollRect.horizontal = true;
		sortButton.GetComponent<ButtonDisable>().SetEnabled(true);
		// Disables the button under the leader slot's has_survivor/back_button path.
		m_leader.Find("has_survivor/back_button").gameObject.GetComponent<ButtonDisable>().SetEnabled(false);
		m_tutorialPanel.SetActive(false);
		IEnumerable<CharacterSelectButton> buttons= m_characterHolder.GetComponentsInChildren<CharacterSelectButton>().Where(x => x.name != m_nextLeader);
		foreach ( CharacterSelectButton c in buttons ) {
			// Only survivors the player has and has unlocked become white and interactive. All
			// others keep the grey tint and stay locked.
			if ( LocalPlayer.Instance.survivors.ContainsKey(c.name) && LocalPlayer.Instance.survivors[c.name].unlocked ) {
				foreach ( Image img in c.gameObject.GetComponentsInChildren<Image>() ) {
					img.color = Color.white;
				}
				c.canInteract = true;
			}
		}
		m_state = State.Team;
	}
	private void WaitForTeam() {
		m_state = State.Team;
		// The count check below does not wait for this coroutine. It runs in the same call.
		StartCoroutine(Wait());

		// A leader plus one member gives a count of 2, which enables the play button, its glow and
		// its arrow. Dropping back to 1 turns all three off again.
		if ( TeamBuilder.Instance.GetCurrentCount() >= 2 ) {
			m_playButton.GetComponent<ButtonDisable>().SetEnabled(true);
			m_playButtonGlow.SetActive(true);
			m_playArrow.SetActive(true);
		} else {
			m_playButton.GetComponent<ButtonDisable>().SetEnabled(false);
			m_playButtonGlow.SetActive(false);
			m_playArrow.SetActive(false);
		}
	}
	private IEnumerator Wait() {
		yield return null;
	}
	/// <summary>
	/// Init unlocks the roster, and Team refreshes the play button. Any other state ignores the
	/// event.
	/// </summary>
	public void OnTeamModified() {
		if ( m_state == State.Init ) WaitForLeader();
		if ( m_state == State.Team ) WaitForTeam();
	}
}

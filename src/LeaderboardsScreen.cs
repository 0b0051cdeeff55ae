/*
 * Drives the leaderboard screen. One of four ranking tabs plus a duration filter form a key, and
 * each key change requests both the player's own rank and the first page of entries. When that
 * page arrives, UpdateUI rebuilds the LoopScrollRect from the cached list. Scrolling near the end
 * requests further pages of five until a short page arrives or 100 rows exist. Rows come from a
 * pool under poolHolder, which is created on enable and cleared on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MsgPack;
using Playground;

public class LeaderboardsScreen : MonoBehaviour 
{
	const string k_spinnerID = "leaderboard";

	private string m_format;
	/// <summary>
	/// Appended to every key except "high". SetDuration replaces it with the name of the clicked
	/// object.
	/// </summary>
	private string m_durationFilter = "_d";
	/// <summary>
	/// rawKey is the tab key without the duration suffix. activeKey is the key actually sent to the
	/// server and used to read the cache.
	/// </summary>
	private string rawKey = string.Empty;
	private string activeKey = string.Empty;
	private const int k_entriesPerPage = 5;
	private const int k_maxEntries = 100;
	
	/// <summary>
	/// The next page is requested when the scrollbar value goes above this.
	/// </summary>
	private const float k_thresholdScrollBarValue = 0.99f;
	/// <summary>
	/// Set once a page returns fewer than k_entriesPerPage rows. After that, OnMovementScroll
	/// requests no more pages until Reset clears the flag.
	/// </summary>
	bool m_bReachedMax = false;
	
	public GameObject m_leaderboardEntryPrefab;
	public Transform m_contentRect;
	public GameObject m_scrollView;
	public Text m_personalRankText;
	public Text m_personalDayText;

	//top header
	public Transform m_activeIndicator;
	public Text m_rankTypeText;

	//day record, level cleared
	public Transform m_allTimeButton;
	public Transform m_daysReachedButton;
	public Transform m_damageDealtButton;
	public Transform m_killCountButton;

	public LoopScrollRect loopScrollRect;
	public Scrollbar scrollbar;
	public Transform poolHolder;
	
	private void Awake()
	{
		// Each heading is filled only when both the child and its Text component exist.
		Transform header =  transform.Find("DisplayHeader/position");
		if (header) 
		{
			Text headerText = header.GetComponent<Text> ();

			if (headerText) 
			{
				headerText.text = TextTableManager.Instance.GetText("$lb_position_heading", string.Empty);
			}
		}

		header = transform.Find("DisplayHeader/player name");
		if (header ) {
			Text headerText = header.GetComponent<Text> ();
			if (headerText) 
			{
				headerText.text = TextTableManager.Instance.GetText ("$lb_player_heading", string.Empty);
			}
		}

		header = transform.Find("DisplayHeader/team");
		if (header ) {
			Text headerText = header.GetComponent<Text> ();
			if (headerText) 
			{
				headerText.text = TextTableManager.Instance.GetText ("$lb_team_heading", string.Empty);
			}
		}
	}

	private void OnEnable()
	{
		GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.Leaderboards, true);

		// The pool is keyed by the prefab name. It starts with 10 objects and can grow to
		// k_maxEntries.
		if (!ObjectPoolManager.Instance.HasObjectPool(m_leaderboardEntryPrefab.name))
		{
			ObjectPoolManager.Instance.CreatePool(m_leaderboardEntryPrefab, poolHolder, 10, k_maxEntries, true);
		}

		// The count is zeroed before the default tab loads, so no rows from the previous visit are
		// shown.
		loopScrollRect.totalCount = 0;
		RankByAllTimeRecord();
	}

	void OnDisable()
	{
		if(GameAppStateManager.Instance)
		{
			GameAppStateManager.Instance.m_gameEvent.OnFrontEndMenu(GameEvent.FEScreen.Leaderboards, false);
		}

		// Reset moves rows back under poolHolder before the pool is cleared.
		Reset();
		ObjectPoolManager.Instance.ClearPool(m_leaderboardEntryPrefab.name, poolHolder);
	}

	public void UpdateUI()
	{
		Reset();

		// Every pooled row is pointed at the current key before the scroll view fills it with
		// contents.
		foreach(RectTransform child in poolHolder)
		{
			child.GetComponent<LeaderboardsEntry>().Init(activeKey);
		}

		List<Leaderboard> leaderboard = null;
		if( !LeaderboardsManager.Instance.GetLeaderboard().TryGetValue( activeKey, out leaderboard ))
		{
			Debug.LogWarning( "Cant find Leaderboard" );
			return;
		}

		// The key was found, so leaderboard is not null here.
		AddNewEntries(leaderboard.Count);
	}

	public void RankByAllTimeRecord()
	{
		m_rankTypeText.text = TextTableManager.Instance.GetText("$lb_record_day_heading", string.Empty);
		m_format = TextTableManager.Instance.GetText("$lb_record_day_format", string.Empty);
		RequestLeaderboard("high");
		ClickedButton(m_allTimeButton);
	}

	public void RankByDaysReached()
	{
		m_rankTypeText.text = TextTableManager.Instance.GetText("$lb_days_reach_heading", string.Empty);
		m_format = TextTableManager.Instance.GetText("$lb_days_reach_format", string.Empty);
		RequestLeaderboard("days");
		ClickedButton(m_daysReachedButton);
	}

	public void RankByDamageDealt()
	{
		m_rankTypeText.text = TextTableManager.Instance.GetText("$lb_damage_dealt_heading", string.Empty);
		m_format = TextTableManager.Instance.GetText("$lb_damage_dealt_format", string.Empty);
		RequestLeaderboard("dmg");
		ClickedButton(m_damageDealtButton);
	}

	public void RankByKillCount()
	{
		m_rankTypeText.text = TextTableManager.Instance.GetText("$lb_kill_count_heading", string.Empty);
		m_format = TextTableManager.Instance.GetText("$lb_kill_count_format", string.Empty);
		RequestLeaderboard("kill");
		ClickedButton(m_killCountButton);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="go"></param>
	public void SetDuration( GameObject go )
	{
		if( go != null )
		{
			m_durationFilter = go.name;
			RequestLeaderboard(rawKey);
		}
		else
		{
			Debug.LogWarning("Clicked gameobject is null");
		}
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="a_key"></param>
	private void RequestLeaderboard( string a_key )
	{
		rawKey = a_key;
		// "high" is used without a suffix. For example, tab "days" with filter "_d" gives
		// activeKey "days_d".
		if(a_key == "high")
		{	
			activeKey = a_key;
		}
		else
		{
			activeKey = a_key + m_durationFilter;
		}

		LeaderboardsManager.Instance.RequestMemberInfo(activeKey, Playground.App.Manager.Instance.PKey, false, LeaderboardSelfRankSuccess, LeaderboardSelfRankFailure);
		// Only page 1 is fetched here. Later pages come through OnMovementScroll.
		LeaderboardsManager.Instance.GetLeaderboardsList(activeKey, 1, k_entriesPerPage, LeaderboardSuccessCallback, LeaderboardFailCallback);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="a_response"></param>
	private void LeaderboardSelfRankSuccess( MessagePackObjectDictionary a_response )
	{
		MessagePackObjectDictionary data = a_response.GetData().AsDictionary();
		m_personalRankText.text = data["rank"].ToString();

		// The tab's localized format receives the score in place of {VALUE}. For example, a format
		// "Day {VALUE}" with score 12 becomes "Day 12".
		m_personalDayText.text = m_format.Replace("{VALUE}", data["score"].ToString());
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="err"></param>
	private void LeaderboardSelfRankFailure( Playground.Error err )
	{
		Debug.LogWarning("LeaderboardSelfRankFailure");
		// NOT_FOUND shows the localized no-rank texts. Any other error shows its name as "-
		// <name>" in both fields.
		if( err == Error.NOT_FOUND)
		{
			m_personalRankText.text = TextTableManager.Instance.GetText("$lb_no_rank_position", string.Empty);
			m_personalDayText.text = TextTableManager.Instance.GetText("$lb_no_rank_score", string.Empty); 
		}
		else
		{
			m_personalRankText.text = "- <"+err.ToString()+">";
			m_personalDayText.text = "- <"+err.ToString()+">";
		}
	}

	private void LeaderboardSuccessCallback(  )
	{
		Spinner.Hide(k_spinnerID);
		UpdateUI();
	}

	private void LeaderboardFailCallback()
	{
		Spinner.Hide(k_spinnerID);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="a_button"></param>
	private void ClickedButton(Transform a_button)
	{
		// All four tabs are re-enabled, then the chosen one is disabled so the active tab cannot
		// be pressed again.
		m_allTimeButton.GetComponent<Button>().interactable = true;
		m_daysReachedButton.GetComponent<Button>().interactable = true;
		m_damageDealtButton.GetComponent<Button>().interactable = true;
		m_killCountButton.GetComponent<Button>().interactable = true;

		a_button.GetComponent<Button>().interactable = false;
		TransistionEditor.Instance.ButtonPressed(a_button.gameObject);

		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);

		SetActiveIndicatorPos(a_button);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="a_transform"></param>
	private void SetActiveIndicatorPos( Transform a_transform )
	{
		if( m_activeIndicator == null )
		{
			Debug.LogError("Active indicator is null");
		}
		// Only x follows the pressed button. The indicator keeps its own y.
		Vector2 pos = m_activeIndicator.localPosition;
		pos.x = a_transform.localPosition.x;
		m_activeIndicator.localPosition = pos;
	}



	public void OnMovementScroll()
	{
		// Paging stops at 100 rows or after a short page.
		if( loopScrollRect.totalCount >= k_maxEntries || m_bReachedMax )
			return;

		if( scrollbar.value > k_thresholdScrollBarValue )
		{
			LeaderboardsManager.Instance.RequestNextSet(activeKey, k_entriesPerPage, AddNewEntries, LeaderboardFailCallback);
		}
	}

	private void AddNewEntries(int a_value)
	{

		// For example, a page of 3 rows (below k_entriesPerPage of 5) sets m_bReachedMax and still
		// adds those 3 rows.
		if(  a_value < k_entriesPerPage )
		{
			m_bReachedMax = true;
		}

		loopScrollRect.totalCount += a_value;
	}

	private void Reset()
	{
		Spinner.Hide(k_spinnerID);
		// Cells are cleared, and the count, content position, scrollbar and end flag are all
		// reset, so the next list starts from the top.
		loopScrollRect.RefreshCells();


		loopScrollRect.ClearCells();

		m_contentRect.localPosition = Vector3.zero;
		loopScrollRect.totalCount = 0;
		scrollbar.value = 0;
		m_bReachedMax = false;

		// Rows still under the content are moved back to the pool holder and left active.
		foreach(RectTransform child in m_contentRect)
		{
			child.transform.SetParent(poolHolder, false);
			child.gameObject.SetActive(true);
		}
	}
}

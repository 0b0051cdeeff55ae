/*
 * Runs the first-launch choice between a male and a female starter survivor and then starts the
 * first game. Awake wires the buttons, and SetSelection keeps the highlights and the start
 * button's state in step with the choice. Pressing start sends a startTutorial request for the
 * matching starter crate. On success the scene fades and the game is requested. On failure a
 * startRun request with the first unlocked survivor is tried instead. m_isWaiting is set when
 * start is pressed and freezes the selection from then on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MsgPack;
using Playground.App;

//=============================================================================
public class InitScreen : MonoBehaviour 
{
	/// <summary>
	/// Applied to the start button's image and text while no survivor is picked, so the button
	/// looks unavailable.
	/// </summary>
	public Material m_greyscale;

	private Button m_maleButton;
	private Transform m_maleHighlight;
	private Button m_femaleButton;
	private Transform m_femaleHighlight;
	private Button m_startButton;
	private Image m_startImage;
	private Text m_startText;
	private Transform m_glow;

	/// <summary>
	/// Choose means nothing is picked yet. The start button is interactable only for Boy or Girl.
	/// </summary>
	private InitSurvivorType m_initSurvivorType = InitSurvivorType.Choose;
	private bool m_isWaiting = false;

//=============================================================================
	/// <summary>
	/// Called when instantiated
	/// </summary>
	private void Awake() 
	{
		// These child paths must exist in the prefab. Otherwise Find returns null and the chained
		// GetComponent call throws.
		m_maleButton = transform.Find("choice_panel/male/Button").GetComponent<Button>();
		m_maleButton.onClick.AddListener(()=>{OnClickBoy();});
		m_maleHighlight = transform.Find("choice_panel/male/highlight");
		m_femaleButton = transform.Find("choice_panel/female/Button").GetComponent<Button>();
		m_femaleButton.onClick.AddListener(()=>{OnClickGirl();});
		m_femaleHighlight = transform.Find("choice_panel/female/highlight");

		m_startButton = transform.Find("StartGamePanel/start_button").GetComponent<Button>();
		m_startButton.onClick.AddListener(()=>{ChooseSurvivor();});
		m_startImage = transform.Find("StartGamePanel/start_button").GetComponent<Image>();
		m_startText = transform.Find("StartGamePanel/start_button/Text").GetComponent<Text>();
		m_glow = transform.Find("StartGamePanel/start_glow");

		m_startImage.material = m_greyscale;
		m_startText.material = m_greyscale;

		// Starts with no choice made. Because SetSelection plays the button sound, the sound also
		// plays once here.
		SetSelection(InitSurvivorType.Choose);
	}

	public void OnClickBoy() 
	{
		SetSelection(InitSurvivorType.Boy);
	}

	public void OnClickGirl() 
	{
		SetSelection(InitSurvivorType.Girl);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="a_selection">A_selection.</param>
	private void SetSelection(InitSurvivorType a_selection)
	{
		// Once a start request has gone out, further taps on the choices are ignored.
		if(m_isWaiting) {
			return;
		}

		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
		m_initSurvivorType = a_selection;
		m_maleHighlight.gameObject.SetActive(m_initSurvivorType == InitSurvivorType.Boy);
		m_femaleHighlight.gameObject.SetActive(m_initSurvivorType == InitSurvivorType.Girl);

		// Any real choice shows the glow, enables the button and removes the greyscale material.
		// Choose reverses all three.
		bool isGlowing = (m_initSurvivorType != InitSurvivorType.Choose);
		m_glow.gameObject.SetActive(isGlowing);
		m_startButton.interactable = isGlowing;
		m_startImage.material = isGlowing ? null : m_greyscale;
		m_startText.material = isGlowing ? null : m_greyscale;
	}

	public void ChooseSurvivor() 
	{
		m_isWaiting = true;

		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
		// Choose has no crate, so the default case sends no request.
		switch(m_initSurvivorType) {
		case InitSurvivorType.Boy:
			SelectCrate("starter_crate_male");
			break;
		case InitSurvivorType.Girl:
			SelectCrate("starter_crate_female");
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Selects the crate.
	/// </summary>
	/// <param name="a_id">Crate id.</param>
	private void SelectCrate(string a_id)
	{
		// The crate id is sent twice: once as the analytics event parameter and once as the server
		// request payload.
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("crate", a_id);
		AnalyticsManager.Instance.CustomEvent("boyGirlCrate", parameters);

		MessagePackObjectDictionary data = new MessagePackObjectDictionary();
		data.Add("crate", a_id);

		ConnectionManager.Instance.Request("startTutorial", data, (MessagePackObjectDictionary response) => 
		{
			// A reply without success falls back to StartTutorial, which starts a plain run with
			// an unlocked survivor instead.
			if(response.GetSuccess()) 
			{
				OpenFrontEndScreen.Instance.sceneFader.FadeIn(1.0f, StartRunCallback);
			}
			else 
			{
				StartTutorial();
			}
		});
	}

	public void StartTutorial() 
	{
		Debug.Log("Tutorial starts: ");

		// Pick the first unlocked survivor in the inventory as the tutorial character
		string survivorID = string.Empty;
		// Dictionary enumeration order decides which unlocked survivor is picked. With none
		// unlocked, survivorID stays empty and is still sent.
		foreach(KeyValuePair<string, SurvivorInfo> survivorKeyValue in LocalPlayer.Instance.survivors)
		{
			if(survivorKeyValue.Value.unlocked)
			{
				survivorID = survivorKeyValue.Value.id;
				break;
			}
		}

		// The team is a one-member MessagePack array holding the chosen survivor id.
		List<MessagePackObject> team = new List<MessagePackObject>();
		team.Add(survivorID);
		MessagePackObjectDictionary data = new MessagePackObjectDictionary();
		data.Add("team", new MessagePackObject(team));

		// A request error goes to RunFailedToStart. A reply that arrives without success goes to
		// the else branch of RunSuccessfullyStarted.
		ConnectionManager.Instance.Request("startRun", data, RunSuccessfullyStarted, RunFailedToStart);
	}

	/// <summary>
	/// Callback when a run has been successfully started
	/// </summary>
	/// <param name="response">the response to GetData() that contains any extra information</param>
	private void RunSuccessfullyStarted(MessagePackObjectDictionary response)
	{
		if( response.GetSuccess()) 
		{
			OpenFrontEndScreen.Instance.sceneFader.FadeIn(1.0f, StartTutorialCallback);
		}
		else
		{
			Debug.LogError("Invalid response from server for start run.");
		}
	}

	/// <summary>
	/// Callback when a run has failed to start
	/// </summary>
	/// <param name="error">the code of the failure</param>
	private void RunFailedToStart(Playground.Error error)
	{
		Debug.LogError(error +": Invalid response from server for start run");
	}

	/// <summary>
	/// Used after startTutorial succeeds. Unlike StartTutorialCallback, it requests the game
	/// without calling OnStartRun first.
	/// </summary>
	private void StartRunCallback()
	{
		GameAppStateManager.Instance.RequestGame();
	}

	private void StartTutorialCallback()
	{
		// On the startRun path, OnStartRun is called before RequestGame.
		GameAppStateManager.Instance.m_data.OnStartRun();
		GameAppStateManager.Instance.RequestGame();
	}

}

/*
 * Shows a tournament teaser. While enabled, it polls TournamentsManager once a second, loads the
 * tournament's splash sprite from an asset bundle behind a spinner, and prints the start and end
 * span. Warmup shows a countdown preview with joining hidden, and Active shows a join button that
 * sends the app to the tournaments screen. All other states are only logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MsgPack;
using Playground;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class TournamentsSplashScreen : MonoBehaviour {
    public Button joinButton;
    public Text joinText;
    public Text titleText;
    public Text previewText;
    public Text runningTimeText; //put "running time" here

    public Image splashImage;

    public GameObject m_loadingSpinner;
    public ScaleIn m_scaleIn;
	
    public  TournamentState currState 				= TournamentState.None;
    public  TournamentState prevState                = TournamentState.Invalid;
    /// <summary>
    /// The Unix epoch in UTC, used as the base for the tuned start and end times.
    /// </summary>
    private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    void OnEnable() {
        StartCoroutine(this.CheckStatus());
        m_loadingSpinner.SetActive(true);

        // The bundle name comes from tuning. A null bundle is ignored, which leaves the spinner
        // showing and the image hidden.
        AssetManager.Instance.RequestAssetBundle(TuningManager.Instance.tournamentTuning.stats.splashScreen,
            assetBundle =>
            {
                if (assetBundle != null)
                {
                    Sprite[] sprites = assetBundle.LoadAllAssets<Sprite>();
                    // Exactly one sprite is expected. Zero or several sprites log an error and
                    // keep the spinner up, and the bundle is unloaded in either case.
                    if (sprites != null && sprites.Length == 1)
                    {
                        splashImage.sprite = sprites[0];
                        splashImage.gameObject.SetActive(true);
                        m_loadingSpinner.SetActive(false);

                        // Disabling and then re-enabling ScaleIn makes Unity call its OnDisable
                        // and OnEnable again once the image is ready.
                        m_scaleIn.enabled = false;
                        m_scaleIn.enabled = true;
                    }
                    else
                    {
                        Debug.LogError("ERROR: splash screen image was not found");
                    }
                    AssetManager.Instance.UnloadAssetBundle(TuningManager.Instance.tournamentTuning.stats.splashScreen, false);
                }
            });

        runningTimeText.text = GetTournamentDuration();
    }

    void OnDisable() {
        StopCoroutine(this.CheckStatus());
    }

    IEnumerator CheckStatus() {
        while (true) {
    		currState = TournamentsManager.Instance.state;
            UpdateGUI();
			// UpdateGUI writes the preview only on a state change, so during Warmup the countdown
			// text is refreshed here every second.
			if (currState == TournamentState.Warmup) {
                previewText.text = String.Format(TextTableManager.Instance.GetText("$t_splash_preview_desc"), TournamentsManager.Instance.timer);
			}
			yield return new WaitForSeconds(1.0f);
        }
    }

    void UpdateGUI() {
		// Acts once per transition. Because prevState begins as Invalid, the first tick acts on
		// any valid state.
		if (currState != prevState) {
			switch (currState) {
				case TournamentState.Warmup: {
					titleText.text = String.Format(TextTableManager.Instance.GetText("$t_splash_preview_title"), TuningManager.Instance.tournamentTuning.stats.name.ToUpper());
					joinButton.gameObject.SetActive(false);
					previewText.gameObject.SetActive(true);
                        previewText.text = String.Format(TextTableManager.Instance.GetText("$t_splash_preview_desc"), TournamentsManager.Instance.timer);
					}
					break;

				case TournamentState.Active: {
					titleText.text = String.Format(TextTableManager.Instance.GetText("$t_splash_active_title"), TuningManager.Instance.tournamentTuning.stats.name.ToUpper());
					joinButton.gameObject.SetActive(true);
					joinText.text = TextTableManager.Instance.GetText("$t_join_splash");
					previewText.gameObject.SetActive(false);
					}
					break;

				case TournamentState.Cooldown: 
				case TournamentState.None: 
				case TournamentState.Invalid: {
					Debug.Log("Should not be in this state on this screen!");
				}
				break;
			}
		}
		prevState = currState;
    }

    public void JoinPressed() {
		SoundManager.Instance.PlaySfxUI(SfxUIEvent.Main_Menu_Buttonpress);
		TransistionEditor.Instance.ButtonPressed(joinButton.gameObject);
		GameAppStateManager.Instance.RequestTournaments();
    }

	public string GetTournamentDuration()
	{
	    // The tuned times are divided by 1000, so they are milliseconds since the epoch, and
	    // integer division drops the remainder. For example, 90,000,500 becomes 90,000 seconds,
	    // just over one day after the epoch.
	    long startTime = (TuningManager.Instance.tournamentTuning.stats.start/1000);
		long endTime = (TuningManager.Instance.tournamentTuning.stats.end/1000);
		DateTime start = epoch.AddSeconds(startTime);
		DateTime end = epoch.AddSeconds(endTime);

		// Each end shows the current culture's month abbreviation and the unpadded day,
		// upper-cased and joined with " - ". The times are UTC, so the day can differ from local
		// time.
		string startDateWithoutTime = start.ToString("MMM")+" "+start.Day.ToString();
		string endDateWithoutTime = end.ToString("MMM")+" "+end.Day.ToString();
		return (startDateWithoutTime.ToUpper()+" - "+endDateWithoutTime.ToUpper());
}
}

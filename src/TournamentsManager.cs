/*
 * Tracks the current tournament phase and a countdown string from server time. Once tournament
 * tuning appears, Update starts a coroutine that runs every second while online. It classifies the
 * server clock against the tuning's start, end, warmup and cooldown, and formats the time left
 * until the next boundary into timer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Playground.App;
using MsgPack;
using UnityEngine;

public class TournamentsManager : MonoBehaviour {
	/// <summary>
	/// Lazily falls back to searching the scene when Awake has not yet set the instance, logging an
	/// error if none exists.
	/// </summary>
	public static TournamentsManager Instance {
		get {
			if(mInstance == null) {
				mInstance = FindObjectOfType<TournamentsManager>();
				if(!mInstance) {
					Debug.LogError("Missing Tournaments Manager.");
				}
			}
			return mInstance;
		}
	}
	private static TournamentsManager mInstance = null;

	public TournamentState state = TournamentState.None;
	public string timer;

	/// <summary>
	/// True when the player is still marked as in a tournament but the phase is Cooldown or None.
	/// </summary>
	public bool Exiting {
		get {
			return LocalPlayer.Instance.ActiveInTournament && (state == TournamentState.Cooldown || state == TournamentState.None);
		}
	}

	StringBuilder buffer = new StringBuilder(60);

	public bool existingResetPlayMode = false;
	private bool started = false;

	void Awake() {
		if(mInstance == null) {
			mInstance = this;
		}
	}

	void OnDestroy() {
		if(started) {
			StopCoroutine(CheckStatus());
		}
	}

	void Update() {
		if(!started && TuningManager.Instance.tournamentTuning != null) {
			started = true;
			StartCoroutine(CheckStatus());
		}
	}

	IEnumerator CheckStatus() {
		while(true) {
			if(TuningManager.Instance.tournamentTuning != null && Manager.IsOnline) {
				TournamentStats stats = TuningManager.Instance.tournamentTuning.stats;
				long now = Manager.ServerNowUtc;
				UpdateState(stats, now);
				if(state == TournamentState.Active) {
					// The difference is divided by 1000 to turn milliseconds into seconds,
					// discarding the remainder.
					long timeRemainingMs = stats.end - now;
					long timeRemainingS = timeRemainingMs / 1000L;
					timer = GenerateTimerString(timeRemainingS);
				}
				else if(state == TournamentState.Warmup) {
					long timeRemainingMs = stats.start - now;
					long timeRemainingS = timeRemainingMs / 1000L;

					timer = GenerateTimerString(timeRemainingS);
				}
				else {
					timer = "00:00:00";
				}
			}

			yield return new WaitForSeconds(1);
		}
	}

	void UpdateState(TournamentStats stats, long timeNow) {
		// A player active in a different tournament than the tuned one sees None.
		if(stats.id != LocalPlayer.Instance.TournamentId && LocalPlayer.Instance.ActiveInTournament) {
			state = TournamentState.None;
			return;
		}
		// All bounds are strict, so a time exactly equal to a boundary such as start or end
		// matches no phase and yields None.
		if(timeNow < stats.start && timeNow > stats.start - stats.warmup) {
			state = TournamentState.Warmup;
		}
		else if(timeNow > stats.start && timeNow < stats.end) {
			state = TournamentState.Active;
		}
		else if(timeNow > stats.end && timeNow < (stats.end + stats.cooldown)) {
			state = TournamentState.Cooldown;
		}
		else {
			state = TournamentState.None;
		}
	}

	/// <summary>
	/// One day or more shows only the day count; otherwise the result is zero-padded HH:MM:SS. For
	/// example, 90061 seconds gives 1 DAY, and 3725 seconds gives 01:02:05.
	/// </summary>
	string GenerateTimerString(long secondsRemaining) {
		long numDays = secondsRemaining / 86400;
		secondsRemaining = secondsRemaining % 86400;

		long numHours = secondsRemaining / 3600;
		secondsRemaining = secondsRemaining % 3600;

		long numMinutes = secondsRemaining / 60;
		long numSeconds = secondsRemaining % 60;

		// The shared buffer is cleared before each use, so the returned string is a fresh copy.
		buffer.Length = 0;

		if (numDays > 0) {
			buffer.Append(numDays + (numDays == 1 ? " DAY" : " DAYS") );
		}
		else {
			// Hours
			if (numHours >= 10) {
				buffer.Append(numHours + ":");
			} else if (numHours >= 0) {
				buffer.Append("0" + numHours + ":");
			}

			// Minutes
			if (numMinutes >= 10) {
				buffer.Append(numMinutes + ":");
			} else if (numMinutes >= 0) {
				buffer.Append("0" + numMinutes + ":");
			}

			// Seconds
			if (numSeconds >= 10) {
				buffer.Append(numSeconds);
			} else if (numSeconds >= 0) {
				buffer.Append("0" + numSeconds);
			}
		}

		return buffer.ToString();
	}
}

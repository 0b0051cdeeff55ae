/*
 * Debug cheats for a running stage: static methods that kill, hide or move scene objects, change
 * the time scale, force a loss, reset ability cooldowns and log leaderboard entries. Each method
 * finds its targets again through FindObjectsOfType or a manager singleton, so none keeps
 * references between calls. The only per-frame work is Update, which drives Autokill while the
 * static willAutokill flag is set. Autokill therefore runs only while some active Cheater is in
 * the scene.
 */
using UnityEngine;
using System.Collections.Generic;
using MsgPack;
using UnityEngine.UI;

public class Cheater : MonoBehaviour
{
	public bool m_isConsoleActive;
	public Text m_console;

	public Dictionary <KeyCode, CheatData> m_cheats;
	public List <KeyCode> m_codes;

	private void Start()
	{
	}

	private void Update()
	{
		if (willAutokill)
		{
			Autokill();
		}
	}
		
	private void UpdateConsole()
	{
		if(m_console != null)
		{
			m_console.text = string.Empty;

			// Activate/Deactivate console
			m_console.enabled = m_isConsoleActive;

			if(m_isConsoleActive)
			{
				foreach(KeyCode key in m_cheats.Keys)
				{
					m_console.text += key + ": " + m_cheats[key].m_name + '\n';
				}
			}
		}
	}

	/// <summary>
	/// Static, so it can be toggled without a reference to the component; Update reads it every
	/// frame.
	/// </summary>
	public static bool willAutokill = false;
	private static float timer;
	private static LeaderboardFailCallback ary;

	public static void KillAllZombies()
	{
		List <ZombieControl> list = new List <ZombieControl> ();
		list.AddRange (FindObjectsOfType <ZombieControl> ());

		Gun.SpecialBullet specBullet = new Gun.SpecialBullet ();
		specBullet.HitLocation = new Vector3 (0f, -1000f, 0f);

		// Damage is current health plus 0.5, then rounded: health 12.3 gives 13 and health 12
		// gives 12, so each shot deals at least the remaining health. The same bullet object is
		// reused, and only Damage changes per zombie.
		foreach (ZombieControl control in list)
		{
			// kill zombie
			specBullet.Damage = Mathf.RoundToInt (control.m_data.m_health.CurrentHealth + 0.5f);
			control.Shot (specBullet);
		}
	}

	public static void DisableAllies()
	{
		List <SurvivorControl> list = new List <SurvivorControl> ();
		list.AddRange (FindObjectsOfType <SurvivorControl> ());

		foreach (SurvivorControl control in list)
		{
			// Survivors tagged Leader stay active; FindObjectsOfType returns only active objects,
			// so allies that are already hidden are not touched.
			if (!control.CompareTag ("Leader"))
				control.gameObject.SetActive (false);
		}
	}

	public static void DestroyBarricade()
	{
		List <BarrierControl> list = new List <BarrierControl> ();
		list.AddRange (FindObjectsOfType <BarrierControl> ());

		foreach (BarrierControl control in list)
		{
			// The objects are deactivated, not destroyed, so reactivating them restores them; a
			// second call finds none.
			control.gameObject.SetActive (false);
		}
	}

	public static void MoveBarricade()
	{
		List <BarrierControl> list = new List <BarrierControl> ();
		list.AddRange (FindObjectsOfType <BarrierControl> ());

		Vector3 offset = new Vector3 (0f, -100f, 0f);

		foreach (BarrierControl control in list)
		{
			Vector3 origPos = control.gameObject.transform.position;
			// The threshold is -50: a barrier at y 3 moves to -97, and one at -97 moves back to 3,
			// so repeated calls toggle it.
			if (origPos.y > 0.5f * offset.y)
			{
				control.gameObject.transform.position = origPos + offset;
			}
			else
			{
				control.gameObject.transform.position = origPos - offset;
			}
		}
	}

	public static void ToggleFastForward()
	{
		// Any scale other than 20, including 0, becomes 20; a scale of 20 returns to 1.
		Time.timeScale = (Time.timeScale != 20 ? 20 : 1);
	}

	public static void Autokill()
	{
		// deltaTime is scaled, so fast forward shortens the interval in real time; any time past
		// 0.2 s is dropped when the timer resets.
		timer += Time.deltaTime;
		if (timer >= 0.2f)
		{
			timer = 0f;
			KillAllZombies ();
		}
	}

	public static void LoseGame()
	{
		CoinScript[] coins = CoinManager.Instance.GetComponentsInChildren<CoinScript> ();

		foreach (CoinScript coin in coins)
		{
			coin.SpeedUpCollection (0.2f);
		}

		StageManager.Instance.SetTransition (StageFSM.StageTransition.K_LOSE);
	}

	public static void LogLeaderboards()
	{
		string _key = "high";

		LeaderboardsManager.Instance.GetLeaderboardsList (_key, 1, 5, true, (List<Playground.LeaderboardEntity> list) =>
		{
			Debug.Log ("<color=blue>Damage Dealt Leaderboards</color>");

			// The index starts at -1 and is pre-incremented, so the loop visits 0 to Count-1.
			for (int i = -1; ++i < list.Count; )
			{
				long IKey = list [i].IKey;
				int rank  = list [i].Rank;
				int score = list [i].Score;
				MessagePackObjectDictionary prof = Playground.App.Manager.Driver.Deserialize<MessagePackObjectDictionary> (list [i].Profile);
				// IKey is printed under the Name label; the team comes from the profile entry
				// keyed high_team.
				Debug.LogFormat ("Name: {0}\nRank: {1}\nScore: {2}\nTeam: {3}", IKey, rank, score, prof [_key + "_team"]);
			}
		}, (Playground.Error err) =>
		{
		});
	}

	public static void ResetCooldowns()
	{
		ActiveAbilitiesManager.Instance.ResetCooldowns ();
	}
}

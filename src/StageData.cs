/*
 * Shared state for the stage state machine. Every state object receives the same StageData and
 * reads or writes its flags, cached server data, barriers and crates through it. Most boolean
 * properties have setters with side effects: each assignment stores the value and then raises a
 * matching event with a transition time in seconds, so listeners can animate the change. These
 * events fire on every assignment, even when the value is unchanged. Cached zombie data stays in
 * place across retries of the same stage until ClearCachedStageData is called.
 */
using UnityEngine;
using System.Collections.Generic;
using MsgPack;

[System.Serializable]
public class StageData
{
	public GameObject m_spawnSystem;
	public GameObject m_defaultCrate;
	public bool m_canRestart;


	private bool m_onRun;
	private bool m_stagePlaying;
	private bool m_bossFighting;
	private bool m_upgradeAvailable;
	private bool m_preStage;
	private bool m_preResetStage;
	private bool m_resetStage;
	private bool m_prestigeScreen;
	private string m_templateName;

	public bool m_beatWave;
	public bool m_isBossStage;
	private string m_bossTemplateName;
	public bool m_beatBoss;
	public int m_retryCount;

	// Cached so retries don't send the wrong zombies.
	public MessagePackObjectDictionary m_zombieTypeData;
	public IList<MessagePackObject> m_zombieData;
	public MessagePackObjectDictionary m_bossData;

	public List<GameObject> m_barriers = new List<GameObject>();


	/// <summary>
	/// Crate entries from the completedStage response. PreStageState empties this list on entry and
	/// StageCompletedState refills it.
	/// </summary>
	public List<MessagePackObject> m_cratesFound = new List<MessagePackObject>();


	[Header("Transition Times")]
	public float m_runStart = 1.0f;
	public float m_runStartTutorial = 2.0f;
	public float m_runEnd = 1.0f;
	public float m_hudTransitionToDay = 4.0f;
	public float m_transitionToDay = 1.0f;
	public float m_transitionToNight = 0.5f;
	public float m_resetTransition = 0.5f;

	private Vector3 m_gravity = new Vector3(0f, -12.10f, 0f);

	public Vector3 Gravity { get { return m_gravity; } }


	/// <summary>
	/// Both start at -1 until a stage is won or played. The completed and in-progress states set
	/// them from LocalPlayer.Instance.currentStage.
	/// </summary>
	public int m_lastStageWon = -1;
	public int m_lastStagePlayed = -1;


	public bool IsOnRun
	{
		get { return m_onRun; }
		set
		{
			m_onRun = value;
			if (m_onRun)
			{
				if (OnRunBegin != null)
					OnRunBegin(TutorialManager.Instance.ReadyForInitialTutorial ? m_runStartTutorial : m_runStart);
			}
			else
			{
				if (OnRunFinish != null)
					OnRunFinish(m_runEnd);
			}
		}

	}

	public bool IsStagePlaying
	{
		get { return m_stagePlaying; }
		set
		{
			m_stagePlaying = value;
			if (m_stagePlaying)
			{
				if (OnEnterStage != null)
					OnEnterStage( m_transitionToDay );
			}
			else
			{
				if (OnExitStage != null)
					OnExitStage(m_transitionToNight);
			}
		}
	}

	public bool IsFightingBoss
	{
		get { return m_bossFighting; }
		set
		{
			m_bossFighting = value;
			if (m_bossFighting)
			{
				if (OnEnterStage != null)
				{
				}
			}
			else
			{
				if (OnExitStage != null)
				{
				}
			}
		}
	}

	public bool IsUpgradesAvailable
	{
		get { return m_upgradeAvailable; }
		set
		{
			m_upgradeAvailable = value;
			// Only raises an event when set to true, always with a fixed 0.5 s. Setting it to
			// false just stores the flag.
			if (m_upgradeAvailable)
			{
				if (OnShowUpgrades != null)
					OnShowUpgrades(0.5f);
			}
		}
	}

	public bool IsPreStage
	{
		get { return m_preStage; }
		set
		{
			m_preStage = value;
			if (m_preStage)
			{
				if (OnEnterPreStage != null)
					OnEnterPreStage(0.5f);
			}
			else
			{

				// Leaving pre-stage clears upgrades through the field rather than the property, so
				// no event reports that change.
				m_upgradeAvailable = false;
				if (OnExitPreStage != null)
					OnExitPreStage(0.25f);
			}
		}
	}

	public bool IsStagePreResetting
	{
		get { return m_preResetStage; }
		set
		{
			m_preResetStage = value;
			// Raises OnStagePreReset only when set to true, with a time of 0.
			if (m_preResetStage && OnStagePreReset != null)
				OnStagePreReset(0);
		}
	}

	public bool IsStageResetting
	{
		get { return m_resetStage; }
		set
		{
			m_resetStage = value;
			if (m_resetStage)
			{
				// Entering and finishing a reset both use m_resetTransition, which ResetState also
				// uses as its countdown.
				if (OnStageReset != null)
					OnStageReset(m_resetTransition);
			}
			else
			{
				if (OnStageResetFinish != null)
					OnStageResetFinish(m_resetTransition);
			}
		}
	}

	public bool IsPrestigeScreen
	{
		get { return m_prestigeScreen; }
		set
		{
			m_prestigeScreen = value;
			if (m_prestigeScreen)
			{
				if (OnPrestige != null)
					OnPrestige(0.0f);
			}
			else
			{
				if (OnPrestigeExit != null)
					OnPrestigeExit(0.0f);
			}
		}
	}

	public string TemplateName { get { return m_templateName; } set { m_templateName = value; } }
	public string BossTemplateName { get { return m_bossTemplateName; } set { m_bossTemplateName = value; } }

	public delegate void BasicStateChangeAction(float a_transitionTime);

	public event BasicStateChangeAction OnRunBegin;
	public event BasicStateChangeAction OnRunFinish;

	public event BasicStateChangeAction OnEnterPreStage;
	public event BasicStateChangeAction OnExitPreStage;
	public event BasicStateChangeAction OnShowUpgrades;

	public event BasicStateChangeAction OnEnterStage;
	public event BasicStateChangeAction OnExitStage;
	public event BasicStateChangeAction OnStagePreReset;
	public event BasicStateChangeAction OnStageReset;
	public event BasicStateChangeAction OnStageResetFinish;

	public event BasicStateChangeAction OnPrestige;
	public event BasicStateChangeAction OnPrestigeExit;

	/// <summary>
	/// Boss data is not required here. A stage with cached zombies but no boss still counts as
	/// cached, so PreStageState marks the next continueRun as a retry.
	/// </summary>
	public bool HasCachedStageData() { return ( m_zombieTypeData != null && m_zombieData != null ); }
	/// <summary>
	/// Also zeroes m_retryCount, so retries are counted from 0 for the next stage.
	/// </summary>
	public void ClearCachedStageData()
	{
		m_zombieTypeData = null;
		m_zombieData = null;
		m_bossData = null;
		m_retryCount = 0;
	}
}

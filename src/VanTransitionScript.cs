/*
 * Runs the van driving sequence between stages. Start gathers the van's components, adds a looping
 * engine sound and sets the background to daytime. Each frame, Update feeds the vignette's speed
 * and spawn rate into the sequence data and the background scroll. The Start/End handlers receive
 * VanVignette's SendMessage events, start handlers taking the vignette duration. Fading in starts
 * driving and spawning, moving runs the day counter and day/night coroutines, crashing stops the
 * engine, and fading out stops spawning and then requests the game state. A timeout in Update
 * forces that request if the sequence stalls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(VanZombieSpawner))]
[RequireComponent(typeof(VanZombieCollision))]
public class VanTransitionScript : MonoBehaviour
{
    private VanState m_vanState;

    public FadeScript m_fadeScript;
    public VanSequenceDataHolder m_vanSequenceDataHolder;

    public AudioClip m_vanDrivingClip;
    private AudioSource m_vanDrivingLoop;

    private VanController m_vanController;
    private VanVignette m_vanVignette;
    private VanZombieSpawner m_zombieSpawner;
    private VanZombieCollision m_zombieCollision;

    [Header("Day counter UI")]
    public List<Text> m_dayCounters;

    /// <summary>
    /// The day shown on the counters. It starts at 1 in Start, DayCounter advances it, and it is
    /// displayed truncated to an int.
    /// </summary>
    public float m_currentLevel;

    /// <summary>
    /// Seconds after Start before the fail-safe in Update may force the game transition.
    /// </summary>
    const float k_maxDuration = 15.0f;

    public float m_startTime;

    private Coroutine m_dayCounterRoutine;
    private Coroutine m_dayNightCycleRoutine;

	void Start ()
    {
        m_vanState = VanState.Init;

        if (m_dayCounters == null)
        {
            m_dayCounters = new List<Text>();
        }

        if (m_vanController == null)
        {
            m_vanController = GetComponentInChildren<VanController>();
        }

        if (m_vanVignette == null)
        {
            m_vanVignette = GetComponentInChildren<VanVignette>();
        }

        if (m_zombieSpawner == null)
        {
            m_zombieSpawner = GetComponentInChildren<VanZombieSpawner>();
        }

        if (m_zombieCollision == null)
        {
            m_zombieCollision = GetComponentInChildren<VanZombieCollision>();
        }


        // The loop source is added at runtime; FadeInStart recomputes its volume from the SFX
        // setting before playing it.
        m_vanDrivingLoop = gameObject.AddComponent<AudioSource>();
        m_vanDrivingLoop.spatialBlend = 0.0f;
        m_vanDrivingLoop.volume = 0.5f;
        m_vanDrivingLoop.clip = m_vanDrivingClip;
        m_vanDrivingLoop.loop = true;

        m_zombieSpawner.Initialize();
        m_zombieCollision.Initialize();

        m_vanVignette.m_owner = this;
        // VanVignette sends its start and end events to m_owner, so it is pointed at this script
        // here.
        m_vanVignette.Initialize();


        BackgroundSceneManager.Instance.SetLayerForGameplay(false);
        BackgroundSceneManager.Instance.SetDayTime();
        BackgroundSceneManager.Instance.ClearRodeNode();

        m_currentLevel = 1;

        m_startTime = Time.realtimeSinceStartup;
    }

	void Update ()
    {
        // GetSpeed also advances vignette playback, so it must be called every frame for vignettes
        // to progress; the spawn rate read next reflects that same update.
        m_vanSequenceDataHolder.m_vanData.Speed = m_vanVignette.GetSpeed();
        m_vanSequenceDataHolder.m_vanZombieSpawnData.m_zombieSpawnRate = m_vanVignette.GetSpawnRate();

        // CurrentSpeed is the vignette speed factor times VanData.MaxSpeed.
        BackgroundSceneManager.Instance.SetScrollSpeed(m_vanSequenceDataHolder.m_vanData.CurrentSpeed, true);

        if (m_vanState != VanState.Stop)
        {
            m_zombieSpawner.ScrollZombies();
        }

        UpdateTextCounter();

        // Fail-safe 
        // if for some reason we didnt transition to game after x seconds, force it.
        bool timeout = (Time.realtimeSinceStartup - m_startTime) >= k_maxDuration && GameAppStateManager.Instance.AppPaused && GameAppStateManager.Instance.AppFocused == false && (m_vanState == VanState.Crash || m_vanState == VanState.Stop);
        if (timeout)
        { 
            // Coroutines stop first so the day counter cannot advance the vignette after the
            // transition is requested.
            StopAllCoroutines();
            TransitionToGame();
        }
    }

    void UpdateTextCounter()
    {
        string day = string.Empty + (int)m_currentLevel;
        foreach (var _counter in m_dayCounters)
        {
            _counter.text = day;
        }
    }

    public void FadeInStart(float a_duration)
    {
        if (m_fadeScript != null)
        {
            m_fadeScript.FadeIn(a_duration);
        }

        SoundManager.Instance.TransitionToVanSequence();

        float decibel = SoundManager.Instance.SFXVolume;

        //volume is in range 0.0 - 1.0, so normlize the decibel range, and then cut it in half
        m_vanDrivingLoop.volume = (1.0f - decibel / -80.0f) / 2.0f;
        m_vanDrivingLoop.Play();

        // Update scrolls zombies in every state except Stop, and only FadeOutStart sets Stop.
        m_vanState = VanState.Move;

        m_vanController.Move();

        BackgroundSceneManager.Instance.StartScroll(m_vanSequenceDataHolder.m_vanData.CurrentSpeed);
        
        m_zombieSpawner.StartSpawn();
    }

    public void FadeInEnd()
    {
    }

    public void MovingStart(float a_duration)
    {
        // The handles are kept so MovingEnd can stop both coroutines.
        m_dayCounterRoutine = StartCoroutine(DayCounter());
        m_dayNightCycleRoutine = StartCoroutine(DayNightCycle());
    }

    public void MovingEnd()
    {
        if (m_dayCounterRoutine != null)
        {
            StopCoroutine(m_dayCounterRoutine);
        }
        if (m_dayNightCycleRoutine != null)
        {
            StopCoroutine(m_dayNightCycleRoutine);
        }
    }

    IEnumerator DayNightCycle()
    {
        // Each cycle is a night transition then a day transition, each half of
        // DayNightCycleDuration, so all cycles together take about TravelDuration; with zero
        // cycles nothing runs.
        int cycles = m_vanSequenceDataHolder.m_vanData.DayNightCycles;
        float period = 0.5f * m_vanSequenceDataHolder.m_vanData.DayNightCycleDuration;

        Debug.Log("DayNightCycle(): Started: " + Time.time);

        while (cycles > 0)
        {
            BackgroundSceneManager.Instance.TransitionToNight(period);
            // Waits one frame at a time until the background reports its transition has finished.
            while (BackgroundSceneManager.Instance.IsInTransition)
            {
                yield return null;
            }

            BackgroundSceneManager.Instance.TransitionToDay(period);
            while (BackgroundSceneManager.Instance.IsInTransition)
            {
                yield return null;
            }

            --cycles;
        }

        Debug.Log("DayNightCycle() Finished: " + Time.time);
    }

    IEnumerator DayCounter()
    {
        Debug.Log("DayCounter(): Started: " + Time.time);

        // Counting from 1 up to TargetStage + 1 at StageFrequency per second covers TargetStage
        // units, which takes about TravelDuration; e.g. 20 stages at 0.33 per second take 60 s.
        while (m_currentLevel < m_vanSequenceDataHolder.m_vanData.TargetStage + 1)
        {
            m_currentLevel += m_vanSequenceDataHolder.m_vanData.StageFrequency * Time.deltaTime;
            yield return null;
        }

        Debug.Log("DayCounter() Finished: " + Time.time);

        // Finishing the count ends the current vignette and starts the next, firing their end and
        // start events.
        m_vanVignette.NextVignette();
    }

    public void CrashStart(float a_duration)
    {
        // Zombies keep scrolling after a crash because the state is Crash, not Stop.
        m_vanDrivingLoop.Stop();
        m_vanState = VanState.Crash;
        SoundManager.Instance.PlaySFX(SFXEvent.Van_Destroyed);

        m_vanController.Crash();
    }

    public void CrashEnd()
    {
    }

    public void FadeOutStart(float a_duration)
    {
        // Spawning stops here, and the Stop state set below halts zombie scrolling in Update.
        m_zombieSpawner.StopSpawn();

        if (m_fadeScript != null)
        {
            m_fadeScript.FadeOut(a_duration);
        }

        m_vanState = VanState.Stop;
    }

    public void FadeOutEnd()
    {
        TransitionToGame();
    }

    public void TransitionToGame()
    {
        GameAppStateManager.Instance.RequestGame();
    }
}

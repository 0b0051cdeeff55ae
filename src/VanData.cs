/*
 * Holds the van tuning values. Initialize turns the player's stored van level into a 0–1 progress
 * value, which scales the top speed and the number of day/night cycles. It then splits the travel
 * time and the player's current stage into per-cycle durations and a stages-per-second rate.
 * VanTransitionScript writes Speed each frame and reads CurrentSpeed, DayNightCycles,
 * DayNightCycleDuration, StageFrequency and TargetStage, so Initialize has to run before those
 * reads.
 */
using UnityEngine;

[System.Serializable]
public class VanData
{
    [Header("Van Upgrade Levels")]
    public int m_minLevel;

    public int CurrentVanLevel
    {
        get; set;
    }
    public int m_currentUpgradeLevel;

    [Header("Day/Night Cycle")]
    public int m_minDayNightCycles;

    [Header("Duration of Move segment")]
    public float m_minTravelDuration;
    public float m_maxTravelDuration;
    public float m_currentTravelDuration;

    [Header("Current Stage the User should travel to")]
    public int m_targetStage = 100;

    public int m_maxLevel = 10;

    /// <summary>
    /// Maps the level into 0–1. With MinLevel 0, MaxLevel 10 and CurrentVanLevel 4, (4 - 0) / (10 -
    /// 0) gives 0.4; Clamp01 pins levels outside the range to the ends.
    /// </summary>
    public float CurrentLevel01
    {
        get
        {
            float val = CurrentVanLevel - MinLevel;
            float div = MaxLevel - MinLevel;

            return Mathf.Clamp01(val / div);
        }
    }

    [Header("Current Van Speed - Speed with the van upgrade factored in")]
    public float m_minSpeed = 5.0f;
    public float m_maxSpeed = 15;

    /// <summary>
    /// Speed is the 0–1 factor set from the vignette each frame, so with MaxSpeed 9 and Speed 0.5,
    /// CurrentSpeed is 4.5.
    /// </summary>
    public float CurrentSpeed
    {
        get
        {
            return Speed * MaxSpeed;
        }
    }

    public float MaxSpeed
    {
        get;
        private set;
    }

    public int m_maxDayNightCycles = 10;

    public int DayNightCycles
    {
        get;
        private set;
    }

    public float TravelDuration
    {
        get
        {
            return m_currentTravelDuration;
        }
    }

    public float DayNightCycleDuration
    {
        get;
        set;
    }

    public float StagesPerDayNightCycle
    {
        get;
        set;
    }

    public float StageFrequency
    {
        get;
        set;
    }

    public float Speed { get; set; }

    public int TargetStage
    {
        // Reads the player's current stage live, so Initialize uses whatever stage LocalPlayer
        // holds at that moment.
        get { return LocalPlayer.Instance.currentStage; }
    }

    public void Initialize()
    {
        // level
        m_currentUpgradeLevel = LocalPlayer.Instance.GetInventoryCount("VanLevel", 0);
        // The raw inventory count stays in m_currentUpgradeLevel; only the clamped copy drives the
        // scaling. With m_minSpeed 5, m_maxSpeed 15 and level 0.4, MaxSpeed becomes 9.
        CurrentVanLevel = Mathf.Clamp(m_currentUpgradeLevel, MinLevel, MaxLevel);

        // speed
        MaxSpeed = Mathf.Lerp(m_minSpeed, m_maxSpeed, CurrentLevel01);

        // cycle
        DayNightCycles = (int)Mathf.Lerp(m_minDayNightCycles, m_maxDayNightCycles, CurrentLevel01);
        // The cast truncates: 0 to 10 cycles at level 0.45 lerps to 4.5, giving 4 cycles. Both
        // branches give the same StageFrequency, TargetStage / TravelDuration. For example, 60 s
        // of travel, 4 cycles and stage 20 give 15 s cycles, 5 stages per cycle and 5 / 15 = 0.33
        // stages per second. The zero branch avoids dividing by zero cycles.
        if (DayNightCycles == 0)
        {
            DayNightCycleDuration = 0;
            StagesPerDayNightCycle = 0;
            StageFrequency = TargetStage / TravelDuration;
        }
        else
        {
            DayNightCycleDuration = TravelDuration / DayNightCycles;
            StagesPerDayNightCycle = (float)TargetStage / (float)DayNightCycles;
            StageFrequency = StagesPerDayNightCycle / DayNightCycleDuration;
        }

        Debug.Log("=======================================================");
        Debug.Log("TravelDuration: " + TravelDuration);

        Debug.Log("DayNightCycles: " + DayNightCycles);
        Debug.Log("DayNightCycleDuration: " + DayNightCycleDuration);
        Debug.Log("StagesPerDayNightCycle: " + StagesPerDayNightCycle);
        Debug.Log("StageFrequency: " + StageFrequency);
        Debug.Log("=======================================================");
    }

    public int MinLevel
    {
        get { return m_minLevel; }
    }

    public int MaxLevel
    {
        get { return m_maxLevel; }
    }
}

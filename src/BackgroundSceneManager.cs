/*
 * Keeps one persistent controller that drives background scrolling and sky lighting together.
 * Awake registers the first instance, initializes it and keeps it across scene loads, while later
 * copies destroy their GameObject. Initialize derives a world speed and a road UV speed from a
 * fixed screen duration. Speed calls scale both by one shared multiplier and pass them to the
 * BackgroundScroll and SkyLightController on the same GameObject.
 */
using UnityEngine;
using System.Collections;

public class BackgroundSceneManager : MonoBehaviour, ISceneManager {

    const float k_worldScreen = 19.5f;
    const float k_uvOnScreen = 0.867f;


    static BackgroundSceneManager _instance;
    public static BackgroundSceneManager Instance
    {
        get
        {
            // Falls back to a scene search when Awake has not yet set the instance.
            if (_instance == null)
            {
                _instance = FindObjectOfType<BackgroundSceneManager>();
            }

            return _instance;
        }
    }

    BackgroundScroll m_scroll;
    SkyLightController m_light;
    float m_screenDuration = 7f;
    float m_worldSpeed = 2.4f;
    float m_roadSpeed = 0.11f;
    float m_baseMulitplier = 1f;

    public bool IsActive { get; private set; }
    public bool IsInTransition { get { return m_light ? m_light.IsInTransition : false; } }

    void Awake()
    {
        // The `_instance == this` case covers the getter finding this object before its own Awake,
        // so it still gets initialized.
        if (_instance == null || _instance == this)
        {
            _instance = this;
            Initialize();
            DontDestroyOnLoad(this);
        }
        else if (this != _instance)
        {
            Destroy(gameObject);
        }
    }


    public void Initialize()
    {
        var list = FindObjectsOfType<AdjustCityPowerLineForIpad>();
        foreach (AdjustCityPowerLineForIpad powerLine in list) {
            powerLine.Initialize();
        }

        // The null checks keep the scroll from being initialized twice if Initialize runs again,
        // while power lines are reinitialized on every call.
        if (m_scroll == null) {
            m_scroll = GetComponent<BackgroundScroll>();
            m_scroll.Initialize();
        }
        if (m_light == null) {
            m_light = GetComponent<SkyLightController>();
        }
        // This overwrites the field defaults: 19.5 / 7 ≈ 2.786 world units per second and 0.867 /
        // 7 ≈ 0.124 UV per second.
        m_worldSpeed = k_worldScreen / m_screenDuration;
        m_roadSpeed = k_uvOnScreen / m_screenDuration;
    }

    public float GetCurrentSpeed()
    {
        // For example, a multiplier of 1.5 gives 1.5 × 2.786 ≈ 4.18.
        return m_baseMulitplier * m_worldSpeed;
    }

    public void SetScrollSpeed( float multiplier )
    {
        SetScrollSpeed( multiplier, false );
    }
    public void SetScrollSpeed(float multiplier, bool isVan = false ){
        // The stored multiplier is what GetCurrentSpeed reports afterwards.
        m_baseMulitplier = multiplier;
        m_scroll.SetScrollSpeed( m_baseMulitplier * m_worldSpeed );
        m_light.SetScrollSpeed( m_baseMulitplier * m_roadSpeed );
    }
    [ContextMenu("day")]
    public void SetDayTime() {
        m_light.SetDayTime();
    }
    public void TransitionToDay(float a_duration) {
        m_light.TransistionToDay(a_duration);
    }
    [ContextMenu("night")]
    public void SetNightTime() {
        m_light.SetNightTime();
    }
    public void TransitionToNight(float a_duration) {
        m_light.TransitionToNight(a_duration);
    }

    public void StartTransistionToNextStage(float a_transitionTime) {
        StartCoroutine(Walk(a_transitionTime));
    }

    IEnumerator Walk(float a_transitionTime) {
        // A call made while a walk is running ends at once, so overlapping transitions are dropped
        // until the wait finishes.
        if(IsActive) {
            yield break;
        }
        IsActive = true;
        m_light.TransitionToNight(a_transitionTime);
        m_light.RoadScroll( m_roadSpeed, a_transitionTime);
        // Walk scrolls at the unscaled world speed, ignoring the stored multiplier.
        m_scroll.StartScroll(m_worldSpeed);
        yield return new WaitForSeconds(a_transitionTime);
        m_scroll.StopScroll();
        IsActive = false;
    }

    [ContextMenu("scroll")]
    void TestScroll() {
        m_scroll.StartScroll(m_worldSpeed);
        m_light.SetScrollSpeed(m_roadSpeed);
    }

    public void StartScroll(float a_multiplier) {
        m_baseMulitplier = a_multiplier;
        m_scroll.StartScroll(m_baseMulitplier * m_worldSpeed);
        m_light.SetScrollSpeed(m_baseMulitplier * m_roadSpeed);
    }

    [ContextMenu("stop")]
    public void StopScroll() {
        m_scroll.StopScroll();
        // Passing 0 halts the road scrolling handled by the light controller.
        m_light.SetScrollSpeed(0);
    }

    public void AttachNodeToRoad(Transform a_transform) {
        m_scroll.AttachNodeToRoad(a_transform);
    }

    public void ClearRodeNode() {
        m_scroll.ClearRodeNode();
    }

    public void SetLayerForGameplay( bool enabled ){
        m_scroll.SetLayerForGameplay( enabled );
    }
}

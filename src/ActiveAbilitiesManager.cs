using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Singleton that owns one ActiveAbilityData, one HUD button and one world effect per squad slot
/// added through AddActiveAbility.
/// </summary>
public class ActiveAbilitiesManager : MonoBehaviour {

    // Singleton instance
    private static ActiveAbilitiesManager _instance;
    /// <summary>
    /// Found lazily with FindObjectOfType on first access, so it is null when no instance exists in
    /// the scene.
    /// </summary>
    public static ActiveAbilitiesManager Instance { get  {
            if (_instance == null)
                _instance = GameObject.FindObjectOfType<ActiveAbilitiesManager>();
            return _instance;
    } }

    // Delegate for ability event
    public delegate void AbilityChanged(ActiveAbilityData a_data);
    // Event which is fired when ability is activated
    public event AbilityChanged OnActive;
    // Event which is fired when the ability finished
    public event AbilityChanged OnDeactive;

    // Button to use as a prefab
    public GameObject m_activeAbilityPrefab;

    // Colors for active and inactive states
    public Color m_activeColor;
    public Color m_inactiveColor;

    // Link to the popups
    private Dictionary<string, GameObject> m_popups;

    // slots transform
    private Transform m_slots;

    // Data on current targetable active
    private ActiveAbilityData m_touchActive;

    // List of active abilities to update
    private List<ActiveAbilityData> m_actives;

    private List<ActiveModStatPFX> m_amsPfx;

    // Timer text for when a touchable active is being used
    private Text m_touchTargetTimer;

    // Target area overlay
    private GameObject m_uiTargetArea;

    // world target area bounds
    public Vector3 m_worldBottomLeft;
    public Vector3 m_worldTopRight;

    /// <summary>
    /// Returns true when explosive bullet active is enabled
    /// </summary>
    public bool IsExplosiveBulletEnabled { get; set; }

    // Active explosive bonus from roof bonus.
    private float m_activeExplosiveBonus;

    public float GetActiveExplosiveBonus() {
        return m_activeExplosiveBonus;
    }

    /// <summary>
    /// Decreases a specified active ability
    /// </summary>
    /// <param name="a_slot"></param>
    /// <param name="a_duration"></param>
    public void AddCooldownBonus(int a_slot, float a_duration ) {
        // Every entry with a matching slot gets the bonus. An unknown slot changes nothing.
        foreach( ActiveAbilityData data in m_actives ) {
            if( data.m_slot == a_slot ) {
                data.AddCooldownBonus( a_duration );
            }
        }
    }

    /// <summary>
    /// Gets the defensive artifact bonus
    /// </summary>
    /// <returns></returns>
    public float GetActiveDurationBonus() {
        return VanArtifactManager.GetActiveDurationBonus();
    }

    /// <summary>
    /// The SpawnArea offset plus its transform position is the centre of the target rectangle.
    /// Example: position (2,1), area x=0, y=0, width 4, height 2 gives bottom-left (0,0) and
    /// top-right (4,2).
    /// </summary>
    void Awake()
    {
        // Get the spawn area for the ingame ability data
        SpawnArea area = transform.Find( "active_ability_data" ).GetComponentInChildren<SpawnArea>();

        // calculate bottom left and top right positions.
        Vector3 pos = new Vector3( area.area.x + area.transform.position.x, area.area.y + area.transform.position.y, 0.0f );
        Vector3 halfDim = 0.5f * new Vector3( area.area.width, area.area.height );

        m_worldBottomLeft = pos - halfDim;
        m_worldTopRight = pos + halfDim;

        // Find the target area
        if( m_uiTargetArea == null ) {
            m_uiTargetArea = GameObject.Find( "active_ability_target_area_ui" );
        }
        // Disable the raycast to prevent blocked input
        m_uiTargetArea.GetComponent<Image>().raycastTarget = false;

        // Set up the size of the target area
        RectTransform rTransform = m_uiTargetArea.GetComponent<RectTransform>();
        // Viewport points run from 0 to 1 like anchors, so the overlay matches the world rectangle
        // as seen by the main camera at Awake time. Later camera moves are not reflected.
        rTransform.anchorMin = Camera.main.WorldToViewportPoint( m_worldBottomLeft );
        rTransform.anchorMax = Camera.main.WorldToViewportPoint( m_worldTopRight );

        // Disable the target area
        m_uiTargetArea.SetActive( false );

        // Set up the touch timer
        Transform timeText = m_uiTargetArea.transform.Find( "Text" );
        // The Text child is optional. Without it, Update never writes the timer text.
        if( timeText ) {
            m_touchTargetTimer = timeText.GetComponent<Text>();
        }

        // Create the local data.
        if( m_actives == null ) {
            m_actives = new List<ActiveAbilityData>();
        }

        if (m_amsPfx == null) {
            m_amsPfx = new List<ActiveModStatPFX>();
        }

        // Read only once here, so later artifact changes are not picked up during this run.
        m_activeExplosiveBonus = VanArtifactManager.GetActiveExplosiveBonus();
    }

    void Update() {

        // ShowPopup requests a pause, so cooldown timers stop while a confirmation popup is open.
        if( GameplayStateManager.Instance.Paused ) {
            return;
        }

        if( !LocalPlayer.Instance.isOnRun ) {
            return;
        }

        for( int i = 0; i < m_actives.Count; i++ ) {
            m_actives[ i ].UpdateTimer( Time.deltaTime );
        }

        // Update touchable text
        if( m_touchActive != null && m_touchTargetTimer != null ) {
            // Remaining time is shown with one decimal, e.g. 3.46 becomes "3.5", and the remaining
            // targets go on the next line.
            m_touchTargetTimer.text = m_touchActive.TimeRemaining().ToString( "0.0" ) + Environment.NewLine + m_touchActive.TargetRemaining();
        }
    }

    /// <summary>
    /// Returns if a target for a touch active has been selected
    /// </summary>
    /// <returns></returns>
    public bool HasTargetableActive() {
        return m_touchActive != null;
    }

    /// <summary>
    /// Called when a global position has been selected
    /// </summary>
    /// <param name="a_point"></param>
    public void TargetAquired( Vector3 a_point ) {
        // Call only when HasTargetableActive is true. Touches outside the marked rectangle are
        // ignored.
        if (TouchInTargetArea(a_point)) {
            // Send the call to the data
            m_touchActive.TargetAcquired( a_point );
        }
    }

    /// <summary>
    /// Returns if the touch in within the area to be targeted
    /// </summary>
    /// <param name="a_worldPoint"></param>
    /// <returns></returns>
    public bool TouchInTargetArea( Vector3 a_worldPoint ) {

        // Bounds are inclusive and z is ignored.
        return a_worldPoint.x >= m_worldBottomLeft.x && a_worldPoint.x <= m_worldTopRight.x &&
               a_worldPoint.y >= m_worldBottomLeft.y && a_worldPoint.y <= m_worldTopRight.y;
    }

    /// <summary>
    /// Resets the ability data for use again.
    /// </summary>
    /// <param name="a_slot"></param>
    public void ActiveAbilityFinished( int a_slot ) {
        // Publish data back to the ui
        if ( OnDeactive != null )
        {
            foreach ( ActiveAbilityData data in m_actives )
            {
                if ( data.m_slot == a_slot ) {
                    OnDeactive( data );
                }
            }
        }

        // Stop the ability
        if( m_touchActive != null && m_touchActive.m_slot == a_slot ) {
            // The pending touch target is only cleared when it belongs to the slot that finished.
            m_touchActive = null;
            // Disable target area
            m_uiTargetArea.SetActive( false );
        }
    }

    /// <summary>
    /// Sets up the active ability information
    /// </summary>
    /// <param name="a_survivorID"></param>
    /// <param name="a_slot"></param>
    public void AddActiveAbility(string a_survivorID, int a_slot ) {
        
        // Set up the the slots.
        if( m_slots == null ) {
            // Slot parents are children of this object named by slot number.
            m_slots = GameObject.Find( "UI/In Game HUD/Abilities Bar/AbilityBar/Ability Slots" ).transform;
        }

        // Get the id
        string id = TuningManager.Instance.survivorTuning[a_survivorID].activeAbility;

        // Create local data
        ActiveAbilityData data = new ActiveAbilityData();
        data.Init( a_slot, id );

        // Add the data to the list
        if( m_actives == null ) {
            m_actives = new List<ActiveAbilityData>();
        }
        m_actives.Add( data );

        // Initialisation for mobile.
        if ( m_popups == null )
        {
            m_popups = new Dictionary<string, GameObject>();
        }
        if (m_popups == null)
        {
            m_popups = new Dictionary<string, GameObject>();
        }
        // Popups are filled once, on the first call. Each ability id must be one of these keys for
        // ShowPopup to find its popup.
        if ( m_popups.Count == 0 )
        {
            m_popups.Add( "frag", transform.Find( "frag_grenade_ability" ).gameObject );
            m_popups.Add( "bomb", transform.Find( "bomb_ability" ).gameObject );
            m_popups.Add( "airstrike", transform.Find( "airstrike_ability" ).gameObject );
            m_popups.Add( "flash", transform.Find( "flash_bang_ability" ).gameObject );
            m_popups.Add( "golden", transform.Find( "exploding_bullets_ability" ).gameObject );
            m_popups.Add( "energy", transform.Find( "energy_drink_ability" ).gameObject );
            m_popups.Add( "fast_reload", transform.Find( "faster_reload_ability" ).gameObject );
        }


        // Create and link the button
        GameObject button = GameObject.Instantiate( m_activeAbilityPrefab );

        ActiveAbilityButton ability = button.AddComponent<ActiveAbilityButton>();
        ability.Init(data);
        // Slot 2 is parented under the child named "2". Passing false keeps the prefab's local
        // layout instead of its world position.
        ability.transform.SetParent(m_slots.Find(string.Format("{0}", a_slot)), false);

        Button buttonComp = button.GetComponent<Button>();
        buttonComp.onClick.AddListener( () =>
        {
            SoundManager.Instance.PlaySFX( SFXEvent.Active_Ability );
            TransistionEditor.Instance.ButtonPressed(button);
            ability.OnClick();
        } );

        // Link the ability button
        OnActive += ability.SetActive;
        OnDeactive += ability.SetFinished;

        // Set up the world particles

        // Get the ability
        Transform abilityTemplate = transform.Find( "active_ability_data" ).transform.Find( "active_" + data.m_id );

        // Copy the data
        Transform abilityTransform = GameObject.Instantiate( abilityTemplate );

        // Get world information, copy ...
        ActivePFX abilityPFX = abilityTransform.GetComponent<ActivePFX>();

        // Only effects that carry an ActiveModStatPFX are tracked for clean-up in
        // StopActiveAbilities.
        ActiveModStatPFX modStatPfx = abilityPFX.GetComponent<ActiveModStatPFX>();

        if (m_amsPfx == null) {
            m_amsPfx = new List<ActiveModStatPFX>();
        }

        if (modStatPfx != null) {
            m_amsPfx.Add(modStatPfx);
        }

        // Set the data for the world items
        abilityPFX.Init( data );

    }

    /// <summary>
    /// Will fire the appropriate event to make the ability active or by pass
    /// blocking operations pending on having to target something.
    /// </summary>
    /// <param name="a_data"></param>
    private void SetActive( ActiveAbilityData a_data)
    {
        // Confirm the ability to fire
        if ( a_data.IsTargetable )
        {
            // Store the data
            m_touchActive = a_data;

            // Disable target area, until PFX is visible
            m_uiTargetArea.SetActive( false );

            // Set the update text
            if( m_touchTargetTimer != null ) {
                m_touchTargetTimer.text = a_data.TimeRemaining().ToString() + Environment.NewLine + a_data.TargetRemaining();
            }
        }

        // Fire the local event
        a_data.Activate();

        // Track the event
        if( OnActive != null )
        {
            // Subscribers are notified only after Activate has run on the data.
            OnActive( a_data );
        }
    }

    /// <summary>
    /// Requests that an active ability is to be activated.
    /// </summary>
    /// <param name="a_data"></param>
    public void RequestActiveAbility(ActiveAbilityData a_data)
    {

        // Check to see if mobile popup is active.
        if ( UIManager.Instance.IsPopupActive())
        {
            // No new request is accepted while any popup is showing, so confirmation popups never
            // stack.
            return;
        }

        // A targetable ability goes straight to confirmation when no touch target is pending.
        if ( a_data.IsTargetable && !HasTargetableActive() )
        {
            // We can activate this ability as we do not have an active piece of the same time and cool-down.
            StartCoroutine(ShowPopup(a_data));
        }
        else
        {
            
            // Check the ability id against any current active ids with the same time
            bool noDuplicateActive = true;
            // The popup is shown unless another slot already has the same ability id in the Active
            // state.
            foreach (ActiveAbilityData data in m_actives)
            {
                // Looking for the same ability, by id and not already used by the same slot
                if (data.GetStatus() == ActiveStatus.Active && data.m_slot != a_data.m_slot && data.m_id == a_data.m_id)
                {
                    noDuplicateActive = false;
                    break;
                }
            }
            if (noDuplicateActive)
            {
                StartCoroutine(ShowPopup(a_data));
            }
            
        }
    }

    /// <summary>
    /// Only Active abilities are deactivated, but lingering particles are cleared on every tracked
    /// effect.
    /// </summary>
    public void StopActiveAbilities() {
        foreach ( ActiveAbilityData data in m_actives) {
            if ( data.GetStatus () == ActiveStatus.Active) {
                data.DeActivate();
            }
        }

        foreach( ActiveModStatPFX pfx in m_amsPfx ) {
            pfx.RemoveCurrentParticles();
        }
    }

    /// <summary>
    /// Order matters. The popup is shown, the game paused, the popup awaited, the ability consumed
    /// and activated, and only then is play resumed. Activation therefore happens while timers are
    /// frozen.
    /// </summary>
    private IEnumerator ShowPopup( ActiveAbilityData a_data)
    {
        if ( a_data != null )
        {
            // Send down the chain.
            UIManager.Instance.ShowActiveAbility( m_popups[ a_data.m_id ] );

            GameplayStateManager.Instance.RequestPause();
            // Wait for it to finish
            while ( UIManager.Instance.IsPopupActive() )
            {
                // Waits one frame at a time. Coroutines keep running even though Update returns
                // early while paused.
                yield return null;
            }

            // The slot doubles as the index into the local team, so it must be a valid team index.
            LocalPlayer.Instance.team[a_data.m_slot].active.UseLocal();
            SetActive( a_data );

            AndroidBackButton.Instance.Register_Pause();
            GameplayStateManager.Instance.RequestResume();

        }
        else
        {
            Debug.LogError( "No Active Ability found for " );
        }
    }

    /// <summary>
    /// Resets every ability's cooldown regardless of its current status.
    /// </summary>
    public void ResetCooldowns() {
        foreach (ActiveAbilityData data in m_actives)
        {
            data.ResetCooldown();
        }
    }
}

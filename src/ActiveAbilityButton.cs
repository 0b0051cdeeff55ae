/*
 * Drives one active-ability button on the HUD from an ActiveAbilityData. Init binds the data and
 * icon, and Init and OnEnable both refresh the rank and lock labels from the local player's
 * survivor for that slot. LateUpdate repaints the timer fill, colours and countdown text on each
 * unpaused frame from the data's status. OnClick forwards a press to ActiveAbilitiesManager.
 * SetActive and SetFinished track another slot's running ability in m_other, and while it is set
 * the button is drawn blocked and cannot be pressed.
 */
using System.Text;

using UnityEngine;
using UnityEngine.UI;

public class ActiveAbilityButton : MonoBehaviour {
    ActiveAbilityData m_data;

    /// <summary>
    /// Another slot's ability that currently blocks this one. SetActive sets it, and SetFinished
    /// clears it when that same slot finishes.
    /// </summary>
    ActiveAbilityData m_other;

    /// <summary>
    ///  UI elements 
    /// </summary>
    Image m_abilityTimer;
    Image m_backgroundImage;
    Text m_timerText;
    Text m_abilityLevel;
    Text m_abilityUnlockLevel;


    Button m_button;

    GameObject m_tutorialArrow;

    Animator m_buttonAnimator;

    /// <summary>
    /// Copied from the survivor in SetLockState. LateUpdate only makes the button clickable when
    /// this is true and the status is Ready.
    /// </summary>
    bool m_bIsUnlocked;

    [HideInInspector]
    public Color m_activeCol;
    [HideInInspector]
    public Color m_backgroundCol;

    /// <summary>
    /// Cleared and reused for the cooldown label, so formatting does not build a new builder each
    /// time; a capacity of 10 fits "mm:ss".
    /// </summary>
    private StringBuilder m_buffer = new StringBuilder(10);

#region MonoBehaviour
    void Awake() {
        m_button = gameObject.GetComponent<Button>();
        // Starts disabled, and LateUpdate is the only place that turns interactivity back on.
        m_button.interactable = false;

        // Children are looked up by exact name, so the prefab must contain every one of them
        // before Awake runs.
        m_backgroundImage = transform.Find("Ability_Background").GetComponent<Image>();
        m_abilityTimer = transform.Find("Ability_Timer").GetComponent<Image>();
        m_abilityTimer.fillAmount = 0;
        m_abilityTimer.fillClockwise = true;
        m_timerText = transform.Find("Ability_Text").GetComponent<Text>();
        m_timerText.gameObject.SetActive(false);
        m_abilityUnlockLevel = transform.Find("Ability_UnlockText").GetComponent<Text>();
        m_abilityUnlockLevel.gameObject.SetActive(false);

        m_abilityLevel = transform.Find("Button/Text").GetComponent<Text>();

        m_tutorialArrow = transform.Find("Arrow").gameObject;

        m_buttonAnimator = GetComponent<Animator>();

        // Colours are read from the manager singleton, so that manager must already exist when
        // this Awake runs.
        m_activeCol = ActiveAbilitiesManager.Instance.m_activeColor;
        m_backgroundCol = ActiveAbilitiesManager.Instance.m_inactiveColor;

        m_abilityTimer.color = m_activeCol;
        m_backgroundImage.color = m_backgroundCol;
    }

    /// <summary>
    /// Init can run after Awake and OnEnable, so SetLevel and SetLockState are called again here once data exists.
    /// </summary>
    public void Init(ActiveAbilityData a_data) {
        m_data = a_data;

        var image = transform.Find("Ability_Icon").GetComponent<Image>();
        image.sprite = ItemIconFinder.Instance.GetActiveAbilityIconById(m_data.m_id);

        SetLevel();
        SetLockState();
    }

    void OnEnable() {
        SetLevel();
        SetLockState();
    }

    void SetLockState() {
        // Skipped until both the label and the data exist. That is why Init repeats the call after
        // an OnEnable that ran without data.
        if (m_abilityLevel && m_data != null) {
            // team is indexed by the ability's slot, and that entry's id selects the survivor
            // record.
            SurvivorInfo survivor = LocalPlayer.Instance.survivors[LocalPlayer.Instance.team[m_data.m_slot].id];

            m_abilityUnlockLevel.text = "UNLOCK AT RANK " + survivor.activeAbilityUnlockLevel;
            m_abilityUnlockLevel.gameObject.SetActive(!survivor.unlockedActiveAbility);

            m_bIsUnlocked = survivor.unlockedActiveAbility;
        }
    }

    void SetLevel() {
        if (m_abilityLevel && m_data != null) {
            int lvl = LocalPlayer.Instance.survivors[LocalPlayer.Instance.team[m_data.m_slot].id].active.skill.currentLvl;
            // Level is stored zero-based and shown one-based. The badge is hidden at level 0, so a
            // level-0 ability shows no number.
            m_abilityLevel.text = (lvl + 1).ToString();

            m_abilityLevel.transform.parent.gameObject.SetActive(lvl > 0);
        }        
    }

    void LateUpdate() {
        // Nothing is redrawn while paused, so the last drawn state stays on screen.
        if (m_data == null || GameplayStateManager.Instance.Paused) {
            return;
        }

        // Blocked look: black timer on a white background, an empty fill, no text and not
        // clickable. The status switch is skipped entirely.
        if (m_other != null) {
            m_abilityTimer.color = Color.black;
            m_backgroundImage.color = Color.white;
            m_abilityTimer.fillAmount = 0;
            m_timerText.gameObject.SetActive(false);
            m_button.interactable = false;
            return;
        }

        switch (m_data.GetStatus()) {
            case ActiveStatus.Active:                
                m_abilityTimer.color = m_backgroundCol;
                m_backgroundImage.color = m_activeCol;
                // The active counter runs from the duration down to zero, so 1 - Timer01 fills
                // from empty to full while the ability runs.
                m_abilityTimer.fillAmount = (1 - m_data.Timer01());
                m_timerText.gameObject.SetActive(false);
                break;
            case ActiveStatus.Cooldown:
                // The label is rebuilt only when the whole-second value changes; for example,
                // 125.7 s truncates to 125 and shows "02:05". Because m_previous starts at 0, a
                // first value of 0 leaves the text untouched.
                int second = (int) m_data.TimeRemaining();
                if (m_previous != second) {
                    m_previous = second;

                    int min = second / 60;
                    int sec = second % 60;

                    m_buffer.Length = 0;
                    m_buffer.AppendFormat("{0:00}", min);
                    m_buffer.Append(":");
                    m_buffer.AppendFormat("{0:00}", sec);

                    m_timerText.text = m_buffer.ToString();
                    m_timerText.gameObject.SetActive(true);
                }

                m_abilityTimer.color = m_backgroundCol;
                m_backgroundImage.color = m_activeCol;
                // During cooldown the fill shows the remaining fraction, so it shrinks to empty.
                m_abilityTimer.fillAmount = m_data.Timer01();
                break;
            case ActiveStatus.Ready:
                m_abilityTimer.color = m_activeCol;
                m_backgroundImage.color = m_backgroundCol;
                m_abilityTimer.fillAmount = 1f;
                m_timerText.gameObject.SetActive(false);
                break;
        }

        bool isReady = m_data.GetStatus() == ActiveStatus.Ready;
        m_button.interactable = isReady && m_bIsUnlocked;
    }

    public void OnClick() {
        // The press is reported before the pause check, so presses made while paused are still
        // recorded.
        GameAppStateManager.Instance.m_gameEvent.ButtonPressed(GameEvent.Button.UseActive);
        if (GameplayStateManager.Instance.Paused) {
            return;
        }

        if (m_buttonAnimator) {
            m_buttonAnimator.SetTrigger("pressed");
        }
        AndroidBackButton.Instance.Register_Flashing_Prompt_Unavailable();
        ActiveAbilitiesManager.Instance.RequestActiveAbility(m_data);

        MessengerManager.OnAbilityPressed(m_data.m_slot, m_data.m_id);
    }

    /// <summary>
    /// Last whole-second value written to the cooldown label; starts at 0.
    /// </summary>
    int m_previous = 0;
#endregion

    public void SetActive(ActiveAbilityData a_data) {
        // An ability in this button's own slot never blocks it.
        if (m_data.m_slot == a_data.m_slot) {
            return;
        }

        // Blocks this button when the other ability has the same id, or when both use touch
        // targeting.
        if (m_data.m_id == a_data.m_id || (m_data.IsTargetable && a_data.IsTargetable)) {
            m_other = a_data;
        }
    }

    public void SetFinished(ActiveAbilityData a_data) {
        // Only the slot that set m_other can clear it.
        if (m_other != null && m_other.m_slot == a_data.m_slot) {
            m_other = null;
        }
    }
}

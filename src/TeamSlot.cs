/*
 * Drop target for one team slot. When a dragged CharacterSelectButton's icon enters the slot, the
 * icon is taken, hidden and handed to the parent SurvivorTeamSelect; RemoveIcon undoes this.
 * CurrentIcon raises OnIconChanged only when its value actually changes, and m_arrow is shown only
 * while the slot is empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TeamSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public delegate void IconChangedAction();
    public event IconChangedAction OnIconChanged;

    CharacterIcon m_currentIcon = null;
    public CharacterIcon CurrentIcon
    {
        get
        {
            return m_currentIcon;
        }
        set
        {
            if (m_currentIcon != value)
            {
                m_currentIcon = value;
                if (OnIconChanged != null)
                {
                    OnIconChanged();
                }
            }
        }
    }

    /// <summary>
    /// Optional hint arrow, null-checked at each use.
    /// </summary>
    public GameObject m_arrow = null;
    // Use this for initialization
    void Start()
    {
        if (m_arrow != null)
            m_arrow.SetActive(true);
    }

    public void AddIcon(GameObject a_icon)
    {
        CurrentIcon = a_icon.GetComponent<CharacterIcon>();
        a_icon.SetActive(false);
        // CurrentIcon is assigned first because its SurvivorID is read here.
        GetComponentInParent<SurvivorTeamSelect>().SetSurvivor(CurrentIcon.SurvivorID);

        if (m_arrow != null)
            m_arrow.SetActive(false);
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Team_Select_Screen_Survivor_Select);
    }

    public void RemoveIcon()
    {
        GetComponentInParent<SurvivorTeamSelect>().ClearSurvivor();
        // The icon is restored to unit scale and its button is reset before the slot releases it.
        CurrentIcon.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        CurrentIcon.GetComponent<CharacterIcon>().ParentButton.Reset();
        CurrentIcon.CurrentSlot = null;
        CurrentIcon = null;

        if (m_arrow != null)
            m_arrow.SetActive(true);
        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Team_Select_Screen_Survivor_Unselect);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        HandlePointerEvent(eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    void HandlePointerEvent(PointerEventData eventData)
    {
        // With exactly one completed run, every slot but the first ignores drops until the team
        // has at least one member.
        if (LocalPlayer.Instance.runsCompleted == 1 && transform.parent.GetSiblingIndex() != 0 &&
            TeamBuilder.Instance.GetCurrentCount() < 1)
            return;

        if (CurrentIcon == null && eventData.pointerDrag != null)
        {
            CharacterSelectButton button = eventData.pointerDrag.GetComponent<CharacterSelectButton>();
            if (button != null)
            {
                GameObject icon = eventData.pointerDrag.GetComponent<CharacterSelectButton>().DragIcon;
                if (icon != null)
                {
                    // The event's drag object becomes this slot before the icon is added.
                    eventData.pointerDrag = this.gameObject;
                    AddIcon(icon);
                }
            }
        }
    }
}

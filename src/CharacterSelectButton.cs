/*
 * Handles taps and drags on one survivor button in team selection. A steep enough drag on an
 * unlocked, interactable button spawns a dimmed-source clone (DragIcon) that follows the pointer.
 * On release, a coroutine slides the clone back to the button, destroys it and restores the
 * button. Taps, flat swipes and input on locked or busy buttons are handed to the first other
 * hovered object that implements the matching handler. canInteract is the shared flag: it is
 * cleared when a drag starts and set again by Reset or when the return animation finishes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.UI;

public class CharacterSelectButton : SurvivorButtonIcon, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public GameObject DragIcon { get; set; }
    /// <summary>
    /// Cleared while a DragIcon exists and set again when it is removed, so a second drag cannot
    /// start on the same button meanwhile.
    /// </summary>
    public bool canInteract { get; set; }

    private EventTrigger m_trigger;
    /// <summary>
    /// Degrees from horizontal. Drags closer than this to either horizontal direction are not
    /// treated as picking up the survivor.
    /// </summary>
    private float swipeAngle = 15f;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Ignores the click that the event system reports at the end of a drag.
        if (eventData.dragging)
            return;

        if (!canInteract)
        {
            // Passes the click to the first other hovered object with a click handler. pointerDrag
            // is pointed at it so later events go there too.
            foreach (GameObject hoveredObj in eventData.hovered)
            {
                if (hoveredObj != this.gameObject)
                {
                    IPointerClickHandler handler = hoveredObj.GetComponent<IPointerClickHandler>();
                    if (handler != null)
                    {
                        eventData.pointerDrag = hoveredObj;
                        handler.OnPointerClick(eventData);
                        break;
                    }
                }
            }
        }
        else
        {
            // Opening the upgrades screen from here needs more than one completed run; otherwise
            // the tap does nothing.
            if (LocalPlayer.Instance.runsCompleted > 1)
            {
                OpenFrontEndScreen.Instance.OpenSurvivorUpgradesScreen(m_survivorID);
                OnClick();
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Remove this, we only use our own variable to determine drag.
        eventData.pointerDrag = null;

        Vector2 mouseDown = eventData.pressPosition;
        Vector2 mouseUp = eventData.position;
        Vector2 dir = mouseUp - mouseDown;
        dir.Normalize();

        // Vector2.Angle is unsigned (0 to 180), so up and down drags are treated alike. For
        // example, direction (1, 0.1) gives about 5.7°, below 15, so it is forwarded. Direction
        // (0.3, 1) gives about 73°, so the survivor is picked up.
        float angle = Vector2.Angle(Vector2.right, dir);
        if (!Unlocked || !canInteract || angle < swipeAngle || angle > 180f - swipeAngle)
        {
            foreach (GameObject hoveredObj in eventData.hovered)
            {
                if (hoveredObj != this.gameObject)
                {
                    IBeginDragHandler handler = hoveredObj.GetComponent<IBeginDragHandler>();
                    if (handler != null)
                    {
                        eventData.pointerDrag = hoveredObj;
                        handler.OnBeginDrag(eventData);
                        break;
                    }
                }
            }
        }
        else
        {
            if (Unlocked && canInteract)
            {
                // Claiming pointerDrag makes OnDrag and OnEndDrag on this component receive the
                // rest of the gesture.
                eventData.pointerDrag = this.gameObject;

                if (m_arrow != null && TutorialManager.Instance.IsTeamSelectTutorial)
                {
                    m_arrow.SetActive(false);
                }

                CreateTeamIcon(eventData.position);
                canInteract = false;
            
                Image[] images = this.gameObject.GetComponentsInChildren<Image>();                
                foreach (var image in images)
                {
                    // Greys the original button to 40% brightness while its copy is being dragged.
                    // Reset and MoveBackTowardsOrgin restore white.
                    image.color = new Color(0.4f, 0.4f, 0.4f, 1f);
                }
            }
        }
    }

    /// <summary>
    /// Builds the DragIcon by cloning this button. Its anchors are centred, and it is reparented to
    /// the canvas keeping its world position. It gets its own sorting canvas on "ui_front_end" so
    /// it draws above the other UI.
    /// </summary>
    public void CreateTeamIcon(Vector2 a_pos)
    {
        Canvas canvas = this.gameObject.GetComponentInParent<Canvas>();
        DragIcon = GameObject.Instantiate(this.gameObject);

        DragIcon.GetComponent<RectTransform>().SetParent(gameObject.transform.parent, false);
        DragIcon.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
        DragIcon.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
        DragIcon.GetComponent<RectTransform>().SetParent(canvas.transform, true);

        Canvas _Icon_Canvas = DragIcon.AddComponent<Canvas>();
        _Icon_Canvas.overrideSorting = true;
        _Icon_Canvas.sortingLayerName = "ui_front_end";
        
        // Keeps the Team Select tag aligned with the finger after the team order is re-arranged.
        Vector2 localPoint;
        // Converts the pointer's screen position into canvas-local space using the canvas camera,
        // then back to world space, so the icon sits under the pointer.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, a_pos, canvas.worldCamera, out localPoint);
        DragIcon.transform.position = canvas.transform.TransformPoint(localPoint);

        // Put the character's tag on top
        DragIcon.GetComponent<RectTransform>().SetParent(canvas.transform.Find("SurvivorIcons"), false);

        // The clone must not keep this drag logic. A CharacterIcon linked back to this button
        // takes its place.
        Destroy(DragIcon.GetComponent<CharacterSelectButton>());

        CharacterIcon _Icon_Button = DragIcon.AddComponent<CharacterIcon>();
        _Icon_Button.ParentButton = this;
        _Icon_Button.SurvivorID = m_survivorID;

        CanvasGroup _canvasGroup = DragIcon.AddComponent<CanvasGroup>();
        // Lets raycasts pass through the icon to whatever lies below the pointer while it is
        // dragged.
        _canvasGroup.blocksRaycasts = false;
    }

    public void Reset()
    {
        Destroy(DragIcon);
        DragIcon = null;
        // Locked survivors stay non-interactable after a reset.
        if (Unlocked)
        {
            canInteract = true;
        }

        Image[] images = this.gameObject.GetComponentsInChildren<Image>();
        foreach (var image in images)
        {
            image.color = Color.white;
        }
    }

    public void OnDrag(PointerEventData eventData) 
    {
        // Only an unlocked button can have created a DragIcon, so locked buttons skip the move.
        if (!Unlocked)
        {
            return;
        }

        Canvas canvas = this.gameObject.GetComponentInParent<Canvas>();
        Vector2 newPosition;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, eventData.position, canvas.worldCamera, out newPosition);

        DragIcon.transform.position = canvas.transform.TransformPoint(newPosition);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!Unlocked)
        {
            return;
        }

        Debug.Log("End Drag: " + eventData.position);
        StartCoroutine("MoveBackTowardsOrgin");
    }

    /// <summary>
    /// Slides the DragIcon back to this button's centre, expressed in canvas-local space. Speed
    /// starts at 1000 units per second and rises by 10000 per second each frame. At 60 fps the
    /// first frame moves about 16.7 units, and speed becomes about 1167. Within 0.1 units the icon
    /// is destroyed and the button is restored.
    /// </summary>
    private IEnumerator MoveBackTowardsOrgin()
    {
        Canvas canvas = this.gameObject.GetComponentInParent<Canvas>();

        RectTransform rectTrans = this.gameObject.GetComponent<RectTransform>();
        Vector2 worldPos = rectTrans.TransformPoint(rectTrans.rect.center);
        Vector2 targetPos = canvas.transform.InverseTransformPoint(worldPos);

        float speed = 1000;
        RectTransform survivorRec = DragIcon.GetComponent<RectTransform>();
        bool atTarget = false;
        while (!atTarget)
        {
            float distance = speed * Time.deltaTime;
            Vector2 newPos = Vector2.MoveTowards(survivorRec.anchoredPosition, targetPos, distance);
            survivorRec.anchoredPosition = newPos;

            if (Vector2.Distance(newPos, targetPos) < 0.1f)
            {
                Destroy(DragIcon);
                DragIcon = null;

                canInteract = true;

                Image[] images = this.gameObject.GetComponentsInChildren<Image>();
                foreach (var image in images)
                {
                    image.color = Color.white;
                }

                // The tutorial arrow is shown again only on the survivor that the team-select
                // tutorial expects as leader.
                if (m_arrow != null && TutorialManager.Instance.IsTeamSelectTutorial && TutorialManager.Instance.TeamSelectLeader == m_survivorID)
                {
                    m_arrow.SetActive(true);
                }

                atTarget = true;
            }
            else
            {
                speed += 10000 * Time.deltaTime;
                yield return null;
            }
        }
    }
}

/*
 * Starts a drag on this icon but hands it to CurrentSlot's object: the icon stops blocking
 * raycasts, and pointerDrag becomes the slot, which then receives the following drag events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterIcon : MonoBehaviour, IBeginDragHandler, IDragHandler {
    public CharacterSelectButton ParentButton {
        get;
        set;
    }

    public TeamSlot CurrentSlot {
        get;
        set;
    }

    public string SurvivorID {
        get;
        set;
    }

    public void OnBeginDrag(PointerEventData eventData) {
        CanvasGroup group = gameObject.AddComponent<CanvasGroup>();
        group.blocksRaycasts = false;
        eventData.pointerDrag = this.CurrentSlot.gameObject;
    }

    public void OnDrag(PointerEventData eventData) {

    }
}

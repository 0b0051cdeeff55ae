/*
 * Sizes a UI card slot for the device and fills in its count and "new" labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrateCardUI : MonoBehaviour
{
    private Text m_count;
    private Text m_new;

    void Awake()
    {
        Vector2 sizeDefault = new Vector2(150, 200);
        Vector2 sizeIPad = new Vector2(130, 180);

        // iPad layouts use 130×180 and all other devices use 150×200.
        Vector2 sizeOfRect = TransistionEditor.Instance.IsIPad ? sizeIPad : sizeDefault;

        RectTransform rect = GetComponent<RectTransform>();
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sizeOfRect.x);
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sizeOfRect.y);
    }

    public void SetText(int count, bool unlocked)
    {
        // The child labels are looked up again on every call. A count of 5 shows "x5", and "NEW"
        // appears only for unlocked cards.
        m_count = transform.Find("count").GetComponent<Text>();
        m_count.text = "x" + count;

        m_new = transform.Find("new").GetComponent<Text>();
        m_new.text = unlocked ? "NEW" : string.Empty;
    }
}

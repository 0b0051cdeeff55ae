/*
 * Controls the shared tutorial modal. Awake caches child transforms by fixed paths. The public
 * methods place the main panel, fill its message and button labels from the text table, and show
 * or hide an arrow and a background overlay. The handler set by SetButton is kept until it is
 * replaced. It runs from OnClickDismiss once the screen has deactivated itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialScreen : MonoBehaviour 
{
    Transform m_mainPanel;
    Transform m_messagePanel;
    RectTransform m_messageRect;
    Transform m_arrow;
    Transform m_button;
    
    ButtonPressedHandler m_handler;

    Transform m_overlay = null;

    void Awake()
    {
        m_mainPanel = transform.Find("Main Panel");
        m_messagePanel = transform.Find("Main Panel/MessageText");
        m_messageRect = transform.Find("Main Panel/MessageText").GetComponent<RectTransform>();
        m_arrow = transform.Find("Arrow");
        m_button = transform.Find("Main Panel/CancelButton");
        m_overlay = transform.Find("Background Overlay");
    }

    void OnDisable()
    {
        // Every time the screen is disabled the overlay is hidden too, so callers that want it
        // must call SetOverlay(true) again after reactivating.
        SetOverlay(false);
    }

    public void SetOverlay(bool enable)
    {
        m_overlay.gameObject.SetActive(enable);
    }

    public void SetMessage(string messageKey, float x, float y)
    {
        m_mainPanel.gameObject.SetActive(true);
        RectTransform rect = m_mainPanel.GetComponent<RectTransform>();
        Vector2 pos = rect.anchoredPosition;
        pos.x = x;
        pos.y = y;
        rect.anchoredPosition = pos;
        
        m_messagePanel.GetComponent<Text>().text = TextTableManager.Instance.GetText(messageKey, string.Empty);
    }

    public void HidePanel()
    {
        m_mainPanel.gameObject.SetActive(false);
    }

    public void SetButton(string buttonKey, ButtonPressedHandler a_handler = null)
    {
        // Raises the message's bottom anchor to 0.3 of the panel to make room for the button.
        // HideButton sets it back to 0 so the text fills the panel.
        Vector2 anchorMin = m_messageRect.anchorMin;
        anchorMin.y = 0.3f;
        m_messageRect.anchorMin = anchorMin;

        m_button.gameObject.SetActive(true);
        m_button.GetComponentInChildren<Text>().text = TextTableManager.Instance.GetText(buttonKey, string.Empty);
        // Passing no handler clears any earlier one, so a later dismiss only hides the screen.
        m_handler = a_handler;
    }

    public void HideButton()
    {
        Vector2 anchorMin = m_messageRect.anchorMin;
        anchorMin.y = 0f;
        m_messageRect.anchorMin = anchorMin;

        m_button.gameObject.SetActive(false);
    }

    public void ShowArrow(float x, float y, float rotZ, float offsetZ = 0f, float rotX = 0f)
    {
        m_arrow.gameObject.SetActive(true);
        m_arrow.GetComponent<PositionAffector>().offsetAngle = offsetZ;
        RectTransform rect = m_arrow.GetComponent<RectTransform>();
        Vector2 pos = rect.anchoredPosition;
        pos.x = x;
        pos.y = y;
        rect.anchoredPosition = pos;

        // The Z rotation is reduced by rotX. For example, ShowArrow(340, 195, 316, 0, 180) gives
        // Euler(180, 0, 136).
        rect.rotation = Quaternion.Euler(rotX, 0, rotZ - rotX);
        m_arrow.GetComponent<PositionAffector>().ShowArrow();
    }

    public void HideArrow()
    {
        m_arrow.gameObject.SetActive(false);
    }

    public void OnClickDismiss()
    {
        SetOverlay(false);
        gameObject.SetActive(false);
        // The handler runs after the screen is deactivated, so a handler that shows the next
        // message by reactivating it is not undone.
        if (m_handler != null)
        {
            m_handler();
        }
    }
}

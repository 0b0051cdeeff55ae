/*
 * Scales a UI element in each time it is enabled. Its first Initialize records the RectTransform
 * local scale, and each Show attaches a self-removing Vector2Transition whose keyframes, built
 * from that scale and the inherited m_delay, drive localScale. Hide just deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleIn : UITransitionAnimBase
{
    private Vector2Transition m_transisition;
    private Vector2 m_originalScale;

    private void OnEnable()
    {
        Show();
    }

    protected override void Initialize()
    {
        if (!this.m_initialized)
        {
            base.Initialize();

            m_originalScale = gameObject.GetComponent<RectTransform>().localScale;

            m_initialized = true;
        }
    }

    [ContextMenu("Show")]
    public override void Show()
    {
        if (!m_initialized)
            Initialize();

        gameObject.SetActive(true);

        if (gameObject.activeInHierarchy)
        {
            m_transisition = gameObject.AddComponent<Vector2Transition>();
            // The Vector2 value is assigned to the Vector3 localScale, so z becomes 0 on every
            // frame of the animation.
            m_transisition.keyframes = TransistionEditor.Instance.CreateUIElementAnim(m_originalScale, m_delay);
            m_transisition.DoRemoveOnFinish();
            m_transisition.DoStartTransition((value) =>
            {
                gameObject.GetComponent<RectTransform>().localScale = value;
            }
            );
        }
    }

    [ContextMenu("Hide")]
    public override void Hide()
    {
        gameObject.SetActive(false);
    }
}

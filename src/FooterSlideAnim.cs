/*
 * Slides a UI element up into place each time it is enabled, by animating its RectTransform
 * anchored position with a Vector2Transition component whose keyframes come from
 * TransistionEditor.Instance. Initialize runs once and records the starting anchored position
 * (plus a point 1000 units below it), and each Show adds a fresh transition that removes itself
 * when finished. Hide only deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;


public class FooterSlideAnim : UITransitionAnimBase
{
    protected Vector2Transition m_transisitionIn;
    protected Vector2 m_inactivePosition;
    protected Vector2 m_originalPosition;

    public float m_delayTime = 0.0f;

    private void OnEnable()
    {
        Show();
    }

    protected override void Initialize()
    {
        if (!this.m_initialized)
        {
            base.Initialize();

            // Captured only on the first Initialize, so every later Show animates toward this same
            // position even if the layout moved it since.
            m_originalPosition = gameObject.GetComponent<RectTransform>().anchoredPosition;
            m_inactivePosition = m_originalPosition;
            m_inactivePosition.y -= 1000.0f;

            m_initialized = true;
        }
    }

    [ContextMenu("Show")]
    public override void Show()
    {
        if (!m_initialized)
            Initialize();

        gameObject.SetActive(true);

        // SetActive(true) does not make the object active when a parent is inactive, and then no
        // transition is added.
        if (gameObject.activeInHierarchy)
        {
            m_transisitionIn = gameObject.AddComponent<Vector2Transition>();
            m_transisitionIn.keyframes = TransistionEditor.Instance.CreateFooterEnterAnim(m_originalPosition, m_delayTime);
            m_transisitionIn.DoRemoveOnFinish();
            m_transisitionIn.DoStartTransition((value) =>
            {
                gameObject.GetComponent<RectTransform>().anchoredPosition = value;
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

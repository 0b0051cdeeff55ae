/*
 * Slides a UI element in with a keyframed bounce and snaps it out of view. Initialize runs once:
 * it pins the rect and reads the hidden position, the final position and a stagger from the
 * enter-animation keyframes. Show attaches a self-removing Vector2Transition that drives
 * anchoredPosition, Hide jumps to the hidden position, and OnDisable snaps to whichever end state
 * the last Show or Hide chose.
 */
using UnityEngine;

public class BounceIn : UITransitionAnimBase 
{
	Vector2Transition m_transisitionIn;
	Vector2 m_hiddenPosition;
	Vector2 m_originalPosition;
	Vector2 m_finalPosition;
	float m_timeOffset;

	bool m_isActive;

	protected override void Initialize()
	{	
		if(!m_initialized)
		{
			base.Initialize();

			m_originalPosition = gameObject.GetComponentInParent<RectTransform>().anchoredPosition;
			// Pins the rect at half its width to the right and half its height down, so a 200×100
			// rect ends at (100, -50).
			m_originalPosition.x = 0.5f * gameObject.GetComponent<RectTransform>().rect.width;
			m_originalPosition.y = -0.5f *  gameObject.GetComponent<RectTransform>().rect.height;
			gameObject.GetComponentInParent<RectTransform>().anchoredPosition = m_originalPosition;
			
			Transition<Vector2>.Keyframe<Vector2>[] frames = TransistionEditor.Instance.CreateSurvivorFrameEnterAnim(m_originalPosition, 0);
			m_hiddenPosition = frames[0].m_value;
			// The hidden position is the enter animation's first position pushed 1000 units
			// further down.
			m_hiddenPosition.y -= 1000;
			m_finalPosition = frames[frames.Length-1].m_value;
			m_timeOffset = 0.2f * transform.parent.GetSiblingIndex();
			m_initialized = true;
		}
	}

	public void SetFrame() {
		Initialize();
	}

	void OnDisable ()
	{
		gameObject.GetComponent<RectTransform>().anchoredPosition = m_isActive ? m_finalPosition : m_hiddenPosition;
	}

	[ContextMenu("Show")]
	public override void Show()
	{	
		if (!m_initialized) 
			Initialize();

		if(!m_isActive && gameObject.activeInHierarchy)
		{
			m_isActive = true;
			m_transisitionIn = gameObject.AddComponent<Vector2Transition>();
			
			m_transisitionIn.keyframes = TransistionEditor.Instance.CreateSurvivorFrameEnterAnim(m_originalPosition, m_timeOffset);
			m_transisitionIn.DoRemoveOnFinish();
			m_transisitionIn.DoStartTransition((Vector2 value)=>
			{
				gameObject.GetComponent<RectTransform>().anchoredPosition = value;
			});
		}
	}

	[ContextMenu("Hide")]
	public override void Hide()
	{	
		if (!m_initialized) 
			Initialize();

		m_isActive = false;

		if(gameObject.activeInHierarchy)
			gameObject.GetComponent<RectTransform>().anchoredPosition = m_hiddenPosition;
	}
}

using UnityEngine;

/// <summary>
/// UI animation with an enter and exit animation along with the folloing features:
/// - Ability to register to a OnAnimCompleted event that indicates whether this has an enter or exit anim
/// - Ability to enable fade in and fade out to the transition.
/// - Ability to delay the transition start
/// </summary>
public class UITransitionAnimBase : MonoBehaviour 
{
	/// <summary>
	/// Negative values are clamped to zero in Initialize.
	/// </summary>
	public float m_delay;				// Delay between starting the animation. This is needed so there can be offsets between several animation.

	protected bool m_initialized = false;	// To prevent the animation from being set twice

	/// <summary>
	/// Show in SurvivorListSlideAnim also calls Initialize, so overrides must cope with running
	/// more than once.
	/// </summary>
	private void Awake()
	{
		Initialize();
	}

	/// <summary>
	/// Init this animation and creates the anim prefab if needed
	/// </summary>
	protected virtual void Initialize()
	{
		// Set Animation
		m_delay = Mathf.Max(0.0f, m_delay);
	}

	[ContextMenu("Show")]
	public virtual void Show()
	{
	}

	[ContextMenu("Show")]
	public virtual void Hide()
	{
	}
}

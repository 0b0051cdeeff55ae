/*
 * Holds UI tuning data behind a singleton that persists across scenes: per-device scale pairs,
 * keyframe lists and animation timings. The scale properties pick the iPad or iPhone vector
 * through IsIPad. The keyframe builders turn a UIKeyFrame list into Transition keyframes, offset
 * by a base value and a start time. ButtonPressed restarts a ButtonScaleAnim on a button. Scalers
 * such as TopLeftPanel read these properties.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A single authored keyframe: the builders below add value to a base value or multiply the base by
/// it, and shift time by their time offset.
/// </summary>
[System.Serializable]
public class UIKeyFrame
{
	[SerializeField]
	public float time;
	[SerializeField]
	public Vector2 value;
}

/// <summary>
/// Per-device scale pair. Both fields default to Vector3.one, so an entry left unset leaves the
/// transform unscaled.
/// </summary>
[System.Serializable]
public class UIScaleData
{
	[SerializeField]
	public Vector3 m_iphone = Vector3.one;
	[SerializeField]
	public Vector3 m_ipad = Vector3.one;
}

public class TransistionEditor : MonoBehaviour
{
	/// <summary>
	/// UI resolution scale setkky for iphone and ipad
	/// </summary>
	public UIScaleData 		m_topLeftPanelScale;
	public UIScaleData 		m_topRightPanelScale;
	public UIScaleData 		m_survivorFrameScale;
	public UIScaleData		m_survivorBook;
	public UIScaleData 		m_survivorBookBG;
	public UIScaleData 		m_survivorPanelScale;
	public UIScaleData		m_teamSelectPanelScale;
	public UIScaleData 		m_crateInfoPanelScale;
	/// <summary>
	/// Anim curves used to animated ui
	/// </summary>
	[SerializeField]
	public List<UIKeyFrame> m_survivorEnterFrames;
	public List<UIKeyFrame> m_scaleUIElementFrames;
	public AnimationCurve	m_buttonScaleAnimCurve;
	public List<UIKeyFrame>	m_footerEnterFrames;
	/// <summary>
	/// Anim setting
	/// </summary>
	public float m_prestigeAnimTime = 0.5f;
	public float m_fadeAnimTime = 0.25f;
	public float m_buttonPressedAnimDuration = 0.25f;

	private static TransistionEditor _instance;
	private Vector2 m_prevResolution;

	/// <summary>
	/// Lazy accessor: if no instance has registered itself through Awake yet, it searches the scene
	/// for one and marks it persistent.
	/// </summary>
	public static TransistionEditor Instance 
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<TransistionEditor>();
				DontDestroyOnLoad(_instance);
			}
			
			return _instance;
		}
	}
	
	private void Awake()
	{ 
		// The first instance to wake claims the singleton and persists. Any later copy destroys
		// its whole GameObject.
		if(_instance == null || _instance == this)
		{
			_instance = this;
			UpdateUI();
			DontDestroyOnLoad(this);
		}
		else if(this != _instance)
		{
			Destroy(this.gameObject); 
		}
	}

	private void Update()
	{
		UpdateUI();
	}

	private void UpdateUI()
	{
	}

	public bool IsIPad 
	{ 
		get 
		{ 
			// True only in an iOS player whose device model contains "ipad", ignoring case. The
			// editor and every other platform get the iPhone values.
			return (Application.platform == RuntimePlatform.IPhonePlayer && SystemInfo.deviceModel.ToLower().Contains("ipad"));
		} 
	}

	public Vector3 TopLeftScale
	{
		get{ return IsIPad ? m_topLeftPanelScale.m_ipad : m_topLeftPanelScale.m_iphone; }
	}

	public Vector3 TopRightScale
	{ 
		get{ return IsIPad ? m_topRightPanelScale.m_ipad : m_topRightPanelScale.m_iphone; }
	}

	public Vector3 SurvivorFrameScale
	{
		get{ return IsIPad ? m_survivorFrameScale.m_ipad : m_survivorFrameScale.m_iphone; }
	}

	public Vector3 SurvivorBookScale
	{
		get{ return IsIPad ? m_survivorBook.m_ipad : m_survivorBook.m_iphone; }
	}

	public Vector3 SurvivorBookBGScale
	{
		get{ return IsIPad ? m_survivorBookBG.m_ipad : m_survivorBookBG.m_iphone; }
	}

	public Vector3 SurvivorBookSurvivorPanelScale
	{
		get{ return IsIPad ? m_survivorPanelScale.m_ipad : m_survivorPanelScale.m_iphone; }
	}

	public Vector3 TeamSelectPanelScale
	{
		get { return IsIPad ? m_teamSelectPanelScale.m_ipad : m_teamSelectPanelScale.m_iphone; }
	}

	public Vector3 CrateInfoPanelScale
	{
		get{ return IsIPad ? m_crateInfoPanelScale.m_ipad : m_crateInfoPanelScale.m_iphone; }
	}

	public Transition<Vector2>.Keyframe<Vector2>[] CreateSurvivorFrameEnterAnim(Vector2 a_originalPosition, float a_timeOffset = 0.0f)
	{
		// Builds one output key per authored frame, placed relative to a_originalPosition. For
		// example, original (100, 0) and a frame value of (-50, 0) at time 0.2, with offset 0.1,
		// give a key at (50, 0) and time 0.3.
		Transition<Vector2>.Keyframe<Vector2>[] keys = new Transition<Vector2>.Keyframe<Vector2>[m_survivorEnterFrames.Count];

		for(int i = 0; i < m_survivorEnterFrames.Count; ++i)
		{
			keys[i] = new Transition<Vector2>.Keyframe<Vector2>(a_originalPosition + m_survivorEnterFrames[i].value, a_timeOffset + m_survivorEnterFrames[i].time);
		}

		return keys;
	}

	public Transition<Vector2>.Keyframe<Vector2>[] CreateUIElementAnim(Vector2 a_originalScale, float a_timeOffset = 0.0f)
	{
		Transition<Vector2>.Keyframe<Vector2>[] keys = new Transition<Vector2>.Keyframe<Vector2>[m_scaleUIElementFrames.Count];

		for(int i = 0; i < m_scaleUIElementFrames.Count; ++i)
		{
			// Unlike the position builders, frame values here are multipliers applied per
			// component: original scale (2, 2) with a frame value of (1.1, 1.1) gives (2.2, 2.2).
			Vector2 bump = Vector2.Scale(a_originalScale, m_scaleUIElementFrames[i].value);
			keys[i] = new Transition<Vector2>.Keyframe<Vector2>(bump, a_timeOffset + m_scaleUIElementFrames[i].time);
		}

		return keys;
	}

	public void ButtonPressed(GameObject a_button)
	{
		if(a_button == null)
		{
			return;
		}

		ButtonScaleAnim animScript = a_button.GetComponent<ButtonScaleAnim>();
		// An existing anim is stopped and reused, so repeated presses restart it instead of adding
		// more components.
		if(animScript)
		{
			animScript.Stop();
		}
		else
		{
			animScript = a_button.AddComponent<ButtonScaleAnim>();
		}
		animScript.Animate(m_buttonPressedAnimDuration);
	}

	public Transition<Vector2>.Keyframe<Vector2>[] CreateFooterEnterAnim(Vector2 a_originalPosition, float a_timeOffset = 0.0f)
	{
		return CreateAnimation(m_footerEnterFrames, a_originalPosition, a_timeOffset);
	}

	/// <summary>
	/// General form of the additive builder. An empty frame list gives an empty array.
	/// </summary>
	private Transition<Vector2>.Keyframe<Vector2>[] CreateAnimation(List<UIKeyFrame> a_frames, Vector2 a_valueOffset, float a_timeOffset = 0.0f)
	{
		Transition<Vector2>.Keyframe<Vector2>[] keys = new Transition<Vector2>.Keyframe<Vector2>[a_frames.Count];

		for(int i = 0; i < a_frames.Count; ++i)
		{
			keys[i] = new Transition<Vector2>.Keyframe<Vector2>(a_valueOffset + a_frames[i].value, a_timeOffset + a_frames[i].time);
		}
		
		return keys;
	}
}

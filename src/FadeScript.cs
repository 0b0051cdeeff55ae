/*
 * Drives a RawImage's color between NormalColor and FadeColor through one ColorTransition created
 * in Awake. FadeIn moves toward FadeColor and FadeOut moves back to NormalColor, each over the
 * given number of seconds. The two state checks compare only alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeScript : MonoBehaviour
{
	public RawImage m_image; 
	public Color FadeColor = new Color(0, 0, 0, 0.8f);
	public Color NormalColor = new Color(0, 0, 0, 0f);
	public ColorTransition Transition { get; set; }

	void Awake()
    {
         Transition = gameObject.AddComponent<ColorTransition>();
	}

	public bool IsFadedIn()
	{
		return m_image.color.a == NormalColor.a;
	}

	public bool IsFadedOut()
	{
		return m_image.color.a == FadeColor.a;
	}

	public void FadeIn (float a_time) 
	{	
		// Keyframe times count seconds from the start, so placing the second frame at a_time sets
		// the length of the fade.
		Transition.keyframes = new Transition<Color>.Keyframe<Color>[2];
		Transition.keyframes[0] = new Transition<Color>.Keyframe<Color>(NormalColor,0);
		Transition.keyframes[1] = new Transition<Color>.Keyframe<Color>(FadeColor,a_time);
		Transition.DoStartTransition(
		(Color value) =>
		{
			m_image.color = value;
		});
	}

	public void FadeOut (float a_time) 
	{	
		Transition.keyframes = new Transition<Color>.Keyframe<Color>[2];
		Transition.keyframes[0] = new Transition<Color>.Keyframe<Color>(FadeColor,0);
		Transition.keyframes[1] = new Transition<Color>.Keyframe<Color>(NormalColor,a_time);
		Transition.DoStartTransition(
		(Color value) =>
		{
			m_image.color = value;
		});
	}
}

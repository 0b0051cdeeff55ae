/*
 * Blends between the current and next color keyframes by normalized time.
 */
using UnityEngine;

public class ColorTransition : Transition<Color>
{
	protected override Color Interpolate()
	{
		return Color.Lerp(m_currentKeyframe.m_value, m_nextKeyframe.m_value, normilizedFrameTime());
	}
}

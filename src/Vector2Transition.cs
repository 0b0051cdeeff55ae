/*
 * Blends between the current and next Vector2 keyframes by normalized time.
 */
using UnityEngine;

public class Vector2Transition : Transition<Vector2>
{
	protected override Vector2 Interpolate()
	{
		return Vector2.Lerp(m_currentKeyframe.m_value, m_nextKeyframe.m_value, normilizedFrameTime());
	}
}

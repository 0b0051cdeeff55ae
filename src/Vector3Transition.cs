/*
 * Blends between the current and next Vector3 keyframes by normalized time.
 */
using UnityEngine;

public class Vector3Transition : Transition<Vector3>
{
	protected override Vector3 Interpolate()
	{
		return Vector3.Lerp(m_currentKeyframe.m_value, m_nextKeyframe.m_value, normilizedFrameTime());
	}
}

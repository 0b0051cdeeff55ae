/*
 * Cubic Bezier written as an extension on the parameter t: t=0 returns p0, t=1 returns p3, and p1
 * and p2 act as control points.
 */
using UnityEngine;

public static class VectorExtensions
{
	
	public static Vector2 CalculateBezierPoint(this float t, Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
	{
		float u = 1 - t;
		float tt = t * t;
		float uu = u * u;
		float uuu = uu * u;
		float ttt = tt * t;
		
		Vector2 p = uuu * p0;
		p += 3 * uu * t * p1;
		p += 3 * u * tt * p2;
		p += ttt * p3;

		return p;
	}
}

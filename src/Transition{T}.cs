/*
 * Plays timed keyframes as a coroutine and hands each frame's value to a setter supplied by the
 * caller; subclasses supply only Interpolate between the current and next keyframe. Times are
 * seconds from the start on unscaled time, so playback continues while the game is paused. When
 * the last keyframe is reached, the finished event fires once and the component can remove itself.
 */
using UnityEngine;
using System.Collections;

public abstract class Transition<T> : MonoBehaviour
{
	protected abstract T Interpolate();

	public Keyframe<T>[] keyframes;
	
	protected Keyframe<T> m_currentKeyframe = null;
	protected Keyframe<T> m_nextKeyframe = null;
	protected float m_currentFrameTime = 0;
	bool m_removeOnFinish = false;

	public class Keyframe<U>
	{	
		public Keyframe(T a_value, float a_time)
		{
			m_value = a_value;
			m_time = a_time;		
		}
		
		public T m_value; 
		public float m_time;
	}
	
	public delegate void FinishedAction();
	public event FinishedAction OnTransitionFinished;

	protected Transition()
	{	

	}

	public void DoStartTransition(System.Action<T> setValue)
	{
		if(keyframes != null && keyframes.Length > 0)
			StartCoroutine(DoTransition(setValue));
	}

	public void DoRemoveOnFinish()
	{
		m_removeOnFinish = true;
	}

	public float GetKeyframeLength()
	{
		return m_nextKeyframe.m_time - m_currentKeyframe.m_time;
	}

	public float normilizedFrameTime()
	{
		// Returns progress within the current keyframe pair, clamped to 0..1; with keyframes at 1
		// and 3 seconds and 1.5 seconds elapsed, it gives 0.25.
		return Mathf.Clamp((m_currentFrameTime - m_currentKeyframe.m_time)/(GetKeyframeLength()),0,1);
	}

	IEnumerator DoTransition(System.Action<T> setValue)
	{
		int currentKeyframeIndex = 0; //index of the current keyframe
		
		m_currentKeyframe = keyframes[currentKeyframeIndex];
		// The first value is applied before any wait, so the target jumps to its start pose within
		// the same call.
		setValue(m_currentKeyframe.m_value);
		
		if(keyframes.Length > 1)
		{
			m_nextKeyframe = keyframes[currentKeyframeIndex+1];
			
			m_currentFrameTime = 0;
			while(currentKeyframeIndex+1 < keyframes.Length)
			{
				yield return null;
				
				m_currentFrameTime += Time.unscaledDeltaTime; 
				
				if(m_currentFrameTime >= m_nextKeyframe.m_time)
				{
					m_currentKeyframe = m_nextKeyframe;
					currentKeyframeIndex++;
					
					if(currentKeyframeIndex+1 < keyframes.Length)
					{	
						m_nextKeyframe = keyframes[currentKeyframeIndex+1];
						setValue(Interpolate());
					}
					else
					{
						setValue(m_currentKeyframe.m_value);
					}
				}
				else
				{
					setValue(Interpolate());
				}
			}
		}		

		if (OnTransitionFinished != null) 
		{
			OnTransitionFinished();
			OnTransitionFinished = null;
		}

		if(m_removeOnFinish)
			Destroy(this);
	}
}

/*
 * Fades this Image from transparent white to opaque white after a delay, then removes the
 * component.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FadeImageIn : MonoBehaviour 
{
	Image m_image;

	void Awake ()
	{
		m_image = GetComponent<Image>();
		// Starting fully transparent keeps the image hidden until the fade begins.
		m_image.color = new Color(1,1,1,0);
	}

	public void FadeIn(float a_duration, float a_delay)
	{
		StartCoroutine(BGFadeIn(a_duration, a_delay));
	}

	IEnumerator BGFadeIn(float a_duration, float a_delay)
	{
		yield return new WaitForSeconds(a_delay);
		
		float counter = 0;
		while(counter < a_duration)
		{
			m_image.color = Color.Lerp(new Color(1,1,1,0),Color.white,Mathf.Clamp01(counter/a_duration));
			counter += Time.deltaTime;
			yield return null;
		}	
		
		Destroy(this);
	}
}

/*
 * Turns a puppet into a black silhouette and fades it back to full colour over time. Init hides
 * shadow children, then moves every renderer it finds onto one silhouette material whose
 * _black_slider runs from 1 (black) to 0 (revealed). SetUnlocked sets that value at once, and
 * Reveal animates it in a coroutine before calling back. Init must run first, because the renderer
 * list is only filled there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RevealSurvivor : MonoBehaviour
{
	public delegate void OnSurvivorReveal();

	private Shader m_silhouetteShader;
	private Material m_silhouetteMaterial;
	private List<Renderer> m_renderers;
	/// <summary>
	/// Static, so every instance shares the loader that the first lookup finds in the scene.
	/// </summary>
	private static ShaderLoader m_loader = null;

	// Shader Optimization
	private float prevValue = -1;

	public void Init()
	{
		// Shadows are deactivated before the renderer search, so GetComponentsInChildren, which
		// skips inactive objects by default, leaves them off the silhouette material.
		DisableShadow();
		CreateSilhouettePuppet(this.gameObject, false);

		Puppet2D_GlobalControl globalControl = GetComponent<Puppet2D_GlobalControl>();
		if (globalControl) 
		{
			globalControl.AutoRefresh = false;
		}
	}

	private void DisableShadow()
	{
		foreach( Transform child in this.transform )
		{
			if (child.name.Contains("shadow")) 
			{
				child.gameObject.SetActive(false);
			}
		}
	}

	private void CreateSilhouettePuppet(GameObject a_puppet, bool a_revealed = false)
	{
		float val = !a_revealed ? 1f : 0f;

		if (m_loader == null)
		{
			m_loader = GameObject.FindObjectOfType<ShaderLoader>();
		}

		if (m_loader != null)
		{
			m_silhouetteShader = m_loader.m_survivorSilhouetteShader;

			if (m_silhouetteMaterial == null)
			{
				m_silhouetteMaterial = new Material(m_silhouetteShader);
			}

			if (prevValue != val)
			{
				m_silhouetteMaterial.SetFloat("_black_slider", val);
			}
			prevValue = val;

			if ( m_renderers == null )
			{
				m_renderers = new List<Renderer>();
				m_renderers.AddRange(a_puppet.GetComponentsInChildren<Renderer>());
			}

			for (int i = 0; i < m_renderers.Count; ++i)
			{
				// The swap happens only once per renderer, and the renderer's texture is copied
				// onto the material before it takes the material.
				if (m_renderers[i].material != m_silhouetteMaterial)
				{
					m_silhouetteMaterial.mainTexture = m_renderers[i].material.mainTexture;
					m_renderers[i].material = m_silhouetteMaterial;
					m_renderers[i].material.shader = m_silhouetteShader;
				}
			}
		}
	}

	private void SetBlack(float a_value)
	{
		for(int m = 0; m < m_renderers.Count; ++m)
		{
			m_renderers[m].material.SetFloat("_black_slider", a_value);
		}
	}

	public void SetUnlocked(bool a_unlocked)
	{
		SetBlack(a_unlocked == true ? 0 : 1);
	}

	public void Reveal(float a_duration, OnSurvivorReveal a_callback)
	{
		StartCoroutine(FadeIn(a_duration, a_callback));
	}

	private IEnumerator FadeIn(float a_duration, OnSurvivorReveal a_callback)
	{
		float alpha = 0;
		float counter = 0;
		// Black is set from the previous frame's alpha: with a 2 s duration, 0.5 s in gives black
		// 0.75, so the last value set in the loop can still be above zero, and the SetBlack(0)
		// after the loop finishes the reveal.
		while (alpha < 1)
		{
			float black = 1 - alpha;
			SetBlack(black);
			counter += Time.deltaTime;
			alpha = counter / a_duration;
			yield return null;
		}

		SetBlack(0);

		if (a_callback != null)
		{
			a_callback();
		}
	}
}

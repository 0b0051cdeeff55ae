/*
 * Runs once per enable: it localizes the Text on the same object by looking up its current text as
 * a table key, then destroys itself so the lookup never repeats.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Localizer : MonoBehaviour
{
	private Text m_textComp;

	private void OnEnable()
	{
		if (this.m_textComp == null)
		{
			this.Reset();
		}
		this.LocalizeText();
		UnityEngine.Object.Destroy(this);
	}

	private void OnDestroy()
	{
		this.m_textComp = null;
	}

	private void Reset()
	{
		this.m_textComp = base.GetComponent<Text>();
	}

	private void LocalizeText()
	{
		if (this.m_textComp != null && TextTableManager.Instance != null)
		{
			// Text with no "$" anywhere gets one prepended, so "title" is looked up as "$title",
			// with that same string as the fallback.
			if (!this.m_textComp.text.Contains("$"))
			{
				this.m_textComp.text = "$" + this.m_textComp.text;
			}
			this.m_textComp.text = TextTableManager.Instance.GetText(this.m_textComp.text, this.m_textComp.text);
		}
		else
		{
			UnityEngine.Debug.LogError("Cannot localize :" + base.gameObject.name);
		}
	}
}

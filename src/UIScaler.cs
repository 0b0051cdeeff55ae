using UnityEngine;

/// <summary>
/// UIScaler allows UI transform to be scaled depending on platform 
/// </summary>
public abstract class UIScaler : MonoBehaviour
{
	protected RectTransform m_rectTransform;

	/// <summary>
	/// Subclasses fill m_rectTransform and apply their scale here; the base does nothing.
	/// </summary>
	public virtual void UpdateUI()
	{
	}
}

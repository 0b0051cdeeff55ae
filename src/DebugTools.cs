/*
 * Design aids: a short-lived sphere that marks a damage radius and a text readout of the spawn
 * timer, reached through a singleton that is found lazily.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;

public class DebugTools : MonoBehaviour
{
	#region singleton
	private static DebugTools _instance = null;
	public static DebugTools Instance
	{
		get
		{
			// Found once with FindObjectOfType and then cached; stays null while no DebugTools is
			// in the scene.
			if (_instance == null) {
				 if(_instance == null) {
					_instance = FindObjectOfType(typeof(DebugTools)) as DebugTools;
				}
				return _instance;
			}
			else {
				return _instance;
			}
		}
    }
	#endregion

	[Header("Damage Radius")]
	public bool m_ShouldShowRadius = false;
	public Material m_radiusMaterial;

	[Header("Spawn Timer")]
	public bool m_shouldShowSpawnTimer = false;
	public Text m_spawnTimerText;
	public string m_messeageFormat = "Spawn: {0} s";
	public string m_spawnTimerFormat = "0.00";

	/// <summary>
	/// Calls to this method, along with the evaluation of their arguments, are compiled out unless
	/// ENABLE_DESIGN_DEBUG is defined.
	/// </summary>
	[Conditional("ENABLE_DESIGN_DEBUG")]
	public void MarkGunRadius(Vector3 a_position, float a_radius)
	{
		if (m_ShouldShowRadius)
		{
			GameObject h = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			h.transform.position = a_position;
			// A Unity primitive sphere is 1 unit across, so the marker's diameter equals a_radius.
			h.transform.localScale = new Vector3(a_radius, a_radius, a_radius);
			
			if(m_radiusMaterial != null)
			{
				Renderer rend = h.GetComponent<Renderer>();
				rend.material = m_radiusMaterial;
			}

			// Removed after 3 seconds, together with the collider that CreatePrimitive adds.
			Destroy(h, 3);
		}
	}

	[Conditional("ENABLE_DESIGN_DEBUG")]
	public void SpawnTimerUpdate(float a_time)
	{
		if(m_spawnTimerText != null)
		{
			// With a_time 3.14159 and the default formats, the text reads Spawn: 3.14 s; the text
			// is updated even while hidden.
			m_spawnTimerText.text = string.Format(m_messeageFormat, a_time.ToString(m_spawnTimerFormat));
			m_spawnTimerText.enabled = m_shouldShowSpawnTimer;
		}
	}

}

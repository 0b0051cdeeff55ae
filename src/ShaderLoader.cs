using UnityEngine;

/// <summary>
/// Attach to object to run custom shader functions.
/// </summary>
public class ShaderLoader : MonoBehaviour
{
	/// <summary>
	/// Holds shader and material references in the inspector; this class has no code that uses
	/// them.
	/// </summary>
	public Shader m_survivorSilhouetteShader;
	public Material m_silhouette;
}

using UnityEngine;

/// <summary>
/// A helper script to prevent a game object form being destroyed on load
/// </summary>
public class DontDestroy : MonoBehaviour
{
    /// <summary>
    /// Keeps this object alive across scene loads.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this);
    }
}

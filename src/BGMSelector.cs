using UnityEngine;

/// <summary>
/// Set music for a scene by placing this in it; it runs once at Start.
/// </summary>
public class BGMSelector : MonoBehaviour {
	public SoundBGM m_bgmType;

	// Use this for initialization
	void Start () {
		SoundManager.Instance.TransitionTo(m_bgmType);
	}

	// Update is called once per frame
	void Update () {
	
	}
}

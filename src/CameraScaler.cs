/*
 * Forces a black background and picks the camera's orthographic size, using the larger value only
 * when IsIPad is set and the game_master scene is loaded.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraScaler : UIScaler {

	protected Camera m_camera;

	void Awake ()
	{	
		UpdateUI();
	}

	public override void UpdateUI()
	{
		if (m_camera == null) {
			m_camera = GetComponent<Camera>();
		}

		m_camera.backgroundColor = Color.black;

		if (TransistionEditor.Instance.IsIPad && ScreenUtils.IsScreen("game_master")) {
			m_camera.orthographicSize = 7.2f;
		} else {
			m_camera.orthographicSize = 5.4f;
		}
	}
}

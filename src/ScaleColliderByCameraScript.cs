/*
 * Moves this object to the world origin on each enable and sizes its BoxCollider2D as a fraction
 * of the main camera's orthographic view.
 */
using UnityEngine;

public class ScaleColliderByCameraScript : MonoBehaviour 
{
	void OnEnable()
	{
		Camera cam = Camera.main.GetComponent<Camera>();
		transform.position = new Vector3(0.0f, 0.0f, 0.0f);
		float orthSize = cam.orthographicSize;
		float pixelHeight = cam.pixelHeight;
		float pixelWidth = cam.pixelWidth;
		float cameraHeight = orthSize;
		// orthographicSize is half the view height, so with size 5 on a 1920×1080 screen the
		// half-width is about 8.89.
		float cameraWidth = orthSize * (pixelWidth / pixelHeight);

		BoxCollider2D boxCollider2D = gameObject.GetComponent<BoxCollider2D>();
		boxCollider2D.size = new Vector3( (cameraWidth * 2.0f) * normWidth, (cameraHeight * 2.0f) * normHeight, 0.0f );
		// The offset is scaled by the space left over, so with normWidth 0.5 and normOffsetX 1 it
		// is 4.44 and the box spans from 0 to 8.89, flush with the right edge.
		boxCollider2D.offset = new Vector3( (cameraWidth * normOffsetX) * (1 - normWidth),  (cameraHeight * normOffsetY) * (1 - normHeight), 0.0f );
	}


	[Range(0f, 1f)] public float normWidth;
	[Range(0f, 1f)] public float normHeight;
	[Range(-1f, 1f)] public float normOffsetX;
	[Range(-1f, 1f)] public float normOffsetY;
}

/*
 * Bobs a UI element along a sine wave whose phase is the tutorial manager's shared accumulator
 * times a frequency picked at random on each start. Awake doubles amplitude and multiplies the x
 * and y scale by scaleFactor. Start captures the local position and, in angle mode, a direction
 * from the z rotation plus offsetAngle. Each fixed step offsets the current world position.
 * OnDisable and Reset put back the captured local position.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class PositionAffector : MonoBehaviour
{
	public float amplitude = 1.0f;
	public float frequencyMin = 0.8f;
	public float frequencyMax = 1.8f;

	[Tooltip("Custom scale multiplier.\nMultiplies the current local scale with this value on awake.\nDefault value is (1.25f,1.25f).")]
	[SerializeField]
	private Vector2 scaleFactor = new Vector2 (1.25f, 1.25f);

	public bool affectX = true;
	public bool affectY = true;
	public bool affectZ = true;

	public bool basedOnAngle;
	public float offsetAngle;
	private float xComponent;
	private float yComponent;
	public bool reverseX;
	public bool reverseY;
	public bool reverseZ;
	public bool randomizedStartPos;
	private Vector3 originalPos;
	private bool m_started;

	float frequency = 1f;

	void Awake()
	{
		amplitude *= 2;	//lets make these bigger by default
		Vector3 newScale = GetComponent<RectTransform> ().localScale;
		newScale.x *= scaleFactor.x;
		newScale.y *= scaleFactor.y;
		GetComponent<RectTransform> ().localScale = newScale;
	}

	void Start()
	{
		if (m_started)
			return;

		originalPos = GetComponent<RectTransform>().localPosition;
		frequency = Random.Range(frequencyMin, frequencyMax);

		if (basedOnAngle)
		{
			// For a z rotation of 90 with offset 0 this gives π/2, so xComponent is about 0 and
			// yComponent is 1, and the motion is along y only; Abs makes -90 behave like 90.
			float localAngle = Mathf.Abs ((this.GetComponent<RectTransform> ().localRotation.eulerAngles.z + offsetAngle) * Mathf.Deg2Rad);
			xComponent = Mathf.Cos (localAngle);
			yComponent = Mathf.Sin (localAngle);
		}

		m_started = true;
	}

	public void OnDisable()
	{
		GetComponent<RectTransform>().localPosition = originalPos;
	}

	public void Reset()
	{
		// Start may not have run yet, so it is called here first; this way originalPos is captured
		// before it is restored.
		if (!m_started)
			Start ();

		GetComponent<RectTransform>().localPosition = originalPos;
	}

	public void ShowArrow()
	{
		// Clearing the flag lets Start capture the position again and pick a new frequency.
		m_started = false;
		Start();
	}

	void FixedUpdate()
	{
		// With no TutorialManager instance the phase is 0, sin is 0 and the element does not move.
		float accumulator = TutorialManager.Instance ? TutorialManager.Instance.m_accumulator * frequency : 0;
		Vector3 newPosition = GetComponent<RectTransform>().position;
		Vector3 originalNewPosition = newPosition;

		if (basedOnAngle) {
			newPosition.x = originalNewPosition.x + Mathf.Sin (accumulator) * amplitude * xComponent;
			newPosition.y = originalNewPosition.y + Mathf.Sin (accumulator) * amplitude * yComponent;
		} else {
			if (affectX)
				newPosition.x = reverseX ? originalNewPosition.x + Mathf.Sin (accumulator) * amplitude : originalNewPosition.x - Mathf.Sin (accumulator) * amplitude;
			if (affectY)
				newPosition.y = reverseY ? originalNewPosition.y + Mathf.Sin (accumulator) * amplitude : originalNewPosition.y - Mathf.Sin (accumulator) * amplitude;
			if (affectZ)
				newPosition.z = reverseZ ? originalNewPosition.z + Mathf.Sin (accumulator) * amplitude : originalNewPosition.z - Mathf.Sin (accumulator) * amplitude;
		}

		GetComponent<RectTransform>().position = newPosition;
	}

}

/*
 * Pulses this Text's colour toward flashColour while m_shouldFlash is set and restores the
 * starting colour once it is cleared; nothing changes while gameplay is paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReloadButtonTextFlasher : MonoBehaviour
{
	public float frequencyMin = 0.8f;
	public float frequencyMax = 1.8f;
	
	public bool affectR = true;
	public Color flashColour;
	public bool m_shouldFlash;
	
	float frequency = 8f;
	float accumulator;
	Color originalColour;

	void Start()
	{
		originalColour = GetComponent<Text>().color;
	}
	
	void Update()
	{
		if (GameplayStateManager.Instance.Paused)
			return;

		if (m_shouldFlash)
		{
			accumulator += Time.deltaTime * frequency;
			
			if(accumulator > Mathf.PI * 2)
			{
				accumulator -= Mathf.PI *2;
			}
			
			Color newColour = originalColour;
			
			if(affectR)
			{
				// The weight |sin| repeats every π: at a phase of π/2 the text shows its original
				// colour, and at π it shows flashColour, so at frequency 8 each pulse lasts about
				// 0.39 s.
				float accumulatorNext = Mathf.Abs(Mathf.Sin(accumulator));
				newColour.r = (originalColour.r * accumulatorNext) + (flashColour.r * (1 - accumulatorNext));
				newColour.g = (originalColour.g * accumulatorNext) + (flashColour.g * (1 - accumulatorNext));
				newColour.b = (originalColour.b * accumulatorNext) + (flashColour.b * (1 - accumulatorNext));
			}
			
			GetComponent<Text>().color = newColour;
		}
		else
		{
			accumulator = 0f;
			GetComponent<Text>().color = originalColour;
		}
	}
}

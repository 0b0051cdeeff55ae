/*
 * Flashes an Image between two colour and material pairs by stepping a phase along a sine wave
 * each frame, and freezes while gameplay is paused. Init sets the pairs, and Reset restarts the
 * flash from the first pair.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColourAffector : MonoBehaviour
{
    public float frequency = 16;
    public Color colourOne;
    public Material matOne;
    public Color colourTwo;
    public Material matTwo;

    float accumulator;

    bool hold;

    public void Init(Color c1, Color c2, Material m1, Material m2)
    {
        colourOne = c1;
        colourTwo = c2;
        matOne = m1;
        matTwo = m2;
    }

    public void Reset()
    {
        accumulator = 0;
        // While hold is set, the next unpaused Update skips its step and clears the flag, so the
        // phase restarts from zero one frame later.
        hold = true;
    }

    void Update()
    {
        if (GameplayStateManager.Instance.Paused == true)
        {
            return;
        }
        if (!hold)
        {
            // With frequency 16, a full cycle takes 2π/16 ≈ 0.39 s, about 0.2 s on each pair.
            accumulator += Time.deltaTime * frequency;
            if (accumulator > Mathf.PI * 2)
            {
                accumulator -= Mathf.PI * 2;
            }
            float sin = Mathf.Sin(accumulator);
            if (sin >= 0)
            {
                GetComponent<Image>().color = colourOne;
                GetComponent<Image>().material = matOne;
            }
            else if (sin < 0)
            {
                GetComponent<Image>().color = colourTwo;
                GetComponent<Image>().material = matTwo;
            }
        }
        else
        {
            hold = false;
        }
    }
}

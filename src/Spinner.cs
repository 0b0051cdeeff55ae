/*
 * Shows one shared loading spinner on a canvas for as long as any key has an unmatched Show call.
 * Show creates the spinner object once from the "Spinner" resource, parents it to the given canvas
 * or the first one found, and counts calls per key. Hide decrements that key and deactivates the
 * object only when no key is left. While the object is active, each instance's Update waits 0.3
 * unscaled seconds, then turns on its children once and rotates the widget.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spinner : MonoBehaviour
{
    /// <summary>
    /// Unscaled seconds Update accumulates before it activates the children and starts rotating.
    /// </summary>
    const float timeThreshold = 0.3f;

    public RectTransform spinnerWidget;

    /// <summary>
    /// Reset only when Show first creates the object, so later re-shows skip the delay.
    /// </summary>
    float timeElapsed;

    /// <summary>
    /// Set after the children are activated, so that loop runs a single time.
    /// </summary>
    bool active;

    //Singleton that represents the masterObject that handles spinners.
    static GameObject spinnerObject = null;

    // Counts how many show calls there were
    static int showCalls = 0;

    public static void Show(string key, Canvas canvas = null)
    {
        // With no canvas, the first Canvas in the scene is used. If there is none, the call
        // returns without counting the key, so a matching Hide has nothing to decrement.
        if (canvas == null) {
            canvas = FindObjectOfType<Canvas>();
            if (canvas == null)
            {
                return;
            }
        }

        if (spinnerObject == null)
        {
            // Created once and reused; it stays under the canvas of the first Show even if later
            // calls pass another canvas.
            spinnerObject = Instantiate(Resources.Load("Spinner")) as GameObject;
            spinnerObject.transform.SetParent(canvas.transform, false);
            spinnerObject.transform.localPosition = Vector3.zero;

            // Since the spinner is instantiated, not loaded from a bundle,
            // we need to safe guard against it being loaded inactive.
            foreach (Transform child in spinnerObject.transform) {
                child.gameObject.SetActive(true);
            }

            Spinner spinner = spinnerObject.GetComponent<Spinner>();
            if (spinner!=null)
            {
                spinner.spinnerWidget.localRotation = Quaternion.identity;
                spinner.timeElapsed = 0.0f;
                spinner.active = false;
            }
        }

        // Reactivated on each call because Hide deactivates the object but never destroys it.
        spinnerObject.SetActive(true);

        showCalls++;

        // Per-key counts let callers overlap: Show("a"), Show("a"), Show("b") gives a=2 and b=1.
        if( m_showCount.ContainsKey( key ) )
        {
            m_showCount[key] += 1;
        }
        else
        {
            m_showCount[key] = 1;
        }
    }

    public static void Hide(string key)
    {
        // Hide for a key that was never shown, or is already at zero, changes nothing, so counts
        // never go negative.
        if( m_showCount.ContainsKey( key ) )
        {
            m_showCount[key] -= 1;
            if( m_showCount[ key ] == 0 )
            {
                m_showCount.Remove( key );
            }
        }

        // With a=2 and b=1 it takes three Hide calls before the spinner goes inactive.
        if( m_showCount.Count == 0 )
        {
            if (spinnerObject)
            {
                spinnerObject.SetActive(false);
            }
        }
    }

    // -------------------
    // private:
    // -------------------
    void Update()
    {
        // Unscaled time keeps the delay and rotation running while Time.timeScale is 0.
        if (timeElapsed < timeThreshold)
        {
             timeElapsed += Time.unscaledDeltaTime;
        }
        else
        {
            if (!active)
            {
                foreach (Transform child in transform)
                {                
                    child.gameObject.SetActive(true);
                }
                active = true;
            }

            if (spinnerWidget)
            {
                // One full turn per unscaled second about the z axis.
                spinnerWidget.Rotate(Vector3.forward, Time.unscaledDeltaTime * 360.0f);
            }
        }
    }
    /// <summary>
    /// Keys are removed when they reach zero, so Count == 0 means no Show is outstanding.
    /// </summary>
    private static Dictionary<string, int> m_showCount = new Dictionary<string, int>();
}

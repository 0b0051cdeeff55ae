/*
 * Switches its own GameObject off each time it is enabled.
 */
using UnityEngine;

public class DebugPKey : MonoBehaviour
{
    void OnEnable()
    {
        gameObject.SetActive(false);
    }
}

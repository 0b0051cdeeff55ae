/*
 * Destroys its whole GameObject as soon as this component is disabled.
 */
using UnityEngine;

public class DestoryOnDisableScript : MonoBehaviour {

    void OnDisable ()
    {
        Object.Destroy(gameObject);
    }
}

/*
 * When the scene starts, points this object's Canvas, if it has one, at the main camera.
 */
using UnityEngine;

public class SetCanvasCamera : MonoBehaviour {

    void Start() {
        Canvas myCanvas = GetComponent<Canvas>();
        if (myCanvas != null) {
            myCanvas.worldCamera = Camera.main;
        }
    }

    void Update() {
    }
}

/*
 * At start, sets the orthographic camera's size to the smaller of a fixed 5.4 half-height and the
 * half-height at which the view is exactly 19.2 units wide.
 */
using UnityEngine;

public class CameraScalerScript : MonoBehaviour {


    // Use this for initialization
    void Start()
    {

        float pixelHeight = gameObject.GetComponent<Camera>().pixelHeight;
        float pixelWidth = gameObject.GetComponent<Camera>().pixelWidth;
        float sceneHeight = 5.4f;  //scene height
        float sceneWidth = 19.2f;  //scene width


        // Example: a 2000x1000 screen gives 19.2 / (2 * 2) = 4.8, which is used, while 1920x1080
        // gives about 5.4 for both.
        float sceneNeed = sceneWidth / (2 * ( pixelWidth / pixelHeight));

        if( sceneHeight <= sceneNeed)
        {
            gameObject.GetComponent<Camera>().orthographicSize = sceneHeight;
        }
        else
        {
            gameObject.GetComponent<Camera>().orthographicSize = sceneNeed;
        }
    }
}

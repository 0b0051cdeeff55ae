/*
 * Positions this UI element once on start. On an iPad only its anchored y is replaced, otherwise
 * only its anchored x, and the other axis keeps its layout value.
 */
using UnityEngine;
using UnityEngine.UI;


public class AdjustCrateForIPad : MonoBehaviour {


    // Use this for initialization
    void Start () {
        if (TransistionEditor.Instance.IsIPad)
        {
            RectTransform thisRectTrans = this.GetComponent<RectTransform>();
            Vector2 pos = thisRectTrans.anchoredPosition;
            pos.y = 207;
            thisRectTrans.anchoredPosition = pos;
        }
        else
        {
            RectTransform thisRectTrans = this.GetComponent<RectTransform>();
            Vector2 pos = thisRectTrans.anchoredPosition;
            pos.x = -247.81f;
            thisRectTrans.anchoredPosition = pos;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

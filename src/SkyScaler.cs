/*
 * Sets this transform's Z scale to a fixed value when IsIPad is set; otherwise it makes Y and Z
 * equal the absolute X scale.
 */
using UnityEngine;

public class SkyScaler : UIScaler {

	void Awake ()
	{	
		UpdateUI();
	}
	
	public override void UpdateUI()
	{
		if (TransistionEditor.Instance.IsIPad) {
			transform.localScale = new Vector3(transform.localScale.x,transform.localScale.y,344.7991f);
		} else {
			transform.localScale = new Vector3(transform.localScale.x,Mathf.Abs(transform.localScale.x),Mathf.Abs(transform.localScale.x));
		}
	}
}

/*
 * Calls TutorialManager's front-end setup once at Start. Update does nothing.
 */
using UnityEngine;

public class TutorialUpdater : MonoBehaviour {
	private void Start () {
		TutorialManager.Instance.SetupFrontEnd();
	}
	
	private void Update () {
	
	}
}

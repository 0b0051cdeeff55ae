/*
 * Plays the crate landing sound 0.7 s after each enable, and exposes a method that plays the idle
 * shake sound.
 */
using System.Collections;
using UnityEngine;

public class CrateIdleAudio : MonoBehaviour {

	void OnEnable () {
		StartCoroutine(DelayedCrateLand(0.7f));
	}

	IEnumerator DelayedCrateLand(float time){
		yield return new WaitForSeconds(time);
		SoundManager.Instance.PlaySfxUI (SfxUIEvent.Crate_IntroFall);
	}

	public void PlayCrateShakeAudio(){
		SoundManager.Instance.PlaySfxUI (SfxUIEvent.Crate_IdleShake);
	}

}

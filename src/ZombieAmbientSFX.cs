/*
 * Plays random zombie groans while a stage is active, starting a loop on stage entry and stopping
 * it on exit.
 */
using UnityEngine;
using System.Collections;

public class ZombieAmbientSFX : MonoBehaviour {
	float m_transitionTime;

	void Start () {
		StageManager.Instance.m_data.OnEnterStage += OnEnterStage;
		StageManager.Instance.m_data.OnExitStage += OnExitStage;
	}

    IEnumerator PlaySound() {
		// A short lead-in of a tenth of the transition time: a 2-second transition waits 0.2
		// seconds.
		yield return new WaitForSeconds(m_transitionTime / 10.0f);
	
		float min = SoundManager.Instance.m_zombieSoundData.m_ambientMoanRange.x;
		float max = SoundManager.Instance.m_zombieSoundData.m_ambientMoanRange.y;
		while (true) {
			float delay = UnityEngine.Random.Range(min, max);
			yield return new WaitForSeconds(delay);
    		SoundManager.Instance.PlayRandomSFX(SFXEvent.Gameplay_Zombie_Groan_N);
		}
    }

	void OnEnterStage(float a_transitionTime) {
		m_transitionTime = a_transitionTime;
		// Started by name so that StopCoroutine(string) in OnExitStage can stop it.
		StartCoroutine("PlaySound");
	}

	void OnExitStage(float a_transitionTime) {
		StopCoroutine("PlaySound");
	}
}

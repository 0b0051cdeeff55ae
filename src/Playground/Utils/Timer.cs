/*
 * Begin creates a GameObject carrying a Timer. Unity then calls Start, which waits the given
 * seconds, invokes the handler and destroys the object.
 */
using System.Collections;
using UnityEngine;

namespace Playground.Utils {
	public class Timer : MonoBehaviour {

		public TimerDel handler;
		public GameObject go;
		public int time = 10;
		public delegate void TimerDel();

		public static void Begin(TimerDel del, int timeout = 5) {

			var go = new GameObject ();
			go.name = "GameCenter Auth Timer ";
			var comp = go.AddComponent<Timer> ();
			comp.handler = del;
			comp.time = timeout;
			comp.go = go;
		}

		// Use this for initialization
		void Start () {
			StartCoroutine (Waiting ());
		}

		IEnumerator Waiting() {
			// A time of 0 falls back to 5 seconds.
			if (time == 0) {
				yield return new WaitForSeconds(5);
			} else {
				yield return new WaitForSeconds(time);
			}
			if (handler != null) {
				handler.Invoke ();
			}

			if (null != go) {
				Destroy (go);
			}
		}
	}
}

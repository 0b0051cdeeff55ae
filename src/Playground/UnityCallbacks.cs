/*
 * Turns Unity's per-frame update, destroy, application quit and pause messages into C# events, and
 * raises each one only when it has subscribers.
 */
using UnityEngine;
using System.Collections;



namespace Playground
{
	public class UnityCallbacks : MonoBehaviour
	{
		public delegate void	Callback();
		public delegate void	BoolCallback( bool b );

		public event Callback UpdateNotify;
		public event Callback OnDestroyNotify;
		public event Callback OnQuitNotify;
		public event BoolCallback OnPauseNotify;
		public event BoolCallback OnPauseDelayed;

		void	Update()					{ if( UpdateNotify != null ) UpdateNotify();	}
		/// <summary>
		/// Destroy subscribers run first; then the update, quit and destroy lists are cleared.
		/// </summary>
		void	OnDestroy()					{ if( OnDestroyNotify != null ) OnDestroyNotify(); OnQuitNotify = null; OnDestroyNotify = null; UpdateNotify = null; }
		void	OnApplicationQuit()			{ if( OnQuitNotify != null ) OnQuitNotify();	}
		void	OnApplicationPause(bool paused)		{ if( OnPauseNotify != null ) OnPauseNotify(paused); StartCoroutine( DelayedPause( paused )); }
		/// <summary>
		/// Yielding null waits one frame, so OnPauseDelayed fires a frame after OnPauseNotify with
		/// the same flag.
		/// </summary>
		IEnumerator	DelayedPause( bool paused )	{ yield return null; if( OnPauseDelayed != null ) OnPauseDelayed( paused ); }
	}
}

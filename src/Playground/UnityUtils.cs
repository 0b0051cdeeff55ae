/*
 * Creates one GameObject that survives scene loads, puts one UnityCallbacks component on it, and
 * lets static callers subscribe to and unsubscribe from its update, quit and pause events.
 * Subscribing builds the object and component on first use, while unsubscribing before then does
 * nothing. Release drops both, so the next subscription builds new ones.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;


namespace Playground
{
	public class UnityUtils
	{
		/// <summary>
		/// The getter rebuilds this if Unity has destroyed it, because a destroyed GameObject
		/// compares equal to null.
		/// </summary>
		static GameObject mPlaygroundObject = null;

		public static GameObject	PlaygroundGameObject
		{
			get {
				if( mPlaygroundObject == null )
				{
					mPlaygroundObject	= new GameObject();
					// Keeps the object, and every subscription on it, alive when a new scene
					// loads.
					UnityEngine.Object.DontDestroyOnLoad( mPlaygroundObject );
					mPlaygroundObject.name	= "Playground";
				}
				return mPlaygroundObject;
			}
		}


		/// <summary>
		/// This is the one component that all the subscribe methods share; it is null until the
		/// first subscription and again after Release.
		/// </summary>
		static UnityCallbacks	callbacks;

		/// <summary>
		/// Destroy is deferred to the end of the frame; the callbacks are dropped at once, so later
		/// subscriptions go to a new component.
		/// </summary>
		public static void	Release()
		{
			if( null != mPlaygroundObject )
			{
				UnityEngine.Object.Destroy( mPlaygroundObject );
				mPlaygroundObject	= null;
				callbacks	= null;
			}
		}

		public static void	SubscribeUpdate( UnityCallbacks.Callback del )
		{
			CreateCallbacks();
			callbacks.UpdateNotify	+= del;
		}

		public static void	UnsubscribeUpdate( UnityCallbacks.Callback del )
		{
			if( callbacks != null )
				callbacks.UpdateNotify	-= del;
		}

		public static void	SubscribeOnQuit( UnityCallbacks.Callback del )
		{
			CreateCallbacks();
			callbacks.OnQuitNotify	+= del;
		}

		public static void	UnsubscribeOnQuit( UnityCallbacks.Callback del )
		{
			if( callbacks != null )
				callbacks.OnQuitNotify	-= del;
		}

		public static void	SubscribeOnPause( UnityCallbacks.BoolCallback del )
		{
			CreateCallbacks();
			if( callbacks != null )
				callbacks.OnPauseNotify	+= del;
		}

		public static void	UnsubscribeOnPause( UnityCallbacks.BoolCallback del )
		{
			if( callbacks != null )
				callbacks.OnPauseNotify	-= del;
		}

		public static void	SubscribeOnPauseDelayed( UnityCallbacks.BoolCallback del )
		{
			CreateCallbacks();
			if( callbacks != null )
				callbacks.OnPauseDelayed	+= del;
		}

		public static void	UnsubscribeOnPauseDelayed( UnityCallbacks.BoolCallback del )
		{
			if( callbacks != null )
				callbacks.OnPauseDelayed	-= del;
		}

		/// <summary>
		/// Adds the component only once; calling the getter also creates the holder object when
		/// needed.
		/// </summary>
		static void	CreateCallbacks()
		{
			if( callbacks == null )
				callbacks	= PlaygroundGameObject.AddComponent<UnityCallbacks>();
		}
	}


}

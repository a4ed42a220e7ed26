/*
 * Wraps a Java object built inside the running Unity activity, so IService calls by method name
 * become Java calls on Android; Dispose releases the three Java references it holds.
 */
using UnityEngine;
using System;

namespace LanreTro
{
	public class AndroidService: IService, IDisposable
	{
		private AndroidJavaClass classUnityPlayer;
		private AndroidJavaObject currentActivityObj;
		private AndroidJavaObject Service;

		public AndroidService(string a_className)
        {
			classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			currentActivityObj = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			// The named Java class is built with the current activity as its only constructor
			// argument.
			Service = new AndroidJavaObject(a_className,currentActivityObj);	
		}

		public void Dispose ()
		{
			classUnityPlayer.Dispose();
			currentActivityObj.Dispose();
			Service.Dispose();
		}

		public void Call(string methodName, params object[] jargs)
        {
			Service.Call(methodName, jargs);
		}
	}
}

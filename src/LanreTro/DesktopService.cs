using System;
using System.Collections;
using UnityEngine;

namespace LanreTro
{
	/// <summary>
	/// The desktop side of the database and download services: HTTP requests to the platform's
	/// server, made from the GameObject that SetUnityResponseHandler names.
	/// </summary>
	public class DesktopService : IService
	{
		private GameObject mResponder;

		private DesktopConnectionHelper Helper
		{
			get { return mResponder.GetComponent<DesktopConnectionHelper>(); }
		}

		public void Call(string methodName, params object[] args)
		{
			if (methodName == "SetUnityResponseHandler") {
				mResponder = GameObject.Find((string)args[0]);
				Send("Connect", Helper.mKioskId, Helper.mGameSecreteKey, Helper.mProductName, Helper.mGameSticksVersion);
			} else if (methodName == "DownloadPackage" || methodName == "DownloadResource") {
				Helper.StartCoroutine(Download((string)args[0]));
			} else {
				Send(methodName, args);
			}
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// One scheme for every action: server/action?session=..&amp;app=..&amp;arg=.. with the arguments in order.
		/// </summary>
		private void Send(string a_action, params object[] a_args)
		{
			string url = Helper.mServerUrl + "/" + a_action + "?session=" + Escape(Helper.mSessionId) + "&app=" + Escape(Helper.mAppId);
			foreach (object arg in a_args)
				url += "&arg=" + Escape(arg);
			mResponder.AddComponent<DatabaseRequest>().Request(a_action, url);
		}

		private static string Escape(object a_value)
		{
			return Uri.EscapeDataString(Convert.ToString(a_value));
		}

		/// <summary>
		/// A resource path is taken from the server address; a full URL stays as it is.
		/// </summary>
		private IEnumerator Download(string a_url)
		{
			WWW request = new WWW(new Uri(new Uri(Helper.mServerUrl), a_url).AbsoluteUri);
			while (!request.isDone) {
				Events.Raise(ZaldaVoServices.Events.OnDownloadProgress, a_url, (int)(request.progress * 100));
				yield return null;
			}
			if (string.IsNullOrEmpty(request.error))
				Events.Raise(ZaldaVoServices.Events.OnDownloadSuccess, a_url, request.text);
			else
				Events.Raise(ZaldaVoServices.Events.OnDownloadFailed, a_url, request.error);
			request.Dispose();
		}
	}
}

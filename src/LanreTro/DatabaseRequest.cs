/*
 * Runs one HTTP request per component: Request stores the action and starts a coroutine that waits
 * for the reply, routes it, then removes the component. For "Connect" it pulls the session cookie
 * and the app version out of the reply.
 */
using System.Collections;
using System;
using LitJson;

namespace LanreTro
{
	public class DatabaseRequest : UnityEngine.MonoBehaviour {
		public string action;
		private UnityEngine.WWW webRequest;
		
		public void Request(string a_action, string a_url)
		{
			action = a_action;
			UnityEngine.Debug.Log (a_url);
			webRequest = new UnityEngine.WWW(a_url);
			// The coroutine must start after webRequest is set, since it yields on that object.
			StartCoroutine(WaitForResponse ());
		}

		public IEnumerator WaitForResponse()
		{
			yield return webRequest;

			// A failed request raises OnDatabaseFailed with its error. The "Connect" reply fills the
			// session and app id on the DesktopConnectionHelper of the same GameObject. Any other
			// action is sent back as "<action>Success", e.g. "LeaderBoard_GetTop50Success".
			if (!string.IsNullOrEmpty (webRequest.error)) {
				Events.Raise (ZaldaVoServices.Events.OnDatabaseFailed, webRequest.error);
			} else if (action == "Connect") {
				gameObject.GetComponent <DesktopConnectionHelper> ().mSessionId =  getSessionID (webRequest.responseHeaders.ContainsKey ("SET-COOKIE") ? webRequest.responseHeaders ["SET-COOKIE"] : string.Empty);
				gameObject.GetComponent <DesktopConnectionHelper> ().mAppId =  getGameId (webRequest.text, gameObject.GetComponent <DesktopConnectionHelper> ().mPackageName);
			} else {
				UnityEngine.Debug.Log (webRequest.text);
				gameObject.SendMessage (action + "Success", webRequest.text);
			}
			webRequest.Dispose ();
			UnityEngine.GameObject.Destroy (this);
		}

		/// <summary>
		/// Splits the cookie header on ';' and then on '=', and keeps the value of the last part
		/// named exactly JSESSIONID, so "JSESSIONID=abc;Path=/" gives "abc". With no such part the
		/// result stays empty.
		/// </summary>
		private string getSessionID (string a_headers)
		{
			var returnVal = string.Empty;
			var headerParts = a_headers.Split (';');
			foreach (var item in headerParts) {
				var nameAndValue = item.Split ('=');
				if (nameAndValue [0] == "JSESSIONID") {
					returnVal = nameAndValue [1];
				}
			}
			return returnVal;
		}
		
		/// <summary>
		/// Walks body.config.apps in the reply and returns the version of the last app whose
		/// package equals a_packageName, or an empty string when none match.
		/// </summary>
		private string getGameId (string a_jsonResponse, string a_packageName)
		{
			var returnVal = string.Empty;
			var connectResult = JsonMapper.ToObject (a_jsonResponse);
			var appsList = connectResult ["body"] ["config"] ["apps"];
			for (int i = 0; i < appsList.Count; i++) {
				if (appsList [i] ["package"].ToString () == a_packageName) {
					returnVal = appsList [i] ["version"].ToString ();
				}
			}
			return returnVal;
		}
	}
}

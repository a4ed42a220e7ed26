/*
 * Provides a static front over platform services. A lazily built singleton holds a database
 * service, a download service and a test service, plus a shared Events object. On Android each
 * service wraps a Java class; elsewhere DesktopService and DummyService objects are used. Each
 * static request forwards its method name and arguments through IService.Call and returns nothing,
 * and every service is told to answer to the GameObject named "GameStickAPIs". Achievements and
 * AchievementItem map an achievement list reply.
 */
using UnityEngine;
using System;
using LitJson;

namespace LanreTro
{	
	public class ZaldaVoServices
	{
		private IService mDatabaseService;
		private IService mDownloadService;
		private IService mTestJniService;
		/// <summary>
		/// Created on the first read of Instance; every later read returns the same object.
		/// </summary>
		private static ZaldaVoServices mInstance;
		private Events mEvent;

		/// <summary>
		/// Private, so the services exist only through Instance, and the implementation is chosen
		/// once from Application.platform.
		/// </summary>
		private ZaldaVoServices ()
		{
			mEvent = new Events();
			if(Application.platform == RuntimePlatform.Android)
			{
				mDatabaseService = new AndroidService("com.zaldavo.gamestick.databaseinterfaceservice.unity.UnityDatabaseInterfaceService");
				mTestJniService = new AndroidService("com.zaldavo.gamestick.testjni.UnityTestJNI");
				mDownloadService = new AndroidService("com.zaldavo.gamestick.downloadservice.UnityDownloadService");
			}
			else
			{
				mDatabaseService = new DesktopService();
				mTestJniService = new DummyService();
				mDownloadService = new DesktopService();
			}
			// Registration runs last because it calls into all three services, which must already
			// be assigned.
			SetResponseHandler("GameStickAPIs");
		}

		public static ZaldaVoServices Instance 
		{
			get 
			{
				if (mInstance == null)
				{
					mInstance = new ZaldaVoServices ();
				}
				return mInstance;
			}
		}

		/// <summary>
		/// Disposes the three services and clears all Events subscriptions.
		/// </summary>
		public void Dispose()
		{
			mTestJniService.Dispose ();
			mDownloadService.Dispose ();
			mDatabaseService.Dispose();
			mEvent.ClearAll();
		}

		private void SetResponseHandler (string a_gameObjectName)
		{
			mTestJniService.Call ("SetUnityResponseHandler", a_gameObjectName);
			mDownloadService.Call ("SetUnityResponseHandler", a_gameObjectName);
			mDatabaseService.Call ("SetUnityResponseHandler", a_gameObjectName);
		}

		public static void TestJNI()
		{
			// Goes to the test service, which is a DummyService when not on Android.
			Instance.mTestJniService.Call("TestJNI");
		}

		/// <summary>
		/// Download package from server. a_packageUrl is full url to package.
		/// </summary>
		/// <param name="a_packageUrl">A package URL.</param>
		public static void DownloadPackage (string a_packageUrl)
		{
			Instance.mDownloadService.Call ("DownloadPackage", a_packageUrl);
		}

		/// <summary>
		/// Download resource from resource path. a_resourcePath is only resource path, not full URL path.
		/// </summary>
		/// <param name="a_resourcePath">A resource path.</param>
		public static void DownloadResource (string a_resourcePath)
		{
			Instance.mDownloadService.Call ("DownloadResource", a_resourcePath);
		}

		/// <summary>
		/// Every request below reads Instance first, so the first call to any of them builds the
		/// services. a_screenID defaults to 0 and is always passed as the last argument.
		/// </summary>
		public static void LeaderBoard_GetTop50(int a_screenID = 0)
		{
			Instance.mDatabaseService.Call ("LeaderBoard_GetTop50", a_screenID);
		}
		
		public static void LeaderBoard_GetRange(int a_rangeFrom, int a_rangeTo, int a_screenID = 0)
		{
			Instance.mDatabaseService.Call ("LeaderBoard_GetRange", a_rangeFrom, a_rangeTo, a_screenID);
		}
		
		public static void LeaderBoard_GetNearest(int a_offset, bool isAscending, int a_screenID = 0)
		{
			Instance.mDatabaseService.Call ("LeaderBoard_GetNearest", a_offset, isAscending, a_screenID);
		}
		
		public static void LeaderBoard_SaveScore(int a_score, int a_screenID = 0)
		{
			Instance.mDatabaseService.Call ("LeaderBoard_SaveScore", a_score, a_screenID);
		}
		
		public static void Game_SaveState(byte[] a_state, int a_screenID = 0)
		{
			// The state bytes are sent as lowercase hex text, so {0x0a, 0xff} becomes "0aff";
			// GameSaveData.scoreData turns such text back into bytes.
			Instance.mDatabaseService.Call ("Game_SaveState", ByteArrayToString(a_state), a_screenID);
		}
		
		public static void Game_LoadState(int a_screenID = 0)
		{
			Instance.mDatabaseService.Call ("Game_LoadState", a_screenID);
		}
		
		public static void Achievement_GetAllAchievements(int a_screenID = 0)
		{
			Instance.mDatabaseService.Call("Achievement_GetAllAchievements", a_screenID);
		}
		
		public static void Achievement_SetAchievementComplete(string a_achievementId, int a_screenID = 0)
		{
			Instance.mDatabaseService.Call ("Achievement_SetAchievementComplete", a_achievementId, a_screenID);
		}
		
		public static void Analytics_GameEvent( string a_gameEvent, int a_screenID = 0)
		{
			Instance.mDatabaseService.Call ("Analytics_GameEvent", a_gameEvent, a_screenID);
		}
		
		public static void InAppPurchase_GetPurchasedItems(int a_screenID = 0)
		{
			Instance.mDatabaseService.Call ("InAppPurchase_GetPurchasedItems", a_screenID);
		}
		
		public static void InAppPurchase_GetItemsForPurchase(int a_screenID = 0)
		{
			Instance.mDatabaseService.Call ("InAppPurchase_GetItemsForPurchase", a_screenID);
		}
		
		public static void InAppPurchase_PurchaseItem(string a_itemTag, int a_screenID = 0)
		{
			Instance.mDatabaseService.Call ("InAppPurchase_PurchaseItem", a_itemTag, a_screenID);
		}
		
		public static void InAppPurchase_GetPurchasedItemURL(string a_itemTag, int a_screenID = 0)
		{
			Instance.mDatabaseService.Call ("InAppPurchase_GetPurchasedItemURL", a_itemTag, a_screenID);
		}
		
		public static Events Events
		{
			get { return Instance.mEvent; }
		}
		
		/// <summary>
		/// Writes two lowercase hex digits per byte, so the output is twice the input length; an
		/// empty array gives an empty string.
		/// </summary>
		public static string ByteArrayToString(byte[] ba)
		{
		  System.Text.StringBuilder hex = new System.Text.StringBuilder(ba.Length * 2);
		  foreach (byte b in ba)
		    hex.AppendFormat("{0:x2}", b);
		  return hex.ToString();
		}
		
		/// <summary>
		/// Reads the text two characters at a time as base-16 pairs. It expects an even length made
		/// only of hex digits, so "0AfF" gives {0x0a, 0xff}.
		/// </summary>
		public static byte[] StringToByteArray(String hex)
		{
		  int numberChars = hex.Length;
		  byte[] bytes = new byte[numberChars / 2];
		  for (int i = 0; i < numberChars; i += 2)
		    bytes[i / 2] = System.Convert.ToByte(hex.Substring(i, 2), 16);
		  return bytes;
		}
	}

	/// <summary>
	/// Maps an achievement list reply with LitJson; GetEntries returns body.achievement, where each
	/// item has an id, a name and a completed flag.
	/// </summary>
	public class Achievements{
		class AchievementsJson{
			public string action;
			public BodyElement body;
		}
		class BodyElement{
			public bool isOK;
			public string screenId;
			public string message;
			public LanreTro.AchievementItem[] achievement;
		}

		private AchievementsJson existingCollection;

		public Achievements (string jsonString)
		{
			existingCollection = JsonMapper.ToObject <AchievementsJson> (jsonString);
			Debug.Log (existingCollection);
		}

		public LanreTro.AchievementItem[] GetEntries(){
			return existingCollection.body.achievement;
		}
	}

	public class AchievementItem
	{
		public string id;
		public string name;
		public bool completed;
	}
}

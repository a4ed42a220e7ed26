/*
 * Holds one public delegate per service reply. Senders pass a field's current value to the static
 * Raise overloads, which call it only when it is set. ClearAll drops every subscriber at once
 * through reflection.
 */
using System;
using System.Reflection;

namespace LanreTro
{
	/// <summary>
	/// The handlers of every service reply, raised by DesktopService and ResponseHandler.
	/// </summary>
	public class Events
	{
		public Action<LeaderboardData> OnLeaderBoardGetTop50Success;
		public Action<LeaderboardData> OnLeaderBoardGetRangeSuccess;
		public Action<LeaderboardData> OnLeaderBoardGetNearestSuccess;
		public Action<string> OnLeaderBoardSaveScoreSuccess;
		public Action<string> OnGameSaveStateSuccess;
		public Action<GameSaveData> OnGameLoadStateSuccess;
		public Action<Achievements> OnAchievementGetAllAchievementsSuccess;
		public Action<string> OnAchievementSetAchievementCompleteSuccess;
		public Action<string> OnAnalyticsGameEventSuccess;
		public Action<AppItems> OnInAppPurchaseGetPurchasedItemsSuccess;
		public Action<AppItems> OnInAppPurchaseGetItemsForPurchaseSuccess;
		public Action<AppItems> OnInAppPurchaseGetPurchasedItemURLSuccess;
		public Action<bool> OnInAppPurchasePurchaseItemSuccess;
		public Action<string> OnDatabaseFailed;
		public Action<string, int> OnDownloadProgress;
		public Action<string, string> OnDownloadSuccess;
		public Action<string, string> OnDownloadFailed;

		public void ClearAll()
		{
			// GetFields() returns the public fields, which here are all the handlers, so a newly
			// added reply field is cleared too.
			foreach (FieldInfo handler in GetType().GetFields())
				handler.SetValue(this, null);
		}

		/// <summary>
		/// A handler that is null is skipped, so raising a reply that nobody subscribed to does
		/// nothing.
		/// </summary>
		public static void Raise<T>(Action<T> a_handler, T a_value)
		{
			if (a_handler != null)
				a_handler(a_value);
		}

		public static void Raise<T1, T2>(Action<T1, T2> a_handler, T1 a_first, T2 a_second)
		{
			if (a_handler != null)
				a_handler(a_first, a_second);
		}
	}
}

/*
 * Turns each server reply into an event. A reply reaches the private method named after its action
 * plus "Success". That method checks the JSON body through IsOK, wraps the whole reply text in its
 * data type and raises the matching Events field. A failed reply raises only OnDatabaseFailed and
 * skips the success event.
 */
using UnityEngine;
using LitJson;

namespace LanreTro
{
	/// <summary>
	/// Sits beside DesktopConnectionHelper on the GameObject that SetResponseHandler names. Each
	/// "&lt;action&gt;Success" reply that DatabaseRequest sends here is raised as its event, or as
	/// OnDatabaseFailed with its message when body.isOK is false.
	/// </summary>
	public class ResponseHandler : MonoBehaviour {
		#region Methods
		/// <summary>
		/// The data types receive the whole reply text, the same text IsOK reads "body" from, not
		/// the body alone.
		/// </summary>
		void LeaderBoard_GetTop50Success (string a_text) {
			if (IsOK (a_text))
				Events.Raise (ZaldaVoServices.Events.OnLeaderBoardGetTop50Success, new LeaderboardData (a_text));
		}

		void LeaderBoard_GetRangeSuccess (string a_text) {
			if (IsOK (a_text))
				Events.Raise (ZaldaVoServices.Events.OnLeaderBoardGetRangeSuccess, new LeaderboardData (a_text));
		}

		void LeaderBoard_GetNearestSuccess (string a_text) {
			if (IsOK (a_text))
				Events.Raise (ZaldaVoServices.Events.OnLeaderBoardGetNearestSuccess, new LeaderboardData (a_text));
		}

		/// <summary>
		/// Replies with no payload to wrap pass the raw reply text on.
		/// </summary>
		void LeaderBoard_SaveScoreSuccess (string a_text) {
			if (IsOK (a_text))
				Events.Raise (ZaldaVoServices.Events.OnLeaderBoardSaveScoreSuccess, a_text);
		}

		void Game_SaveStateSuccess (string a_text) {
			if (IsOK (a_text))
				Events.Raise (ZaldaVoServices.Events.OnGameSaveStateSuccess, a_text);
		}

		void Game_LoadStateSuccess (string a_text) {
			if (IsOK (a_text))
				Events.Raise (ZaldaVoServices.Events.OnGameLoadStateSuccess, new GameSaveData (a_text));
		}

		void Achievement_GetAllAchievementsSuccess (string a_text) {
			if (IsOK (a_text))
				Events.Raise (ZaldaVoServices.Events.OnAchievementGetAllAchievementsSuccess, new Achievements (a_text));
		}

		void Achievement_SetAchievementCompleteSuccess (string a_text) {
			if (IsOK (a_text))
				Events.Raise (ZaldaVoServices.Events.OnAchievementSetAchievementCompleteSuccess, a_text);
		}

		void Analytics_GameEventSuccess (string a_text) {
			if (IsOK (a_text))
				Events.Raise (ZaldaVoServices.Events.OnAnalyticsGameEventSuccess, a_text);
		}

		void InAppPurchase_GetPurchasedItemsSuccess (string a_text) {
			if (IsOK (a_text))
				Events.Raise (ZaldaVoServices.Events.OnInAppPurchaseGetPurchasedItemsSuccess, new AppItems (a_text));
		}

		void InAppPurchase_GetItemsForPurchaseSuccess (string a_text) {
			if (IsOK (a_text))
				Events.Raise (ZaldaVoServices.Events.OnInAppPurchaseGetItemsForPurchaseSuccess, new AppItems (a_text));
		}

		void InAppPurchase_GetPurchasedItemURLSuccess (string a_text) {
			if (IsOK (a_text))
				Events.Raise (ZaldaVoServices.Events.OnInAppPurchaseGetPurchasedItemURLSuccess, new AppItems (a_text));
		}

		/// <summary>
		/// Here the handler gets a bool from GetPurchaseResult rather than the item list.
		/// </summary>
		void InAppPurchase_PurchaseItemSuccess (string a_text) {
			if (IsOK (a_text))
				Events.Raise (ZaldaVoServices.Events.OnInAppPurchasePurchaseItemSuccess, new AppItems (a_text).GetPurchaseResult ());
		}

		/// <summary>
		/// The text must be JSON with an object under "body", and isOK must be a JSON boolean for
		/// the cast.
		/// </summary>
		private bool IsOK (string a_text) {
			JsonData body = JsonMapper.ToObject (a_text) ["body"];
			if ((bool)body ["isOK"])
				return true;
			// For example, a body with isOK false and message "No session: Connect first" raises
			// OnDatabaseFailed with that message. The false return keeps the caller from raising
			// its success event.
			Events.Raise (ZaldaVoServices.Events.OnDatabaseFailed, (string)body ["message"]);
			return false;
		}
		#endregion Methods
	}
}

using System;
using System.IO;
using System.Linq;
using LanreTro;
using UnityEngine;
using Xunit;

public class ServiceTests
{
	static Events On { get { return ZaldaVoServices.Events; } }

	public ServiceTests()
	{
		Assert.NotEmpty(Scene.Helper.mSessionId);
		// Clears handlers left by earlier tests, whose lambdas would otherwise still fire on this
		// test's replies.
		On.ClearAll();
	}

	static string Failure(Action a_call)
	{
		// Returns the message of the database-failed event raised by the call.
		return Scene.Await<string>(h => On.OnDatabaseFailed += h, a_call);
	}

	[Fact]
	public void ConnectGivesSessionAndTheListedPackagesAppId()
	{
		// Scene passed "com.lanretro.test=42" to the server, so only that package gets app id
		// "42"; the unlisted one below gets "".
		Assert.Equal("42", Scene.Helper.mAppId);
		DesktopConnectionHelper other = Scene.Responder("Other", "com.unlisted");
		// Points the service at the "Other" object; pumping until its DatabaseRequest is gone
		// waits for that connect reply.
		new DesktopService().Call("SetUnityResponseHandler", "Other");
		Scene.Pump(() => other.GetComponent<DatabaseRequest>() == null);
		Assert.NotEmpty(other.mSessionId);
		Assert.NotEqual(Scene.Helper.mSessionId, other.mSessionId);
		Assert.Equal("", other.mAppId);
	}

	[Fact]
	public void LeaderboardKeepsScoresAndAnswersTopRangeAndNearest()
	{
		// Scores go in unsorted as 300, 100, 200, and each save must reply isOK true.
		foreach (int score in new[] { 300, 100, 200 })
			Assert.Contains("\"isOK\":true", Scene.Await<string>(h => On.OnLeaderBoardSaveScoreSuccess += h, () => ZaldaVoServices.LeaderBoard_SaveScore(score)));
		LeaderboardDataItem[] top = Scene.Await<LeaderboardData>(h => On.OnLeaderBoardGetTop50Success += h, () => ZaldaVoServices.LeaderBoard_GetTop50()).GetEntries();
		Assert.Equal(new[] { 300, 200, 100 }, top.Select(e => e.score));
		Assert.Equal(new[] { 1, 2, 3 }, top.Select(e => e.rank));
		// The name is the kiosk id that Scene.Responder set as "kiosk " plus the object name.
		Assert.Equal("kiosk GameStickAPIs", top[0].name);
		// Range 2 to 3 returns ranks 2 and 3, scores 200 and 100, so both ends are included.
		LeaderboardDataItem[] range = Scene.Await<LeaderboardData>(h => On.OnLeaderBoardGetRangeSuccess += h, () => ZaldaVoServices.LeaderBoard_GetRange(2, 3)).GetEntries();
		Assert.Equal(new[] { 200, 100 }, range.Select(e => e.score));
		LeaderboardDataItem[] near = Scene.Await<LeaderboardData>(h => On.OnLeaderBoardGetNearestSuccess += h, () => ZaldaVoServices.LeaderBoard_GetNearest(1, false)).GetEntries();
		Assert.Equal(new[] { 2, 1 }, near.Select(e => e.rank));
	}

	[Fact]
	public void SavedStateLoadsAsTheSameBytes()
	{
		byte[] state = { 0, 9, 255, 16 };
		Scene.Await<string>(h => On.OnGameSaveStateSuccess += h, () => ZaldaVoServices.Game_SaveState(state));
		GameSaveData loaded = Scene.Await<GameSaveData>(h => On.OnGameLoadStateSuccess += h, () => ZaldaVoServices.Game_LoadState());
		Assert.Equal(state, loaded.scoreData);
	}

	[Fact]
	public void AchievementsAreListedCompletedAndUnknownIdsFail()
	{
		// Refetches on every call, so the second check sees the server's updated state.
		Func<AchievementItem[]> all = () => Scene.Await<Achievements>(h => On.OnAchievementGetAllAchievementsSuccess += h, () => ZaldaVoServices.Achievement_GetAllAchievements()).GetEntries();
		Assert.False(all().Single(a => a.id == "234").completed);
		Scene.Await<string>(h => On.OnAchievementSetAchievementCompleteSuccess += h, () => ZaldaVoServices.Achievement_SetAchievementComplete("234"));
		Assert.True(all().Single(a => a.id == "234").completed);
		// An unknown id fails, and the failure message names it.
		Assert.Contains("999", Failure(() => ZaldaVoServices.Achievement_SetAchievementComplete("999")));
	}

	[Fact]
	public void AnalyticsEventIsAccepted()
	{
		Assert.Contains("\"isOK\":true", Scene.Await<string>(h => On.OnAnalyticsGameEventSuccess += h, () => ZaldaVoServices.Analytics_GameEvent("level 1 done")));
	}

	[Fact]
	public void PurchaseIsUnpaidUntilTheBillingStandInIsPaid()
	{
		Func<Action, bool> purchase = call => Scene.Await<bool>(h => On.OnInAppPurchasePurchaseItemSuccess += h, call);
		AppItem[] forSale = Scene.Await<AppItems>(h => On.OnInAppPurchaseGetItemsForPurchaseSuccess += h, () => ZaldaVoServices.InAppPurchase_GetItemsForPurchase()).GetEntries();
		Assert.Equal(new[] { "16", "20" }, forSale.Select(i => i.tag));
		Assert.False(purchase(() => ZaldaVoServices.InAppPurchase_PurchaseItem("16")));
		// Paid is reset in finally so later purchases see the unpaid default again.
		StandInServer.Paid = true;
		try {
			Assert.True(purchase(() => ZaldaVoServices.InAppPurchase_PurchaseItem("20")));
		} finally {
			StandInServer.Paid = false;
		}
		AppItem[] bought = Scene.Await<AppItems>(h => On.OnInAppPurchaseGetPurchasedItemsSuccess += h, () => ZaldaVoServices.InAppPurchase_GetPurchasedItems()).GetEntries();
		Assert.Equal(new[] { "20" }, bought.Select(i => i.tag));
		AppItem[] url = Scene.Await<AppItems>(h => On.OnInAppPurchaseGetPurchasedItemURLSuccess += h, () => ZaldaVoServices.InAppPurchase_GetPurchasedItemURL("20")).GetEntries();
		Assert.Equal("items/20", url.Single().url);
		// A URL for the unbought item 16 fails with a message that names it.
		Assert.Contains("16", Failure(() => ZaldaVoServices.InAppPurchase_GetPurchasedItemURL("16")));
	}

	[Fact]
	public void DownloadReportsProgressThenTextOrFailure()
	{
		// Progress starts at -1 and keeps the highest report, so the range check below proves at
		// least one progress event arrived.
		int progress = -1;
		On.OnDownloadProgress += (url, percent) => progress = Math.Max(progress, percent);
		// The handler joins url and text into one string; the url is reported as the relative name
		// that was requested.
		string text = Scene.Await<string>(h => On.OnDownloadSuccess += (url, t) => h(url + " " + t), () => ZaldaVoServices.DownloadResource("notes.txt"));
		Assert.Equal("notes.txt " + new string('x', 200000), text);
		Assert.InRange(progress, 0, 100);
		string error = Scene.Await<string>(h => On.OnDownloadFailed += (url, e) => h(url + " " + e), () => ZaldaVoServices.DownloadPackage(Scene.ServerUrl + "/missing.zip"));
		Assert.Equal(Scene.ServerUrl + "/missing.zip 404 Not Found", error);
	}

	[Fact]
	public void CallWithoutSessionOrServerFails()
	{
		// The session is restored in finally because every test shares this helper.
		string session = Scene.Helper.mSessionId;
		Scene.Helper.mSessionId = "expired";
		try {
			Assert.Contains("No session", Failure(() => ZaldaVoServices.LeaderBoard_GetTop50()));
		} finally {
			Scene.Helper.mSessionId = session;
		}
		// Only that some failure message arrives is checked here, not its wording.
		Scene.Helper.mServerUrl = "http://127.0.0.1:1";
		try {
			Assert.NotEmpty(Failure(() => ZaldaVoServices.LeaderBoard_GetTop50()));
		} finally {
			Scene.Helper.mServerUrl = Scene.ServerUrl;
		}
	}

	[Fact]
	public void HexHelpersRoundTripAndRejectOddLength()
	{
		// Each byte becomes two lowercase hex digits: 0 gives "00", 10 gives "0a", 255 gives "ff".
		Assert.Equal("000aff", ZaldaVoServices.ByteArrayToString(new byte[] { 0, 10, 255 }));
		Assert.Equal(new byte[] { 0, 10, 255 }, ZaldaVoServices.StringToByteArray("000aff"));
		// Three digits can't form whole bytes, so this input throws.
		Assert.Throws<ArgumentOutOfRangeException>(() => ZaldaVoServices.StringToByteArray("0af"));
	}

	[Fact]
	public void AndroidServiceHandsEachCallToItsJavaClass()
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		// Captures console output to see the Java calls; the original writer is restored in
		// finally.
		Console.SetOut(output);
		try {
			new AndroidService("com.example.Service").Call("LeaderBoard_GetRange", 0, 50, 1);
		} finally {
			Console.SetOut(console);
		}
		Assert.Contains("new com.example.Service(com.unity3d.player.UnityPlayer.currentActivity)", output.ToString());
		// The method call is printed with its arguments joined by ", ".
		Assert.Contains("com.example.Service.LeaderBoard_GetRange(0, 50, 1)", output.ToString());
	}
}

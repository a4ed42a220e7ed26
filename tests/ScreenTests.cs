using System;
using System.Reflection;
using LanreTro;
using UnityEngine;
using Xunit;

public class ScreenTests : IDisposable
{
	ExampleServiceRequests mScreen;

	public ScreenTests()
	{
		Assert.NotEmpty(Scene.Helper.mSessionId);
		ZaldaVoServices.Events.ClearAll();
		mScreen = new GameObject("Screen").AddComponent<ExampleServiceRequests>();
		Frames(null, 1);
	}

	public void Dispose()
	{
		UnityEngine.Object.Destroy(mScreen.gameObject);
	}

	/// <summary>
	/// Reads a private instance field by reflection, so a renamed field fails only at run time.
	/// </summary>
	object Field(string a_name)
	{
		return typeof(ExampleServiceRequests).GetField(a_name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mScreen);
	}

	static void Frames(string a_input, int a_count)
	{
		for (int i = 0; i < a_count; i++)
			Engine.Frame(a_input);
	}

	[Fact]
	public void LetterKeyCallsTheServerAndTheReplyReachesTheLabel()
	{
		Scene.Pump(() => (string)Field("databaseResponse") == "LanreTro.LeaderboardData", "q");
	}

	[Fact]
	public void StickWrapsAndFireRunsTheHighlightedCellOncePerQuarterSecond()
	{
		int calls = 0;
		ZaldaVoServices.Events.OnAnalyticsGameEventSuccess += reply => calls++;
		Frames("Horizontal -1", 2);
		Assert.Equal(0, Field("selectedIndex"));
		Frames(null, 8);
		Frames("Vertical 1", 1);
		Assert.Equal(12, Field("selectedIndex"));
		Frames(null, 8);
		Frames("Horizontal -1", 1);
		Frames(null, 8);
		Frames("Horizontal -1", 1);
		Assert.Equal(10, Field("selectedIndex"));
		Frames("Fire1 1", 2);
		// Pump waits for calls to equal exactly one, so holding Fire1 over two frames must not
		// fire twice.
		Scene.Pump(() => calls == 1 && Scene.Helper.GetComponent<DatabaseRequest>() == null);
		Frames(null, 8);
		Scene.Pump(() => calls == 2, "Fire1 1");
	}
}

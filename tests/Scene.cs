using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using LanreTro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What a scene would hold for the tests: the server stand-in on a free port, serving files from a
/// folder of its own, and the responder GameObject that ZaldaVoServices connects through.
/// </summary>
static class Scene
{
	public static readonly string Root = Directory.CreateTempSubdirectory().FullName;
	public static readonly string ServerUrl;
	public static readonly DesktopConnectionHelper Helper;

	static Scene()
	{
		File.WriteAllText(Path.Combine(Root, "notes.txt"), new string('x', 200000));
		ServerUrl = StandInServer.Start("--urls", "http://127.0.0.1:0", "--root", Root, "--apps", "com.lanretro.test=42").Urls.First();
		Helper = Responder("GameStickAPIs", "com.lanretro.test");
		ZaldaVoServices.Events.ClearAll();
		Pump(() => Helper.GetComponent<DatabaseRequest>() == null);
	}

	public static DesktopConnectionHelper Responder(string a_name, string a_packageName)
	{
		GameObject responder = new GameObject(a_name);
		DesktopConnectionHelper helper = responder.AddComponent<DesktopConnectionHelper>();
		helper.mServerUrl = ServerUrl;
		helper.mKioskId = "kiosk " + a_name;
		helper.mGameSecreteKey = "secret";
		helper.mPackageName = a_packageName;
		responder.AddComponent<ResponseHandler>();
		return helper;
	}

	/// <summary>
	/// Runs frames, the first with that input, until the condition holds; ten seconds at most.
	/// </summary>
	public static void Pump(Func<bool> a_until, string a_input = null)
	{
		Stopwatch watch = Stopwatch.StartNew();
		Engine.Frame(a_input);
		while (!a_until()) {
			Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
			Thread.Sleep(2);
			Engine.Frame(null);
		}
	}

	/// <summary>
	/// Subscribes to one event, makes the call and runs frames until the event comes with its value.
	/// </summary>
	public static T Await<T>(Action<Action<T>> a_subscribe, Action a_call)
	{
		bool raised = false;
		T value = default(T);
		a_subscribe(v => { raised = true; value = v; });
		a_call();
		Pump(() => raised);
		return value;
	}
}

// Stand-in for the platform's server, which is not here: it keeps everything in memory and answers
// what the scripts send (/<action>?session=..&app=..&arg=..&arg=.., the last arg the screen id).
// Any other path is the file at that path in the folder --root; --apps lists package=version pairs.
using System.Text;
using System.Text.Json.Nodes;

public class StandInServer
{
	/// <summary>
	/// The billing stand-in: a purchase stays unpaid unless a test's own call sets this.
	/// </summary>
	public static bool Paid;

	static void Main(string[] args)
	{
		Start(args).WaitForShutdown();
	}

	public static WebApplication Start(params string[] args)
	{
		WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
		builder.Logging.ClearProviders();
		WebApplication app = builder.Build();
		string root = app.Configuration["root"] ?? ".";
		string[] apps = (app.Configuration["apps"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
		string[] achievements = { "234", "10101", "7" };
		Dictionary<string, double> items = new() { ["16"] = 0.99, ["20"] = 1.99 };
		Dictionary<string, string> sessions = new();
		List<(string name, int score)> scores = new();
		Dictionary<string, string> states = new();
		HashSet<string> done = new();
		HashSet<string> bought = new();
		List<string> events = new();

		List<(string name, int score, int rank)> Ranked() =>
			scores.OrderByDescending(s => s.score).Select((s, i) => (s.name, s.score, i + 1)).ToList();
		JsonArray Entries(IEnumerable<(string name, int score, int rank)> entries) =>
			new(entries.Select(e => (JsonNode)new JsonObject { ["name"] = e.name, ["score"] = e.score, ["rank"] = e.rank }).ToArray());
		JsonArray Items(IEnumerable<string> tags, bool withUrl = false) =>
			new(tags.Select(t => (JsonNode)new JsonObject { ["tag"] = t, ["name"] = "Item " + t, ["price"] = items[t], ["url"] = withUrl ? "items/" + t : null }).ToArray());
		void Fail(JsonObject body, string message)
		{
			body["isOK"] = false;
			body["message"] = message;
		}

		Dictionary<string, Action<string, string[], JsonObject>> actions = new()
		{
			["LeaderBoard_SaveScore"] = (kiosk, a, body) => scores.Add((kiosk, int.Parse(a[0]))),
			["LeaderBoard_GetTop50"] = (kiosk, a, body) => body["entries"] = Entries(Ranked().Take(50)),
			["LeaderBoard_GetRange"] = (kiosk, a, body) =>
				body["entries"] = Entries(Ranked().Where(e => e.rank >= int.Parse(a[0]) && e.rank <= int.Parse(a[1]))),
			["LeaderBoard_GetNearest"] = (kiosk, a, body) =>
			{
				var ranked = Ranked();
				int best = ranked.FindIndex(e => e.name == kiosk) + 1;
				var near = ranked.Where(e => best > 0 && Math.Abs(e.rank - best) <= int.Parse(a[0]));
				body["entries"] = Entries(bool.Parse(a[1]) ? near : near.Reverse());
			},
			["Game_SaveState"] = (kiosk, a, body) => states[kiosk] = a[0],
			["Game_LoadState"] = (kiosk, a, body) =>
				body["appSecret"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(states.GetValueOrDefault(kiosk, ""))),
			["Achievement_GetAllAchievements"] = (kiosk, a, body) => body["achievement"] = new JsonArray(achievements.Select(id =>
				(JsonNode)new JsonObject { ["id"] = id, ["name"] = "Achievement " + id, ["completed"] = done.Contains(kiosk + "/" + id) }).ToArray()),
			["Achievement_SetAchievementComplete"] = (kiosk, a, body) =>
			{
				if (achievements.Contains(a[0]))
					done.Add(kiosk + "/" + a[0]);
				else
					Fail(body, "Unknown achievement " + a[0]);
			},
			["Analytics_GameEvent"] = (kiosk, a, body) => events.Add(kiosk + ": " + a[0]),
			["InAppPurchase_GetItemsForPurchase"] = (kiosk, a, body) => body["application"] = Items(items.Keys),
			["InAppPurchase_PurchaseItem"] = (kiosk, a, body) =>
			{
				if (Paid && items.ContainsKey(a[0]))
				{
					bought.Add(kiosk + "/" + a[0]);
					body["message"] = "CLOSEPAYMENT";
				}
				else
					body["message"] = "NOT PAID";
			},
			["InAppPurchase_GetPurchasedItems"] = (kiosk, a, body) =>
				body["application"] = Items(items.Keys.Where(t => bought.Contains(kiosk + "/" + t))),
			["InAppPurchase_GetPurchasedItemURL"] = (kiosk, a, body) =>
			{
				if (bought.Contains(kiosk + "/" + a[0]))
					body["application"] = Items(new[] { a[0] }, true);
				else
					Fail(body, "Item " + a[0] + " is not purchased");
			},
		};

		app.Run(async context =>
		{
			string action = context.Request.Path.Value!.Trim('/');
			string[] a = context.Request.Query["arg"].ToArray()!;
			JsonObject? body = new() { ["isOK"] = true, ["message"] = "OK" };
			lock (sessions)
			{
				if (action == "Connect")
				{
					string id = Guid.NewGuid().ToString("N");
					sessions[id] = a[0];
					context.Response.Headers.SetCookie = "JSESSIONID=" + id + ";Path=/";
					body["config"] = new JsonObject { ["apps"] = new JsonArray(apps.Select(p =>
						(JsonNode)new JsonObject { ["package"] = p.Split('=')[0], ["version"] = p.Split('=')[1] }).ToArray()) };
				}
				else if (actions.TryGetValue(action, out var handler))
				{
					body["screenId"] = a.LastOrDefault();
					if (sessions.TryGetValue(context.Request.Query["session"].ToString(), out string? kiosk))
						handler(kiosk, a, body);
					else
						Fail(body, "No session: Connect first");
				}
				else
					body = null;
			}
			string file = Path.Combine(root, action);
			if (body != null)
				await context.Response.WriteAsJsonAsync(new JsonObject { ["action"] = action, ["body"] = body });
			else if (File.Exists(file))
			{
				context.Response.ContentLength = new FileInfo(file).Length;
				await context.Response.SendFileAsync(Path.GetFullPath(file));
			}
			else
				context.Response.StatusCode = 404;
		});
		app.Start();
		return app;
	}
}

// The start: does the engine's part that a scene would, builds its objects and runs the stand-in's
// frame loop at about 30 frames a second. Settings come from the environment: ZALDAVO_SERVER,
// ZALDAVO_KIOSK, ZALDAVO_SECRET, ZALDAVO_PACKAGE (and UNITY_PLATFORM). Each typed line is one
// frame's input. "bird TYPE X Y" runs HYBird with that type and flyingVelocity instead.
using System;
using System.Collections.Concurrent;
using System.Threading;
using LanreTro;
using UnityEngine;

// Any other argument count falls through to the service mode below; in bird mode TYPE must parse
// as an int and X and Y as floats in the current culture, or the parse throws before any frame
// runs.
if (args.Length == 4 && args[0] == "bird")
{
	GameObject bird = new GameObject("Bird");
	bird.transform.position = new Vector3(-8f, 0f, 0f);
	// The angle starts locked, so the "angle free" part of the stop report reads true only if
	// something cleared fixedAngle by then.
	Rigidbody2D body = bird.AddComponent<Rigidbody2D>();
	body.fixedAngle = true;
	bird.AddComponent<AudioSource>();
	HYBird script = bird.AddComponent<HYBird>();
	script.type = int.Parse(args[1]);
	script.flyingVelocity = new Vector2(float.Parse(args[2]), float.Parse(args[3]));
	// The Animator sits on a child named "bird" under the bird; Transform.Find("bird") finds it
	// only with exactly this name and parent.
	GameObject sprite = new GameObject("bird");
	sprite.transform.parent = bird.transform;
	Animator animator = sprite.AddComponent<Animator>();
	GameObject pipe = new GameObject("Pipe");
	pipe.tag = "Pipes";
	Collider2D pipeCollider = pipe.AddComponent<Collider2D>();
	// Runs when HYGame raises the stop, so it prints the animator flag, explosion clone, angle and
	// sound as they are at that moment.
	HYGame.OnBirdStopped += (stopped, collision) => Console.WriteLine("HYGame: " + stopped.name + " stopped by " + collision.collider.name
		+ "; isDead " + animator.GetBool("isDead") + ", explosion " + (GameObject.Find("explosionParticle(Clone)") != null)
		+ ", angle free " + !body.fixedAngle + ", pipe sound " + bird.GetComponent<AudioSource>().isPlaying);
	// Ends only once Destroy has taken "Bird" out of the scene list; a bird that is never
	// destroyed keeps this loop running.
	for (int frame = 0; GameObject.Find("Bird") != null; frame++)
	{
		Engine.Frame(null);
		// Fifteen frames of 1/30 s each print the state every half second of game time.
		if (frame % 15 == 0)
			Console.WriteLine("t " + Time.time.ToString("F1") + ": bird at " + bird.transform.position + ", velocity " + body.velocity);
		// The pipe stays at the origin, so a bird moving 2 units a second from x = -8 reaches it
		// after about 4 s (120 frames); the dead check stops repeat collisions.
		if (!script.dead && bird.transform.position.x >= pipe.transform.position.x)
			bird.SendMessage("OnCollisionEnter2D", new Collision2D { relativeVelocity = body.velocity, collider = pipeCollider });
		// Only paces real time; Time.time advances 1/30 s per frame however long the sleep is.
		Thread.Sleep(33);
	}
	Console.WriteLine("t " + Time.time.ToString("F1") + ": bird destroyed, gray explosion " + (GameObject.Find("grayExplosionParticle(Clone)") != null));
	return;
}

// DesktopService finds its responder by this name and reads the helper from it, so both components
// must sit on this object.
GameObject responder = new GameObject("GameStickAPIs");
DesktopConnectionHelper helper = responder.AddComponent<DesktopConnectionHelper>();
// An unset variable keeps the helper's own default server address.
helper.mServerUrl = Environment.GetEnvironmentVariable("ZALDAVO_SERVER") ?? helper.mServerUrl;
helper.mKioskId = Environment.GetEnvironmentVariable("ZALDAVO_KIOSK") ?? "kiosk-1";
helper.mGameSecreteKey = Environment.GetEnvironmentVariable("ZALDAVO_SECRET") ?? "secret";
helper.mPackageName = Environment.GetEnvironmentVariable("ZALDAVO_PACKAGE") ?? "com.lanretro.example";
responder.AddComponent<ResponseHandler>();
new GameObject("ExampleServiceRequests").AddComponent<ExampleServiceRequests>();

ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
// A background thread reads the console so a waiting ReadLine never stalls frames and does not
// keep the process alive at exit.
new Thread(() => { for (string line; (line = Console.ReadLine()) != null;) typed.Enqueue(line.Trim()); }) { IsBackground = true }.Start();
// Runs until Application.Quit sets Engine.quit.
while (!Engine.quit)
{
	string input;
	// An empty queue leaves input null, a frame with no input; lines typed faster than 30 a second
	// wait for later frames, one per frame.
	typed.TryDequeue(out input);
	Engine.Frame(input);
	Thread.Sleep(33);
}

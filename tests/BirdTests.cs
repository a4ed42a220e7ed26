using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BirdTests
{
	static HYBird NewBird(string a_name, int a_type, float a_x, float a_y, float a_fall)
	{
		GameObject bird = new GameObject(a_name);
		bird.transform.position = new Vector3(a_x, a_y, 0f);
		// a_fall is the starting y velocity, before the first gravity step.
		bird.AddComponent<Rigidbody2D>().velocity = new Vector2(0f, a_fall);
		bird.AddComponent<AudioSource>();
		HYBird script = bird.AddComponent<HYBird>();
		script.type = a_type;
		script.flyingVelocity = new Vector2(1f, 5f);
		GameObject sprite = new GameObject("bird");
		sprite.transform.parent = bird.transform;
		sprite.AddComponent<Animator>();
		return script;
	}

	/// <summary>
	/// One frame: gravity adds a fall of 9.81/30, then HYBird's FixedUpdate.
	/// </summary>
	static Vector2 VelocityAfterAFrame(int a_type, float a_x, float a_y, float a_fall)
	{
		HYBird bird = NewBird("Flying bird", a_type, a_x, a_y, a_fall);
		Engine.Frame(null);
		// Destroying takes the bird out of later frames; its components stay readable, so the
		// velocity is still there.
		UnityEngine.Object.Destroy(bird.gameObject);
		return bird.rigidbody2D.velocity;
	}

	[Fact]
	public void BirdReflapsPastTheFallThresholdOrTheFloorAndTypeFourSpeedsUpPastMinusFive()
	{
		// -4 - 9.81/30 = -4.327, no reflap; -4.5 gives -4.827, which reflaps to (1, 5).
		Assert.Equal(-4.327f, VelocityAfterAFrame(0, 0f, 0f, -4f).y, 3);
		Assert.Equal(new Vector2(1f, 5f), VelocityAfterAFrame(0, 0f, 0f, -4.5f));
		// From y = -2.3 the step moves the bird to about -2.311 and it reflaps.
		Assert.Equal(new Vector2(1f, 5f), VelocityAfterAFrame(0, 0f, -2.3f, 0f));
		// Type 4 with a fall of -5.327 gets x velocity 16 at x = -4.9, but only 1 at x = -5.1.
		Assert.Equal(new Vector2(16f, 5f), VelocityAfterAFrame(4, -4.9f, 0f, -5f));
		Assert.Equal(new Vector2(1f, 5f), VelocityAfterAFrame(4, -5.1f, 0f, -5f));
	}

	[Fact]
	public void FirstCollisionKillsTheBirdOnceAndItIsDestroyedFiveSecondsLater()
	{
		HYBird bird = NewBird("Crashing bird", 0, 0f, 0f, 0f);
		GameObject pipe = new GameObject("Pipe");
		pipe.tag = "Pipes";
		Collision2D collision = new Collision2D { collider = pipe.AddComponent<Collider2D>() };
		List<HYBird> stopped = new List<HYBird>();
		Action<HYBird, Collision2D> handler = (b, c) => stopped.Add(b);
		// The event is static, so the finally block unsubscribes to keep other tests clean.
		HYGame.OnBirdStopped += handler;
		try {
			Engine.Frame(null);
			bird.gameObject.SendMessage("OnCollisionEnter2D", collision);
			// A second collision must not raise the event again; stopped holds one bird.
			bird.gameObject.SendMessage("OnCollisionEnter2D", collision);
		} finally {
			HYGame.OnBirdStopped -= handler;
		}
		Assert.Equal(new[] { bird }, stopped);
		Assert.True(bird.transform.Find("bird").GetComponent<Animator>().GetBool("isDead"));
		Assert.True(bird.audio.isPlaying);
		// Five seconds are 150 frames; the bird is checked before that, at 145 frames, and after
		// it, at 155.
		for (int frame = 0; frame < 145; frame++)
			Engine.Frame(null);
		Assert.NotNull(GameObject.Find("Crashing bird"));
		for (int frame = 0; frame < 10; frame++)
			Engine.Frame(null);
		Assert.Null(GameObject.Find("Crashing bird"));
	}
}

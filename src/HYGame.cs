using UnityEngine;

/// <summary>
/// Tells the game that a bird has stopped: the bird and the collision that stopped it.
/// </summary>
public class HYGame
{
	public static event System.Action<HYBird, Collision2D> OnBirdStopped;

	public static void TriggerOnBirdStopped(HYBird a_bird, Collision2D a_collision)
	{
		if (OnBirdStopped != null)
			OnBirdStopped(a_bird, a_collision);
	}
}

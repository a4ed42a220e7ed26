/*
 * While alive, the bird keeps bouncing: its velocity is reset to flyingVelocity whenever it falls
 * fast or drops too low. The first collision kills it, spawns an explosion, sets it spinning,
 * reports it through HYGame.TriggerOnBirdStopped and starts a five-second timer that ends in
 * Explode.
 */
using UnityEngine;
using System.Collections;

public class HYBird : MonoBehaviour
{
	public GameObject anchor;
	public Vector2 flyingVelocity;
	public bool dead = false;
	public int type;
	Animator anim;
	ParticleSystem ps;
	
	void Start()
	{
		anim = transform.Find("bird").GetComponent<Animator>();
	}

	void FixedUpdate()
	{
		if (!dead) {
			// With flyingVelocity.y = 10, a kick happens once velocity.y drops below -9.5.
			if (rigidbody2D.velocity.y < -0.95f*flyingVelocity.y || transform.position.y < -2.2f) {
				if (type == 4) {
					// Type 4 birds switch to a horizontal speed of 16 once past x = -5.
					if (transform.position.x > -5f) {
						flyingVelocity.x = 16f;
					}
				}
				rigidbody2D.velocity = flyingVelocity;
			}
		}
	
	}

	void OnCollisionEnter2D(Collision2D coll) {
		// The dead flag limits this handling to the first collision.
		if (!dead) {
			Debug.Log ("Bird OnCollisionEnter2D:" + coll.relativeVelocity);
			dead = true;
			anim.SetBool("isDead", dead);
			ps = Instantiate(Resources.Load("explosionParticle", typeof(ParticleSystem)), transform.position, transform.rotation) as ParticleSystem;
			ps.renderer.sortingLayerName = "Foreground";
			
			rigidbody2D.AddTorque(-1.5f);
			rigidbody2D.fixedAngle = false;
			if (coll.collider.tag == "Pipes") {
				audio.Play();
			}
			HYGame.TriggerOnBirdStopped(GetComponent<HYBird>(), coll);
			
			StartCoroutine(WaitAndExplode());
		}
	}
	
	public IEnumerator WaitAndExplode()
	{
    	yield return new WaitForSeconds(5.0f);
		Explode();
	}
	
	public void Explode()
	{
		ps = Instantiate(Resources.Load("grayExplosionParticle", typeof(ParticleSystem)), transform.position, transform.rotation) as ParticleSystem;
		ps.renderer.sortingLayerName = "Foreground";

		// Runs once the gray explosion has been spawned.
		Destroy(gameObject);
	}
}

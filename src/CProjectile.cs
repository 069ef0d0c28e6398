/*
 * Moves a projectile along direction each frame and resolves its trigger hits by layer. Layers 19
 * and 11 stop it with particles and destroy it a second later, and layer 12 takes damage. It
 * destroys itself after autoDestroyTimer seconds if nothing ends it sooner.
 */
using UnityEngine;
using System.Collections;

public class CProjectile : MonoBehaviour {
	public Vector3 direction;	
	public float speed;
	public float damage;

	int attackLayerMask;

	public ParticleSystem particles;

	bool stop;

	public GameObject damageSender;

	public float autoDestroyTimer = 5;
	void Awake() {
		attackLayerMask = LayerMask.GetMask (new string[] { "Attackable", "Obstacle" });

		StartCoroutine (AutoDestroy (autoDestroyTimer));
	}	

	void Update() {
		if(stop)
		{
			return;
		}
		// direction is not normalized here, so its length scales the speed.
		transform.position += direction* Time.deltaTime*speed;
	}

	void OnTriggerEnter(Collider other) {
		//if obstacle
		if (other.gameObject.layer == 19) {
			particles.Play ();
			transform.LookAt (other.transform);
			stop = true;
			StartCoroutine (AutoDestroy (1));
		}
		//if Enemy
		else if (other.gameObject.layer == 12) {
			var otherB = other.gameObject.GetComponent<CWorldObjectBase> ();
			// Targets with no CWorldObjectBase, or with health above 0, take damage; a dead target
			// lets the projectile pass through.
			if(!otherB || otherB.parameters.health > 0)
			{
				other.gameObject.SendMessage("TakeDamage", new CDamage(damage, damageSender));
				Destroy(this.gameObject);
			}
		}  
		//player
		else if (other.gameObject.layer == 11) {
			particles.Play ();
			transform.LookAt (other.transform);
			stop = true;
			StartCoroutine (AutoDestroy (1));
		}

	}

	IEnumerator AutoDestroy(float timer) {
		yield return new WaitForSeconds (timer);
		Destroy (gameObject);
	}
}

/*
 * Moves a spawned attack by its mode and then ends it: a speed attack tells the player to speed up
 * for a dash, a lob flies forward tilted by lobAngle, an aoe stays in place, and anything else
 * flies straight ahead at attackSpeed. Hitting an enemy sends it AttackHit and broadcasts Destroy
 * through this object and its children. Destroy strips the collider and, once length has run down
 * to -5, removes the parent.
 */
using UnityEngine;

[System.Serializable]
public class AttackController : MonoBehaviour {

	public bool lob;
	public bool aoe;
	public bool speed;
	public float attackSpeed = 1f;
	public float length = 2f;
	public GameObject hitParticle;
	public float lobAngle = -0.5f;
	public LayerMask mask;

	public GameObject player;
	
	private bool collided;
	private bool hit;
	private bool ended;

	public virtual void Awake () {
		player = GameObject.FindWithTag("Player");
	}

	public virtual void Start () {

		if (speed)
			player.SendMessage("SetSpeed", 10);
		else if(rigidbody) {
			if (lob)
				rigidbody.velocity = transform.TransformDirection(new Vector3(0,lobAngle,1)) * attackSpeed;
			else if (aoe)
				rigidbody.velocity = Vector3.zero;
			else
				rigidbody.velocity = transform.TransformDirection(Vector3.forward) * attackSpeed;

		}

	}

	public virtual void Update () {
		if (collided && !hit)
			Destroy(transform.parent.gameObject);

		length -= Time.deltaTime;

		if (length <= 0)
			Destroy();

	}

	public virtual void OnTriggerEnter(Collider other) {
		
		if (other.gameObject.CompareTag("Enemy")) {
			hit = true;
		
			if (!aoe) {
				Instantiate(hitParticle, transform.position, transform.rotation);
			}
			other.gameObject.SendMessage("AttackHit");
			gameObject.BroadcastMessage("Destroy", SendMessageOptions.DontRequireReceiver);

			

		}
		else if (!lob && other.gameObject.tag != "sandSharkHazard" && other.gameObject.tag != "BounceBackVolume")
			gameObject.BroadcastMessage("Destroy", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Destroy() {
		// The dash ends once, however often Destroy runs before the parent goes.
		if (speed && !ended) {
			ended = true;
			player.SendMessage("DashEnd");
			player.SendMessage("SetSpeed", 5);
		}
		Destroy(collider);

		if (length <= -5)
			Destroy(transform.parent.gameObject);
	}
}

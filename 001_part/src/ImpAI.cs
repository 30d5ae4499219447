/*
 * Drives a ground enemy that a trigger volume switches on with TrigOn: it turns toward the player
 * and moves with a CharacterController, keeping every target at its starting height so it stays
 * level. With dash set, it waits dashWait seconds, charges in place, then rushes past the player
 * before it goes back to chasing. AttackHit stuns it in a spin. TrigOff sends it walking back to
 * its start, where it takes its starting rotation and goes idle.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ImpAI : MonoBehaviour {

	public float speed;
	public float baseSpeed = 1;
	public float dashSpeed = 10;
	public bool chase;
	public float hitStunLength = 2f;
	public float stunSpeed = 2.5f;

	public GameObject player;
	public Vector3 startLoc;
	public Vector3 currentLoc;
	public Vector3 moveLoc;

	public float gravNum = 9.81f;

	public AnimationClip idle;
	public AnimationClip run;

	public bool dash;
	public bool dashing;
	public float dashIdle = 0.5f;
	public float dashWait = 3f;
	/// <summary>
	/// Seconds left before the next dash; it stays at or below zero while a dash runs and is reset
	/// to dashWait when the dash ends.
	/// </summary>
	private float dashCountdown;
	public GameObject dashChargeEmitter;
	public GameObject dashingEmitter;

	private bool activate;
	private CharacterController controller;
	private bool hit;
	public GameObject hitEmitter;
	
	public GameObject sharkRespawn;

	private float stun;
	private float startHeight;
	public Vector3 startRot;
	private Vector3 gravity;

	public Animation anim;

	public virtual void Awake () {

	}

	public virtual void Start () {
		controller = (CharacterController)GetComponent(typeof(CharacterController));
		startLoc = transform.position;
		startRot = transform.rotation.eulerAngles;
		currentLoc = startLoc;
		startHeight = startLoc.y;
		speed = baseSpeed;

		dashCountdown = dashWait;
		if (dashChargeEmitter) dashChargeEmitter.active = false;
		if (dashingEmitter) dashingEmitter.active = false;
		if (hitEmitter) hitEmitter.active = false;
	}

	public virtual void Update () {
		Vector3 forward;
		// Gravity is added to the move only in the return-home branch; the chase branch moves
		// along forward alone.
		gravity = new Vector3(0, -gravNum, 0);

		if (controller.isGrounded)
			gravity = Vector3.zero;

		if (hit) {
			// Spins at 100 times stunSpeed degrees per second; with the defaults that is 250
			// degrees a second for 2 seconds, about 500 degrees in all.
			transform.Rotate(Vector3.up * Time.deltaTime * 100 * stunSpeed);
			stun -= Time.deltaTime;

			if (stun <= 0)
				hit = false;
		}
		else if (activate && player != null) {

			if (dash) {
				if (dashCountdown > 0)
					dashCountdown -= Time.deltaTime;
				else {
					// The dashing check keeps a second Dash coroutine from starting while one is
					// charging or running.
					if (!dashing)
					StartCoroutine(Dash());
				}
			}

			// On reaching the target, a finished dash hands back to chasing, and the next target
			// becomes the player's current ground position.
			if (Vector3.Distance(transform.position, moveLoc) < 1) {

				if (dashing) {
					dashing = false;
					if (dashingEmitter)
						dashingEmitter.active = false;
					speed = baseSpeed;
					chase = true;
					dashCountdown = dashWait;
				}

				currentLoc = moveLoc;
				moveLoc = new Vector3(player.transform.position.x, startHeight, player.transform.position.z);
			}


			// While chase is false the enemy heads for the fixed moveLoc, which is how a dash
			// holds its straight line past the player.
			if (chase)
				transform.LookAt(new Vector3(player.transform.position.x, startHeight, player.transform.position.z));
			else
				transform.LookAt(moveLoc);

			forward = transform.TransformDirection(Vector3.forward);
			controller.Move (forward * Time.deltaTime * speed);
		}
		else if (activate) {

			dashing = false;
			speed = baseSpeed;

			if (dashChargeEmitter)
				dashChargeEmitter.active = false;
			if (dashingEmitter)
				dashingEmitter.active = false;

			if (Vector3.Distance(transform.position, moveLoc) < 1) {
				currentLoc = moveLoc;

				if (idle)
					anim.CrossFade(idle.name);

				// The first frame in range snaps to startRot; activate clears only once the
				// read-back angles equal startRot exactly.
				if (transform.rotation.eulerAngles == startRot)
					activate = false;
				else
					transform.rotation = Quaternion.Euler(startRot);
			}
			else {
				transform.LookAt(moveLoc);
			
				forward = transform.TransformDirection(Vector3.forward);

				controller.Move ((forward * speed + gravity) * Time.deltaTime);
			}
		}
	}

	/// <summary>
	/// Holds still for dashIdle seconds with the charge emitter on, then aims 2 units beyond the
	/// player along its current facing; facing +x with the player at x 4 gives a target at x 6. If
	/// the player has left in the meantime, the dash is called off and the countdown restarts.
	/// </summary>
	public virtual IEnumerator Dash() {

		dashing = true;
		speed = 0;
		if (dashChargeEmitter)
			dashChargeEmitter.active = true;

		yield return new WaitForSeconds(dashIdle);

		if (player) {
			moveLoc = new Vector3(player.transform.position.x, startHeight,
				player.transform.position.z) + 2 * transform.forward;
			chase = false;
			speed = dashSpeed;
			if (dashChargeEmitter)
				dashChargeEmitter.active = false;
			if (dashingEmitter)
				dashingEmitter.active = true;
		}
		else {
			if (dashChargeEmitter)
				dashChargeEmitter.active = false;
			dashing = false;
			speed = baseSpeed;
			dashCountdown = dashWait;
		}
	}

	public virtual void TrigOn(GameObject subject) {
		activate = true;

		if (run)
			anim.CrossFade(run.name);

		player = subject;
		moveLoc = new Vector3(player.transform.position.x, startHeight, player.transform.position.z);
	}

	public virtual void TrigOff(GameObject subject) {
		player = null;
		currentLoc = transform.position;
		moveLoc = startLoc;
	}

	public virtual IEnumerator AttackHit() {
		hit = true;
		stun = hitStunLength;

		if (hitEmitter) {
			hitEmitter.active = true;
			yield return new WaitForSeconds(1.6f);
			hitEmitter.active = false;
		}
	}

	public virtual void HitPlayer() {
		if (dashing) {
			dashing = false;
			if (dashingEmitter)
				dashingEmitter.active = false;
			speed = baseSpeed;
			chase = true;
			dashCountdown = dashWait;
		}
	}

	public virtual IEnumerator Respawn() {
		GameObject tempSpawn = null;

		if (sharkRespawn)
			tempSpawn = (GameObject)Instantiate(sharkRespawn, startLoc, Quaternion.identity);

		yield return new WaitForSeconds(2);

		Destroy(tempSpawn);
		transform.position = startLoc;
	}
}

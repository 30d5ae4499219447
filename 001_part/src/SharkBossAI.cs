/*
 * Runs a boss fight on the same chase-and-return movement as the smaller enemy, but adds health,
 * an invincibility window after each hit and a scripted cycle of moves. While the player is inside
 * the trigger, AIBehaviour sends each name in aiMoves to this object in turn and waits the
 * matching aiMoveLengths entry. The move methods set speed, chase, animations and emitters, and
 * Update then acts on them. Leaving the trigger resets health and the cycle, and the boss walks
 * home. At zero health it shows its defeat, drops winGems and stops updating.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SharkBossAI : MonoBehaviour {

	public float speed;
	public float baseSpeed = 1;
	public float dashSpeed = 10;
	public bool chase;
	public float hitStunLength = 2f;
	public float stunSpeed = 2.5f;
	public int bossHealth = 5;
	/// <summary>
	/// Health captured in Start so that leaving the fight can restore it.
	/// </summary>
	private int maxBossHealth;
	private bool dead;

	public bool bossInvincible;
	public float invincibleLength = 10f;
	public GameObject invincibleEmit;

	public GameObject winEmit;
	public GameObject winGems;

	public GameObject player;
	public Vector3 startLoc;
	public Vector3 currentLoc;
	public Vector3 moveLoc;

	public float gravNum = 9.81f;

	public AnimationClip idle;
	public AnimationClip idleAOE;
	public AnimationClip idleDash;
	public AnimationClip idleBolt;
	public AnimationClip castAOE;
	public AnimationClip castBolt;
	public AnimationClip run;
	public AnimationClip defeated;
	
	public bool dash;
	public bool dashing;
	public float dashIdle = 0.5f;
	public float dashWait = 3f;
	private float dashCountdown;
	public GameObject dashChargeEmitter;
	public GameObject dashingEmitter;
	public GameObject shotChargeEmitter;
	public GameObject areaChargeEmitter;

	private bool activate;
	private CharacterController controller;
	private bool hit;
	public GameObject hitEmitter;

	private float stun;
	private float startHeight;
	public Vector3 startRot;
	private Vector3 gravity;

	public Animation anim;
	public Material mainMat;

	public GameObject projectile;
	public GameObject aoe;
	public GameObject areaWarning;
	public GameObject areaAOE;
	public Vector3[] areaPoints;
	public int areaPointsNum = 5;
	public Transform areaMid;
	public float areaRadius = 10;
	public float areaShotDelay = 2f;
	public float areaWarnLength = 0.5f;

	/// <summary>
	/// Names of methods on this object to run in order, such as Idle, IdleDash, Dash, Bolt or
	/// AOEArea; aiMoveLengths must hold at least as many durations.
	/// </summary>
	public string[] aiMoves;
	public float[] aiMoveLengths;
	public int aiCurrent;
	public bool aiGoing;

	public virtual void Awake () {
	
	}

	public virtual void Start () {
		// invincibleEmit and winEmit must be assigned, unlike the emitters that are tested before
		// use below.
		invincibleEmit.active = false;
		winEmit.active = false;
		controller = (CharacterController)GetComponent(typeof(CharacterController));
		startLoc = transform.position;
		startRot = transform.rotation.eulerAngles;
		currentLoc = startLoc;
		startHeight = startLoc.y;

		maxBossHealth = bossHealth;
		if (dashChargeEmitter) dashChargeEmitter.active = false;
		if (dashingEmitter) dashingEmitter.active = false;
		if (hitEmitter) hitEmitter.active = false;
		if (areaChargeEmitter) areaChargeEmitter.active = false;
		if (shotChargeEmitter) shotChargeEmitter.active = false;
	}

	public virtual void Update () {
		if (dead)
			return;

		Vector3 forward;
		gravity = new Vector3(0, -gravNum, 0);

		if (controller.isGrounded)
			gravity = Vector3.zero;

		if (hit) {
			transform.Rotate(Vector3.up * Time.deltaTime * 100 * stunSpeed);
			stun -= Time.deltaTime;

			if (stun <= 0)
				hit = false;
		}
		else if (activate && player != null) {

			//Ai cycle
			if (!aiGoing)
				StartCoroutine(AIBehaviour());

			if (Vector3.Distance(transform.position, moveLoc) < 1) {

				// Dash timing comes from the move list here, so no countdown is reset.
				if (dashing) {
					dashing = false;
					if (dashingEmitter)
						dashingEmitter.active = false;
					speed = baseSpeed;
					chase = true;
				}
				currentLoc = moveLoc;
				moveLoc = new Vector3(player.transform.position.x, startHeight, player.transform.position.z);
			}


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
			// Leaving the fight restores full health and rewinds the cycle; a cycle coroutine that
			// is still waiting sees aiGoing false when it wakes and stops.
			bossHealth = maxBossHealth;
			aiCurrent = 0;
			aiGoing = false;

			if (dashChargeEmitter)
				dashChargeEmitter.active = false;
			if (dashingEmitter)
				dashingEmitter.active = false;

			if (Vector3.Distance(transform.position, moveLoc) < 1) {
				currentLoc = moveLoc;

				if (idle)
					anim.CrossFade(idle.name);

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
		// Hits during the invincibility window or after death do nothing. With bossHealth 5 and
		// invincibleLength 10, the fifth counted hit defeats the boss, and counted hits come at
		// least 10 seconds apart.
		if (!(bossInvincible || dead)) {
			bossInvincible = true;
			bossHealth -= 1;
			if (bossHealth <= 0) {
				//Shut off anything
				if (dashChargeEmitter) dashChargeEmitter.active = false;
				if (dashingEmitter) dashingEmitter.active = false;
				if (areaChargeEmitter) areaChargeEmitter.active = false;
				if (shotChargeEmitter) shotChargeEmitter.active = false;
				dead = true;
				// defeated and winGems must be set for the defeat path.
				anim.CrossFade(defeated.name);
				winEmit.active = true;
				Instantiate(winGems, transform.position, Quaternion.identity);
				chase = false;
				speed = 0;
				aiGoing = false;
				
			}
			else {
				hit = true;
				stun = hitStunLength;
				// mainMat stays red for the whole window, while the stun spin lasts only
				// hitStunLength.
				mainMat.color = Color.red;
				invincibleEmit.active = true;

				yield return new WaitForSeconds(invincibleLength);

				invincibleEmit.active = false;
				bossInvincible = false;

				mainMat.color = Color.white;
			}
		}
	}

	/// <summary>
	/// The Idle moves stop the boss so it stands still while charging; Chase turns movement back
	/// on.
	/// </summary>
	public virtual void Idle() {
		speed = 0;
		anim.CrossFade(idle.name);
	}
	public virtual void IdleDash() {
		anim.CrossFade(idleDash.name);
		speed = 0;
		if (dashChargeEmitter)	dashChargeEmitter.active = true;
	}
	public virtual void IdleAOE() {
		speed = 0;
		anim.CrossFade(idleAOE.name);
		if (areaChargeEmitter)	areaChargeEmitter.active = true;
	}
	public virtual void IdleShot() {
		speed = 0;
		anim.CrossFade(idleBolt.name);
		if (shotChargeEmitter)	shotChargeEmitter.active = true;
	}
	public virtual void Chase() {
		anim.CrossFade(run.name);
		if (dashChargeEmitter)	dashChargeEmitter.active = false;
		if (dashingEmitter)	dashingEmitter.active = false;
		if (areaChargeEmitter)	areaChargeEmitter.active = false;
		if (shotChargeEmitter)	shotChargeEmitter.active = false;
		speed = baseSpeed;
		chase = true;
	}
	public virtual void Bolt() {
		anim.CrossFade(castBolt.name);
		if (dashChargeEmitter)	dashChargeEmitter.active = false;
		if (dashingEmitter)	dashingEmitter.active = false;
		if (areaChargeEmitter)	areaChargeEmitter.active = false;
		if (shotChargeEmitter)	shotChargeEmitter.active = false;
		GameObject proInst = (GameObject)Instantiate(projectile, transform.position + new Vector3(0,2,0), Quaternion.identity);
		// The projectile starts 2 units above the boss and is told to throw at a point 1 unit
		// above the player.
		proInst.BroadcastMessage("Throw", new Vector3(player.transform.position.x, player.transform.position.y + 1, player.transform.position.z));
	}
	public virtual void Dash() {
		anim.CrossFade(run.name);
		if (dashChargeEmitter)	dashChargeEmitter.active = false;
		if (areaChargeEmitter)	areaChargeEmitter.active = false;
		if (shotChargeEmitter)	shotChargeEmitter.active = false;
		// There is no charge wait here; a preceding IdleDash move in the list gives the charge-up.
		// The target lies 2 units past the player along the current facing, and Update ends the
		// dash on arrival.
		dashing = true;

		if (player) {
			moveLoc = new Vector3(player.transform.position.x, startHeight,
				player.transform.position.z) + 2 * transform.forward;
			chase = false;
			speed = dashSpeed;
			if (dashingEmitter)	dashingEmitter.active = true;
		}
		else {
			dashing = false;
			speed = baseSpeed;
		}
	}

	public virtual void AOEClose() {
		if (dashChargeEmitter)	dashChargeEmitter.active = false;
		if (dashingEmitter)	dashingEmitter.active = false;
		if (areaChargeEmitter)	areaChargeEmitter.active = false;
		if (shotChargeEmitter)	shotChargeEmitter.active = false;
		Instantiate(aoe, transform.position, Quaternion.identity);
	}

	public virtual IEnumerator AOEArea() {
		anim.CrossFade(castAOE.name);
		// Warnings go down one every areaShotDelay seconds; with 5 points and a delay of 2, the
		// last appears 8 seconds after the first, and each one blasts areaWarnLength later.
		areaPoints = AreaPointSet(areaMid.position, areaRadius, areaPointsNum);

		for (int i = 0; i < areaPoints.Length; i++) {
			GameObject tempWarn = (GameObject)Instantiate(areaWarning, areaPoints[i], Quaternion.identity);
			StartCoroutine(AreaBlastWait(tempWarn)); //Wait for each to blow up
			yield return new WaitForSeconds(areaShotDelay);
		}
	}

	public virtual IEnumerator AIBehaviour() {

		aiGoing = true;

		if (activate && player != null)
			gameObject.SendMessage(aiMoves[aiCurrent]);
		else
			yield break;

		// Waits first for whatever stun time is left as of now, then for this move's own length.
		yield return new WaitForSeconds(stun); //Make sure stunned first

		yield return new WaitForSeconds(aiMoveLengths[aiCurrent]);

		aiCurrent++;
		// Wraps the index: with three moves it runs 0, 1, 2, 0 and so on.
		if (aiCurrent >= aiMoves.Length)
			aiCurrent = 0;

		// Each step starts a fresh coroutine; if death or leaving cleared aiGoing in the meantime,
		// the cycle ends and rewinds.
		if (aiGoing)
			StartCoroutine(AIBehaviour());
		else
			aiCurrent = 0;
	}

	public virtual Vector3[] AreaPointSet(Vector3 middle, float dist, int total) {
		Vector3[] returnPoints = new Vector3[total];

		Vector3 vec;
		// Offsets are drawn in a square, not a circle: x and z each lie in [-dist, dist], so with
		// areaRadius 10 a corner point can sit about 14.1 from the middle. Heights match the
		// middle.
		for(int i = 0; i < total; i++) {
			vec = new Vector3(Random.Range(-dist, dist), 0, Random.Range(-dist, dist));
			returnPoints[i] = middle + vec;
		}

		return returnPoints;
	}

	public virtual IEnumerator AreaBlastWait(GameObject waitObj) {

		// Tells the warning its length and its fall target, then after areaWarnLength swaps it for
		// the blast at wherever it is then.
		waitObj.BroadcastMessage("SetLength", areaWarnLength);
		waitObj.BroadcastMessage("Falling", waitObj.transform.position);
		yield return new WaitForSeconds(areaWarnLength);

		Instantiate(areaAOE, waitObj.transform.position, Quaternion.identity);
		Destroy(waitObj);
	}

	public virtual void OnDestroy() {
		// Puts the material back to white so a boss removed during the window does not leave it
		// red.
		mainMat.color = Color.white;
	}
}

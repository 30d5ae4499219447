/*
 * Drives a swappable third-person character with a CharacterController each frame. LateUpdate
 * reads camera-relative input through UpdateSmoothedMovementDirection, carries the body with any
 * platform touched on the previous frame, and runs the ground, jump, double-jump and late-jump
 * logic. It then applies gravity, moves, and records ground and platform state for the next frame.
 * charNum indexes speed, jumpSpeed, airJumpFX and colorIndicator, so each needs an entry for every
 * slot value. BounceBack, Respawn and RespawnComplete are coroutines that change the same movement
 * fields between frames, while Update and OnGUI run a pause menu.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class TikiGodControllerTest2 : MonoBehaviour
{
	public int charNum;
	public AnimationCrossfade animCrossfade;
    public ColorIndicator[] colorIndicator;
    public Renderer charActive;
    public Renderer charLeft;
    public Renderer charRight;
    public Renderer charTemp;
    public Renderer fadeDeath;
	public float[] speed;
	public float[] jumpSpeed;
	public float gravity = 20f;
	public float smoothSpeed = 100f;
	public float smoothDirection = 30f;
	public float jumpSmooth = 20f;
	public float dashDelay = 2f;
	public bool canJump = true;
	public bool canDouble;
	public bool falling;
	public bool lateJump;
	public float upwardForce;
	public float bounceDirection = 1f;
	public bool jumpDamaged;
	public bool groundBounce;
	public AudioClip jumpSFX;
	public GameObject[] airJumpFX;
	public GameObject jumpLandFX;
	/// <summary>
	/// Set by OnControllerColliderHit during Move and cleared in LateUpdate before the next Move,
	/// so it is non-null only when the latest Move landed on a near-flat surface.
	/// </summary>
	private Transform activePlatform;
	/// <summary>
	/// Where the body stood after the last Move, in the platform's local space and in world space;
	/// next frame the local point is re-projected to find how far the platform moved.
	/// </summary>
	private Vector3 activeLocalPlatformPoint;
	private Vector3 activeGlobalPlatformPoint;
	private Vector3 lastPlatformVelocity;
	private Vector3 moveDirection = Vector3.zero;
	public float verticalSpeed;
	public float moveSpeed;
	private bool grounded;
	private bool jumping;
	private bool switched;
	private int jumpCount;
	private int tempNum;
	private int leftNum;
	private int rightNum = 2;
	private float targetAngle;
	private bool doubleJumped;
	private float tempSmooth;
	private float tempSmoothSpeed;
	public Vector3 spawnPositon = Vector3.zero;
	public Vector3 velocity;
	private bool paused = false;
    public Texture2D icon1;
    public Texture2D icon2;
    public Texture2D icon3;
    public Texture2D iconExit;
    public Texture2D iconBack;
    /// <summary>
    /// True for the 0.2 s that BounceBack waits; during that time further BounceBack calls do
    /// nothing and steering is pulled toward hitDirection.
    /// </summary>
    private bool hit = false;
    private Vector3 hitDirection;

    public Vector3 lastPosition;

    public virtual void Awake()
    {
        // Keeps the inspector value so landing can restore it after takeoff replaces smoothSpeed
        // with jumpSmooth.
        tempSmoothSpeed = smoothSpeed;
		moveDirection = transform.TransformDirection(Vector3.forward);
		Screen.lockCursor = true;
        if (animCrossfade == null) animCrossfade = (AnimationCrossfade)gameObject.GetComponent(typeof(AnimationCrossfade));
	}
	
	public virtual void Start()
	{
		spawnPositon = transform.position;
		grounded = true;
	}

    public virtual void Update()
    {
        // While paused, Button0 loads scene index 1; Exit toggles paused and frees the cursor so
        // the OnGUI buttons can be clicked.
        if (paused && Input.GetButton("Button0"))
        {
            Application.LoadLevel(1);
        }

        if (Input.GetButtonDown("Exit"))
        {
            if (paused)
            {
                paused = false;
                Screen.lockCursor = true;
            }
            else
            {
                paused = true;
                Screen.lockCursor = false;
            }
        }
	}

    public virtual void OnGUI()
    {
        if (paused)
        {
            // Drawn only while paused: the left button quits, and the one 200 pixels from the
            // right edge loads scene index 1.
            if (GUI.Button(new Rect(50, 10, 150, 100), iconExit)) Application.Quit();
            if (GUI.Button(new Rect(Screen.width - 200, 10, 150, 100), iconBack)) Application.LoadLevel(1);
        }
    }

	/// <summary>
	/// Eases moveDirection and moveSpeed toward a camera-relative target; LateUpdate ignores the
	/// returned EventType.
	/// </summary>
	public virtual EventType UpdateSmoothedMovementDirection()
	{
		Transform cameraTransform = Camera.main.transform;
		Vector3 forward = cameraTransform.TransformDirection(Vector3.forward);
		forward.y = 0;
		forward = forward.normalized;
		// Turns forward a quarter turn clockwise about Y: a camera facing (0,0,1) gives right
		// (1,0,0).
		Vector3 right = new Vector3(forward.z, 0, - forward.x);
        Vector3 targetDirection = Input.GetAxis("Horizontal") * right + Input.GetAxis("Vertical") * forward;
        // During a knockback, moveDirection and moveSpeed keep the values BounceBack gave them, so
        // input cannot cancel the bounce.
        if (jumpDamaged || groundBounce) return EventType.Ignore;
        float targetSpeed = targetDirection.magnitude * speed[charNum];
        // While BounceBack's window is open, the target speed stays at the knockback speed and the
        // direction is dragged toward hitDirection.
        if (hit)
        {
            targetSpeed = moveSpeed;
            targetDirection = Vector3.Lerp(targetDirection, hitDirection, smoothDirection * Time.deltaTime);
        }
		if (targetDirection != Vector3.zero)
		{
			moveDirection = Vector3.Lerp(moveDirection, targetDirection, smoothDirection * Time.deltaTime);
			moveDirection = moveDirection.normalized;
		}
        // Lerp clamps its factor to 1. With smoothSpeed 100 and a 0.02 s frame the factor is 2, so
        // ground speed snaps to the target. In the air with jumpSmooth 20 it is 0.4, halved to
        // 0.2.
        float delta = smoothSpeed * Time.deltaTime;
        if (!grounded) delta *= 0.5f;
        moveSpeed = Mathf.Lerp(moveSpeed, targetSpeed, delta);
        return default(EventType);
	}
	
	public virtual void LateUpdate()
	{
		if (animCrossfade.canSwitch)
		{
			if (Input.GetButtonDown("SwitchL"))
			{
				// Exchanges charNum with leftNum and the active Renderer with charLeft, hiding the
				// old body: with charNum 1 and leftNum 0, SwitchL leaves charNum 0 and leftNum 1.
				tempNum = charNum;
				charNum = leftNum;
                StartCoroutine(colorIndicator[charNum].Toggle());
				animCrossfade.charNum = leftNum;
				leftNum = tempNum;
				charTemp = charActive;
				charActive = charLeft;
				charLeft = charTemp;
				charLeft.enabled = false;
				charActive.enabled = true;
				charTemp = null;
			}
			else if (Input.GetButtonDown("SwitchR"))
			{
				tempNum = charNum;
				charNum = rightNum;
				animCrossfade.charNum = rightNum;
                StartCoroutine(colorIndicator[charNum].Toggle());
				rightNum = tempNum;
				charTemp = charActive;
				charActive = charRight;
				charRight = charTemp;
				charRight.enabled = false;
				charActive.enabled = true;
				charTemp = null;
			}
		}
		UpdateSmoothedMovementDirection();
		// Shifts the body by how far last frame's contact point travelled with the platform,
		// before input motion is applied.
		if (activePlatform != null) {
			Vector3 movedPlatformPoint =activePlatform.TransformPoint(activeLocalPlatformPoint);
			Vector3 moveDistance = movedPlatformPoint - activeGlobalPlatformPoint;
			transform.position = transform.position + moveDistance;
			lastPlatformVelocity = (movedPlatformPoint - activeGlobalPlatformPoint) / Time.deltaTime;
		}
		else
		{
			lastPlatformVelocity = Vector3.zero;
		}
		// Cleared before Move so the platform is kept only if this frame's Move reports the
		// contact again.
		activePlatform = null;
		lastPosition = transform.position;
		// On the ground, jump state resets and any knockback ends, with bounceDirection back at 1.
		if (grounded)
		{
			falling = false;
			canJump = true;
			canDouble = false;
			verticalSpeed = 0;
			if (jumpDamaged || groundBounce)
			{
				verticalSpeed = 0;
				bounceDirection = 1f;
				jumpDamaged = false;
				groundBounce = false;
			}
			// GetButton rather than GetButtonDown, so holding Jump relaunches on the first
			// grounded frame after landing.
			if (canJump && Input.GetButton("Jump"))
			{
				smoothSpeed = jumpSmooth;
				verticalSpeed = jumpSpeed[charNum];
				jumpCount = 1;
				jumping = true;
				SendMessage("Jump", SendMessageOptions.DontRequireReceiver);
				SendMessage("DidJump", SendMessageOptions.DontRequireReceiver);
			}
		}
		// && binds tighter than ||, so this passes for a ground jump whose air jump is unused, or
		// whenever canDouble is set. doubleJumped turns false on the first frame a Move ends off
		// the ground.
		if (!grounded && jumping && !doubleJumped && jumpCount >= 1 || canDouble)
		{
			if (Input.GetButtonDown("Jump"))
			{
                if (canDouble)
                {
                    smoothSpeed = jumpSmooth;
                    canDouble = false;
                    jumping = true;
                }
				Instantiate(airJumpFX[charNum], transform.position + Vector3.up * 2, Quaternion.identity);
				doubleJumped = true;
				jumpCount = 0;
				// The air jump is 5 units per second stronger than a ground jump, and zeroing
				// jumpCount blocks the first clause until the next ground jump.
				verticalSpeed = jumpSpeed[charNum] + 5;
				animCrossfade.canSwitch = false;
				SendMessage("DoubleJump", SendMessageOptions.DontRequireReceiver);
			}
		}

        // lateJump is set further down, so a jump after walking off a ledge only works from the
        // frame after the fall begins.
        if (lateJump && Input.GetButtonDown("Jump"))
        {
            lateJump = false;
	        smoothSpeed = jumpSmooth;
	        verticalSpeed = jumpSpeed[charNum];
	        jumpCount = 1;
	        jumping = true;
	        SendMessage("Jump", SendMessageOptions.DontRequireReceiver);
	        SendMessage("DidJump", SendMessageOptions.DontRequireReceiver);
        }

        // Walking off a ledge: vertical speed restarts from zero once, and lateJump then allows one
        // late jump during the fall.
        if (!grounded && !falling && !jumping)
        {
            verticalSpeed = 0;
            falling = true;
            canJump = false;
        }

        if (!grounded && falling && !jumping && !canJump)
        {
            lateJump = true;
        }

        // upwardForce is added once per frame, not per second; with gravity 20, a 0.02 s frame and
        // upwardForce 0, speed drops by 0.4 each frame.
        verticalSpeed -= gravity * Time.deltaTime - upwardForce;
        
        // bounceDirection scales only the horizontal part, so a negative value moves the body
        // backward while it still faces moveDirection.
        Vector3 moveVector = moveDirection * bounceDirection * moveSpeed + new Vector3(0, verticalSpeed, 0);
        moveVector = moveVector * Time.deltaTime;
        // The cap comes after moveVector is built, so it limits the speed carried into the next
        // frame.
        if (verticalSpeed >= 25) verticalSpeed = 25;
        CharacterController _chController = (CharacterController)GetComponent(typeof(CharacterController));
        CollisionFlags flags = _chController.Move(moveVector);
        grounded = (_chController.collisionFlags & CollisionFlags.Below) != 0;
        doubleJumped = (flags & CollisionFlags.Below) != 0;
        velocity = (transform.position - lastPosition) / Time.deltaTime;
        // OnControllerColliderHit has just set activePlatform if this Move touched one; storing
        // both points here gives the next frame's carry offset.
        if (activePlatform != null) {
            activeGlobalPlatformPoint = transform.position;
            activeLocalPlatformPoint = activePlatform.InverseTransformPoint(transform.position);
        }
        transform.rotation = Quaternion.LookRotation(moveDirection);
		// First grounded frame after a jump: restores the ground smoothing, spawns landing effects
		// on Sand, and notifies listeners.
		if (grounded && jumping)
		{
			if (activePlatform && activePlatform.gameObject.tag == "Sand")
			{
				Instantiate(jumpLandFX, transform.position, Quaternion.identity);
			}
			smoothSpeed = tempSmoothSpeed;
			jumping = false;
			SendMessage("DidLand", SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// Counts only contacts made while moving steeply down (y below -0.9) onto a surface whose
		// normal is nearly vertical (y above 0.9), so walls and ceilings never become platforms.
		if (hit.moveDirection.y > 0.01f) return;
        if (hit.moveDirection.y >= -0.9f || hit.normal.y <= 0.9f) return;
        activePlatform = hit.collider.transform;
    }

    public virtual IEnumerator BounceBack(Transform direction)
    {
        if (!hit)
        {
            hit = true;
           
            // In the air, the ground-jump, late-jump and first air-jump paths are closed, and
            // jumpDamaged freezes steering until landing; on the ground the character is launched
            // as if jumping.
            if (jumping)
            {
                jumpCount = 0;
                canJump = false;
                lateJump = false;
                doubleJumped = true;
                jumpDamaged = true;
            }
            else
            {
                grounded = false;
                jumping = true;
                canJump = false;
                lateJump = false;
                verticalSpeed = jumpSpeed[charNum];
            }

            hitDirection = direction.right;
            // From 1 this becomes -0.8, so at moveSpeed 10 the body travels backward at 8 units
            // per second until landing resets it.
            bounceDirection *= -0.8f;
            moveSpeed = 10;
            yield return new WaitForSeconds(0.2f);
            // After 0.2 s, groundBounce freezes steering until the next grounded frame, and
            // clearing hit lets BounceBack run again.
            groundBounce = true;

            hit = false;
        }
    }

    public virtual Vector3 GetVelocity()
	{
		return velocity;
	}

    public virtual float GetSpeed()
	{
		return moveSpeed;
	}

    public virtual bool IsJumping()
	{
		return jumping;
	}

    public virtual Vector3 GetDirection()
	{
		return moveDirection;
	}

    public virtual void SetDirection(Vector3 newDirection)
	{
		moveDirection = newDirection;
	}

    public virtual void SetSpeed(float newSpeed)
    {
		speed[charNum] = newSpeed;
    }

    public virtual void updateSpawn()
	{
		spawnPositon = transform.position;
	}

    /// <summary>
    /// Time runs at a quarter, so this scaled 0.25 s wait lasts about 1 s of real time. fadeDeath
    /// then fades in, and iTween calls RespawnComplete on this object.
    /// </summary>
    public virtual IEnumerator Respawn()
    {
        Time.timeScale = 0.25f;
        yield return new WaitForSeconds(0.25f);
        Color fadeColor = fadeDeath.material.color;
        fadeColor.a = 0;
		fadeDeath.material.color = fadeColor;
        fadeDeath.enabled = true;
        iTween.FadeTo(fadeDeath.gameObject, iTween.Hash("alpha", 1f, "time", 0.1f, "oncompletetarget", gameObject, "oncomplete", "RespawnComplete"));
    }

    /// <summary>
    /// Teleports to the stored spawn point, restores normal time, fades the overlay out over 3 s
    /// and disables it after 4 s.
    /// </summary>
    public virtual IEnumerator RespawnComplete()
    {
        gameObject.transform.position = spawnPositon;
        Time.timeScale = 1;
        iTween.FadeTo(fadeDeath.gameObject, iTween.Hash("alpha", 0f, "time", 3, "oncompletetarget", gameObject));
        yield return new WaitForSeconds(4);
        fadeDeath.enabled = false;
    }
	
    public virtual void GemGrab(int size)
	{
	}
}

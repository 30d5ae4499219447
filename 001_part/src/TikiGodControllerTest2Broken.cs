/*
 * Moves a three-character player with a CharacterController. Each LateUpdate handles character
 * switching, eases camera-relative input into moveDirection and moveSpeed, and carries the body
 * with the platform touched on the previous frame. It then runs jump logic and gravity, moves, and
 * stores ground and platform state for the next frame. charNum indexes speed, jumpSpeed, airJumpFX
 * and colorIndicator, so each needs an entry for every index a switch can produce. BounceBack
 * reverses horizontal motion between frames, and Respawn teleports to the stored spawn point.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class TikiGodControllerTest2Broken : MonoBehaviour
{
	public int charNum;
	public AnimationCrossfade animCrossfade;
    public ColorIndicator[] colorIndicator;
    public Renderer charActive;
    public Renderer charLeft;
    public Renderer charRight;
    public Renderer charTemp;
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
	public float upwardForce;
	public float bounceDirection = 1f;
	public bool jumpDamaged;
	public bool groundBounce;
	public AudioClip jumpSFX;
	public GameObject[] airJumpFX;
	public GameObject jumpLandFX;
	private Transform activePlatform;
	private Vector3 activeLocalPlatformPoint;
	private Vector3 activeGlobalPlatformPoint;
	private Vector3 lastPlatformVelocity;
	private Vector3 moveDirection = Vector3.zero;
	public float verticalSpeed;
	private float moveSpeed;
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
	public Vector3 spawnPositon = Vector3.zero;
	public Vector3 velocity;
	/// <summary>
	/// Holds the inspector smoothSpeed so landing can undo the jumpSmooth set at takeoff.
	/// </summary>
	public float tempSmoothSpeed;


    public Vector3 lastPosition;
    public virtual void Awake()
    {
        tempSmoothSpeed = smoothSpeed;
		moveDirection = transform.TransformDirection(Vector3.forward);
        if (animCrossfade == null) animCrossfade = (AnimationCrossfade)gameObject.GetComponent(typeof(AnimationCrossfade));
	}
	
	public virtual void Start()
	{
		spawnPositon = transform.position;
		grounded = true;
	}
	
	public virtual EventType UpdateSmoothedMovementDirection()
	{
        Transform cameraTransform = Camera.main.transform;
        Vector3 forward = cameraTransform.TransformDirection(Vector3.forward);
        forward.y = 0;
        forward = forward.normalized;
        Vector3 right = new Vector3(forward.z, 0, - forward.x);
        Vector3 targetDirection = Input.GetAxis("Horizontal") * right + Input.GetAxis("Vertical") * forward;
        // During knockback, moveDirection and moveSpeed stay as BounceBack set them.
        if (jumpDamaged || groundBounce) return EventType.Ignore;
        if (targetDirection != Vector3.zero)
        {
            moveDirection = Vector3.Lerp(moveDirection, targetDirection, smoothDirection * Time.deltaTime);
            moveDirection = moveDirection.normalized;
        }
        // The Lerp factor halves in the air: with jumpSmooth 20 and a 0.02 s frame it is 0.2,
        // while a ground factor above 1 snaps straight to the target.
        float delta = smoothSpeed * Time.deltaTime;
        if (!grounded) delta *= 0.5f;
        moveSpeed = Mathf.Lerp(moveSpeed, targetDirection.magnitude * speed[charNum], delta);
        return default(EventType);
    }

    public virtual void LateUpdate()
    {
        if (animCrossfade.canSwitch)
        {
            // Exchanges charNum with leftNum and the active Renderer with charLeft, hiding the old
            // body.
            if (Input.GetButtonDown("SwitchL"))
            {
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
        // Shifts the body by how far last frame's contact point moved with the platform.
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
            if (canJump && Input.GetButton("Jump"))
            {
                tempSmooth = smoothSpeed;
                smoothSpeed = jumpSmooth;
                verticalSpeed = jumpSpeed[charNum];
                jumpCount = 1;
                jumping = true;
                SendMessage("Jump", SendMessageOptions.DontRequireReceiver);
                SendMessage("DidJump", SendMessageOptions.DontRequireReceiver);
            }
        }
        // && binds tighter than ||, so one Jump press is accepted for a ground jump whose air jump
        // is unused, or whenever canDouble is set.
        if (!grounded && jumping && !doubleJumped && jumpCount >= 1 || canDouble)
        {
            if (Input.GetButtonDown("Jump"))
            {
                canDouble = false;
                jumping = true;
                Instantiate(airJumpFX[charNum], transform.position + Vector3.up * 2, Quaternion.identity);
                doubleJumped = true;
                jumpCount = 0;
                // 5 units per second stronger than a ground jump; clearing canDouble and jumpCount
                // blocks another air jump until the next ground jump.
                verticalSpeed = jumpSpeed[charNum] + 5;
                animCrossfade.canSwitch = false;
                SendMessage("DoubleJump", SendMessageOptions.DontRequireReceiver);
            }
        }

        // Walking off a ledge: vertical speed restarts at zero once, and canDouble then grants one
        // air jump during the fall.
        if (!grounded && !falling && !jumping)
        {
            verticalSpeed = 0;
            falling = true;
            canJump = false;
        }

        if (!grounded && falling && !jumping && !canJump)
        {
            canDouble = true;
        }

        // upwardForce is added per frame, not per second; gravity 20 with a 0.02 s frame removes
        // 0.4 each frame.
        verticalSpeed -= gravity * Time.deltaTime - upwardForce;
        
        Vector3 moveVector = moveDirection * bounceDirection * moveSpeed + new Vector3(0, verticalSpeed, 0);
        moveVector = moveVector * Time.deltaTime;
        // Clamped after moveVector is built, so the cap limits next frame's starting speed.
        if (verticalSpeed >= 25) verticalSpeed = 25;
        CharacterController _chController = (CharacterController)GetComponent(typeof(CharacterController));
        CollisionFlags flags = _chController.Move(moveVector);
        grounded = (_chController.collisionFlags & CollisionFlags.Below) != 0;
        // True on any frame whose Move touched ground, which closes the first air-jump clause
        // until the body leaves the ground.
        doubleJumped = (flags & CollisionFlags.Below) != 0;
        velocity = (transform.position - lastPosition) / Time.deltaTime;
        if (activePlatform != null) {
            activeGlobalPlatformPoint = transform.position;
            activeLocalPlatformPoint = activePlatform.InverseTransformPoint(transform.position);
        }
        transform.rotation = Quaternion.LookRotation(moveDirection);
        if (grounded && jumping)
        {
            if (activePlatform && activePlatform.gameObject.tag == "Sand")
            {
                Instantiate(jumpLandFX, transform.position, Quaternion.identity);
            }
            smoothSpeed = tempSmoothSpeed;
            tempSmooth = jumpSmooth;
            jumping = false;
            SendMessage("DidLand", SendMessageOptions.DontRequireReceiver);
        }
	}
	
	public virtual void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// Only steep downward contacts onto near-flat ground (normal y above 0.9) register as a
		// platform.
		if (hit.moveDirection.y > 0.01f) return;
        if (hit.moveDirection.y >= -0.9f || hit.normal.y <= 0.9f) return;
        activePlatform = hit.collider.transform;
    }
	
	/// <summary>
	/// Reverses horizontal motion. In the air, bounceDirection goes from 1 to -0.4 at speed 18 and
	/// jumpDamaged is set. On the ground it goes to -0.8 at speed 20 with an upward launch, and
	/// groundBounce freezes steering 0.2 s later. Landing resets bounceDirection to 1.
	/// </summary>
	public virtual IEnumerator BounceBack()
	{
		if (jumping)
		{
			bounceDirection *= -0.4f;
			moveSpeed = 18;
			jumpDamaged = true;
			yield break;
		}
		verticalSpeed = jumpSpeed[charNum];
		bounceDirection *= -0.8f;
		moveSpeed = 20;
		yield return new WaitForSeconds(0.2f);
		groundBounce = true;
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
		// Changes the walk speed of the current character only.
		speed[charNum] = newSpeed;
	}
	
	public virtual void updateSpawn()
	{
		spawnPositon = transform.position;
	}
	
	/// <summary>
	/// Teleports to the last point stored by Start or updateSpawn.
	/// </summary>
	public virtual void Respawn()
	{
		gameObject.transform.position = spawnPositon;
	}
	
	public virtual void GemGrab(int size)
	{
	}
}

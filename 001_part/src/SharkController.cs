/*
 * Drives a player that swims forward constantly. The vertical axis sets a base speed, Fire1 and
 * Fire2 give a timed boost or a held brake, and the horizontal axis steers with torque. Update is
 * the single loop, in order: pause key, wall-zone nudges, speed, boost or brake, any scripted
 * turn, forward motion, then a two-stage jump and fall. Trigger callbacks only set the flags and
 * factors that Update reads. Hitting an obstacle runs a fade coroutine that puts the shark back at
 * the start pose, which checkpoint triggers move forward.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class SharkController : MonoBehaviour
{
    public EasyJoystick joystick;

    public Vector2 joystickAxis;

    public float torqueSpeed;

    public float swimSpeed;

    public float speedMin;

    public float speedMax;

    public float speedStart;

    public float speedAccel;

    /// <summary>
    /// Base speed, kept between speedMin and speedMax; swimSpeed, the speed actually applied, is
    /// derived from it each frame.
    /// </summary>
    private float speedCurrent;

    private bool boost;

    public float boostSpeed;

    public float boostWait;

    public float boostMax;

    /// <summary>
    /// Seconds left before another boost may start; a new boost needs it to be at or below zero.
    /// </summary>
    private float boostCooldown;

    private float boostTime;

    private bool brake;

    public float brakeSpeed;

    public float slowFactor;

    /// <summary>
    /// Counts the slow fields the shark is inside, so that leaving one of two overlapping fields
    /// keeps it slowed.
    /// </summary>
    private int slowFieldCount;

    public float turnSpeed;

    public float jumpSpeed;

    public float gravity;

    public bool canJump;

    public float minJump;

    public float maxJump;

    public float sideBounds;

    public float jumpMin;

    public float jumpTime;

    public float startX;

    public float startY;

    public float startZ;

    public float startRot;

    public float bumpSpeed;

    public bool isFalling;

    public Vector3 moveDirection;

    public bool jumping;

    public bool unjump;

    public bool isJumping;

    public bool isDoubleJumping;

    /// <summary>
    /// Grows at jumpSpeed per second while jumping; the vertical speed is jumpSpeed minus this
    /// value, so the climb slows to zero as it reaches jumpSpeed.
    /// </summary>
    public float jumpSpeedTru;

    /// <summary>
    /// Three tiers of wall zones on each side, set by triggers; tiers 1, 2 and 3 push back at 1, 2
    /// and 10 times the base rate.
    /// </summary>
    private bool leftSideOut1;

    private bool leftSideOut2;

    private bool leftSideOut3;

    private bool rightSideOut1;

    private bool rightSideOut2;

    private bool rightSideOut3;

    public AnimationClip jump;

    public bool startTurn;

    public float turnAmount;

    public float turning;

    public float newRot;

    public GameObject animObj;

    public AnimationClip swimNorm;

    public AnimationClip swimFast;

    public AnimationClip jump1;

    public AnimationClip jump2;

    public GameObject tikiObj;

    public AnimationClip surfCenter;

    public AnimationClip surfRight;

    public AnimationClip surfLeft;

    public GameObject emitterJump;

    public GameObject emitterFallHit;

    public GameObject emitterAir1;

    public GameObject emitterAir2;

    public GameObject emitterAir3;

    public GameObject emitterWater1;

    public GameObject emitterWater2;

    public GameObject emitterWater3;

    public Renderer fadeDeath;

    public GameObject mainCam;

    private bool paused;

    public Texture2D icon1;

    public Texture2D icon2;

    public Texture2D icon3;

    public Texture2D iconExit;

    public Texture2D iconBack;

    public SharkController()
    {
        speedMin = 30;
        speedMax = 40;
        speedStart = 35;
        speedAccel = 17;
        boostSpeed = 20f;
        boostWait = 5;
        boostMax = 2;
        brakeSpeed = 15;
        canJump = true;
        minJump = 0.5f;
        bumpSpeed = 0.2f;
        moveDirection = Vector3.zero;
    }

    public virtual void Start()
    {
        // The spawn pose used on death; startY also serves as the water level where a fall ends.
        startY = transform.position.y;
        startX = transform.position.x;
        startZ = transform.position.z;
        startRot = transform.rotation.eulerAngles.y;
        speedCurrent = speedStart;
        swimSpeed = speedCurrent;
        slowFactor = 1;
        Screen.lockCursor = true;
    }

    public virtual void Update()
    {
        // Escape switches the pause flag and frees or locks the cursor on each press.
        if (Input.GetKeyDown(KeyCode.Escape))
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
        // The tier blocks are independent, so overlapping zones add up. A left zone turns the
        // shark to positive yaw and moves it toward +Z, and a right zone does the reverse.
        if (leftSideOut3)
        {
            transform.Rotate(0, Time.deltaTime * turnSpeed * 10, 0);
            Vector3 position = transform.position;
            position.z = transform.position.z + (bumpSpeed * Time.deltaTime) * 10;
            transform.position = position;
        }
        if (leftSideOut2)
        {
            transform.Rotate(0, Time.deltaTime * turnSpeed * 2, 0);
            Vector3 position = transform.position;
            position.z = transform.position.z + (bumpSpeed * Time.deltaTime) * 2;
            transform.position = position;
        }
        if (leftSideOut1)
        {
            transform.Rotate(0, Time.deltaTime * turnSpeed, 0);
            Vector3 position = transform.position;
            position.z = transform.position.z + (bumpSpeed * Time.deltaTime);
            transform.position = position;
        }
        if (rightSideOut3)
        {
            transform.Rotate(0, (-Time.deltaTime) * turnSpeed * 10, 0);
            Vector3 position = transform.position;
            position.z = transform.position.z - (bumpSpeed * Time.deltaTime) * 10;
            transform.position = position;
        }
        if (rightSideOut2)
        {
            transform.Rotate(0, (-Time.deltaTime) * turnSpeed * 2, 0);
            Vector3 position = transform.position;
            position.z = transform.position.z - (bumpSpeed * Time.deltaTime) * 2;
            transform.position = position;
        }
        if (rightSideOut1)
        {
            transform.Rotate(0, (-Time.deltaTime) * turnSpeed, 0);
            Vector3 position = transform.position;
            position.z = transform.position.z - (bumpSpeed * Time.deltaTime);
            transform.position = position;
        }
        // May go a little below zero in the last frame, which still allows a boost.
        if (boostCooldown > 0)
        {
            boostCooldown = boostCooldown - Time.deltaTime;
        }
        // Clamped in both directions. With speedAccel 17 and speedCurrent 35, one second of full
        // up input gives 52, cut to speedMax 40.
        if (Input.GetAxis("Vertical") < -0.1f && speedCurrent > speedMin)
        {
            speedCurrent = speedCurrent - speedAccel * Time.deltaTime;
            if (speedCurrent <= speedMin)
            {
                speedCurrent = speedMin;
            }
        }
        else if (Input.GetAxis("Vertical") > 0.1f && speedCurrent < speedMax)
        {
            speedCurrent = speedCurrent + speedAccel * Time.deltaTime;
            if (speedCurrent >= speedMax)
            {
                speedCurrent = speedMax;
            }
        }
        // Braking is checked first, so Fire1 cannot start a boost until Fire2 is released.
        if (brake)
        {
            if (Input.GetButtonUp("Fire2"))
            {
                brake = false;
            }
        }
        else if (boost)
        {
            if (!animObj.animation.IsPlaying(swimFast.name) && !isJumping)
            {
                animObj.animation.CrossFade(swimFast.name);
            }
            // With the defaults, a boost lasts boostMax 2 s at 35 + 20 = 55, then boostWait starts
            // a 5 s cooldown. In a slow field the speed is 0.2 × 55 = 11.
            boostTime = boostTime + Time.deltaTime;
            if (boostTime >= boostMax)
            {
                boost = false;
                boostTime = 0;
                boostCooldown = boostWait;
            }
            swimSpeed = slowFactor * (speedCurrent + boostSpeed);
        }
        else
        {
            // Fire1 is tested before Fire2, so pressing both in the same frame starts a boost.
            if (Input.GetButtonDown("Fire1") && boostCooldown <= 0)
            {
                boost = true;
            }
            else if (Input.GetButtonDown("Fire2"))
            {
                brake = true;
                boost = false;
                boostTime = 0;
                boostCooldown = boostWait;
                // swimSpeed is set only here, when braking starts, and is not recomputed while the
                // brake is held. With the defaults it is 35 − 15 = 20, and the brake also starts
                // the boost cooldown.
                swimSpeed = slowFactor * (speedCurrent - brakeSpeed);
            }
            else
            {
                if (!animObj.animation.IsPlaying(swimNorm.name) && !isJumping)
                {
                    animObj.animation.CrossFade(swimNorm.name);
                }
                brake = false;
                swimSpeed = slowFactor * speedCurrent;
            }
        }
        if (startTurn)
        {
            // Takes the smaller of the turn left and this frame's share. For turnAmount −90 and
            // turnSpeed 45, the shark turns 45° a second the other way and stops after 2 s. For
            // turnAmount 0, the turn ends at once.
            float step = Mathf.Min(Mathf.Abs(turnAmount) - turning, turnSpeed * Time.deltaTime);
            transform.Rotate(0, Mathf.Sign(turnAmount) * step, 0);
            turning += step;
            startTurn = turning < Mathf.Abs(turnAmount);
        }
        // The shark's forward direction is its local −X axis.
        transform.Translate(-Time.deltaTime * swimSpeed, 0, 0);
        rigidbody.AddRelativeTorque(0, Input.GetAxis("Horizontal") * torqueSpeed, 0);
        // Clearing angularVelocity after the torque is queued drops spin left over from earlier
        // steps, so steering ends once the axis returns to zero.
        rigidbody.angularVelocity = Vector3.zero;
        // The tiki leans only past ±0.3 on the axis; below that it blends back to center, at a
        // faster 0.5 s crossfade.
        if (Input.GetAxis("Horizontal") > 0.3f)
        {
            tikiObj.animation.CrossFade(surfRight.name, 1f);
        }
        else if (Input.GetAxis("Horizontal") < -0.3f)
        {
            tikiObj.animation.CrossFade(surfLeft.name, 1f);
        }
        else
        {
            tikiObj.animation.CrossFade(surfCenter.name, 0.5f);
        }
        if (isJumping)
        {
            // Keeps rising after the peak as well, which makes the fall speed up.
            jumpSpeedTru = jumpSpeedTru + Time.deltaTime * jumpSpeed;
            if (!isDoubleJumping)
            {
                // A second press mid-jump restarts the climb from full upward speed and cancels
                // any fall. Because this runs before the block below, the same press also reaches
                // the jump animation code there.
                if (Input.GetButtonDown("Jump"))
                {
                    isDoubleJumping = true;
                    isFalling = false;
                    jumpSpeedTru = 0;
                    Debug.Log("DubJumpStart=" + transform.position.y);
                }
            }
        }
        else
        {
            jumpSpeedTru = 0;
            jumpTime = 0;
        }
        if (!isFalling)
        {
            if (Input.GetButtonDown("Jump"))
            {
                // While jump2 plays, a press ends Update for this frame, so the climb step and the
                // checks below are skipped.
                if (animObj.animation.IsPlaying(jump2.name))
                {
                    return;
                }
                if (!animObj.animation.IsPlaying(jump1.name))
                {
                    animObj.animation.CrossFade(jump1.name);
                }
                else
                {
                    animObj.animation.CrossFade(jump2.name);
                }
                // Only emitterAir1 is checked; the six emitters are always switched as a set here
                // and on landing.
                if (!emitterAir1.active)
                {
                    emitterAir1.active = true;
                    emitterAir2.active = true;
                    emitterAir3.active = true;
                    emitterWater1.active = false;
                    emitterWater2.active = false;
                    emitterWater3.active = false;
                }
                isJumping = true;
            }
            if (isJumping)
            {
                // With jumpSpeed 10, the shark rises at 10 units/s at first, 5 units/s once
                // jumpSpeedTru reaches 5, and 0 at the peak.
                transform.Translate(0, Time.deltaTime * (jumpSpeed - jumpSpeedTru), 0);
                jumpTime = jumpTime + Time.deltaTime;
            }
            if (jumpSpeedTru >= jumpSpeed)
            {
                isFalling = true;
                Debug.Log("JumpMaxed" + transform.position.y);
            }
            // Runs a frame after the release below sets unjump. Setting jumpSpeedTru to jumpSpeed
            // starts the fall at zero vertical speed, which cuts the double jump short.
            if (unjump && isDoubleJumping)
            {
                unjump = false;
                isFalling = true;
                jumpSpeedTru = jumpSpeed;
                Debug.Log("peaked=" + transform.position.y);
            }
            if (Input.GetButtonUp("Jump") && isDoubleJumping)
            {
                // Releases before jumpSpeedTru passes 0.5 do not shorten the jump.
                if (jumpSpeedTru > 0.5f)
                {
                    unjump = true;
                }
            }
        }
        else
        {
            // The factor is negative past the peak and scaled by 5. With jumpSpeed 10 and
            // jumpSpeedTru 12, the shark drops at 10 units/s.
            transform.Translate(0, Time.deltaTime * (jumpSpeed - jumpSpeedTru) * 5, 0);
            // Landing snaps the shark to startY and clears all jump state, so the next press
            // starts a fresh single jump.
            if (transform.position.y <= startY)
            {
                Vector3 position = transform.position;
                position.y = startY;
                transform.position = position;
                isFalling = false;
                isJumping = false;
                unjump = false;
                isDoubleJumping = false;
                jumpSpeedTru = 0;
                if (emitterAir1.active)
                {
                    emitterAir1.active = false;
                    emitterAir2.active = false;
                    emitterAir3.active = false;
                    emitterWater1.active = true;
                    emitterWater2.active = true;
                    emitterWater3.active = true;
                }
                if (!animObj.animation.IsPlaying(swimNorm.name))
                {
                    animObj.animation.CrossFade(swimNorm.name);
                }
            }
        }
    }

    public virtual void Jump()
    {
    }

    public virtual IEnumerator OnTriggerEnter(Collider other)
    {
        // Time.timeScale 0.1 slows the game, and WaitForSeconds counts scaled time. The 0.04 s and
        // 0.2 s waits below therefore last about 0.4 s and 2 s of real time.
        if (other.gameObject.tag == "sharkObstruct")
        {
            Time.timeScale = 0.1f;
            iTween.ShakePosition(mainCam.gameObject, new Vector3(2, 2, 2), 0.2f);
            // Alpha is set to zero before the overlay is enabled, so it appears transparent and
            // then fades in.
            Color color = fadeDeath.material.color;
            color.a = 0;
            fadeDeath.material.color = color;
            fadeDeath.enabled = true;
            yield return new WaitForSeconds(0.04f);
            iTween.FadeTo(fadeDeath.gameObject, iTween.Hash("alpha", 1f, "time", 0.05f, "oncompletetarget", gameObject));
            yield return new WaitForSeconds(0.2f);
            // Restores position and yaw from the start values and the camera's fixed local offset.
            // Normal time returns before the overlay fades out.
            transform.position = new Vector3(startX, startY, startZ);
            Quaternion rotation = transform.rotation;
            Vector3 eulerAngles = rotation.eulerAngles;
            eulerAngles.y = startRot;
            rotation.eulerAngles = eulerAngles;
            transform.rotation = rotation;
            mainCam.transform.localPosition = new Vector3(16, 5.5f, 0);
            Time.timeScale = 1f;
            iTween.FadeTo(fadeDeath.gameObject, iTween.Hash("alpha", 0f, "time", 1f, "oncompletetarget", gameObject));
            yield return new WaitForSeconds(2);
            fadeDeath.enabled = false;
        }
        if (other.gameObject.tag == "sharkCheckPoint")
        {
            // Only X, Z and heading come from the checkpoint; startY keeps the height recorded in
            // Start and stays the landing level.
            startX = other.gameObject.transform.position.x;
            startZ = other.gameObject.transform.position.z;
            startRot = other.gameObject.transform.rotation.eulerAngles.y;
        }
        if (other.gameObject.tag == "slowField")
        {
            // Any number of overlapping fields gives the same 0.2 factor; the count only decides
            // when it is lifted.
            slowFieldCount++;
            slowFactor = 0.2f;
            Debug.Log("slowing=" + slowFactor);
        }
        // Each wall tag sets its own flag, and the matching exit clears it.
        if (other.gameObject.tag == "LeftWall1")
        {
            leftSideOut1 = true;
        }
        if (other.gameObject.tag == "RightWall1")
        {
            rightSideOut1 = true;
        }
        if (other.gameObject.tag == "LeftWall2")
        {
            leftSideOut2 = true;
        }
        if (other.gameObject.tag == "RightWall2")
        {
            rightSideOut2 = true;
        }
        if (other.gameObject.tag == "LeftWall3")
        {
            leftSideOut3 = true;
        }
        if (other.gameObject.tag == "RightWall3")
        {
            rightSideOut3 = true;
        }
    }

    public virtual void OnCollisionStay(Collision other)
    {
        if (other.gameObject.CompareTag("Wall"))
        {
            // The direction is normalized before Y is zeroed, so its horizontal part is shorter
            // when heights differ. With bumpSpeed 0.2, each contact call moves the shark at most
            // 0.1 units away from the wall's center.
            Vector3 direction = (other.transform.position - transform.position).normalized;
            direction.y = 0;
            transform.position = transform.position + (-direction * bumpSpeed) * 0.5f;
        }
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "slowField")
        {
            slowFieldCount--;
            // After entering fields A and B, the count is 2; leaving A makes it 1 and the shark
            // stays slowed, while leaving B as well restores full speed.
            if (slowFieldCount == 0)
            {
                slowFactor = 1;
                Debug.Log("Not slowing=" + slowFactor);
            }
        }
        if (other.gameObject.tag == "LeftWall1")
        {
            leftSideOut1 = false;
        }
        if (other.gameObject.tag == "RightWall1")
        {
            rightSideOut1 = false;
        }
        if (other.gameObject.tag == "LeftWall2")
        {
            leftSideOut2 = false;
        }
        if (other.gameObject.tag == "RightWall2")
        {
            rightSideOut2 = false;
        }
        if (other.gameObject.tag == "LeftWall3")
        {
            leftSideOut3 = false;
        }
        if (other.gameObject.tag == "RightWall3")
        {
            rightSideOut3 = false;
        }
    }

    public virtual bool IsJumping()
    {
        return jumping;
    }

    public virtual void SharkTurn(float degrees)
    {
        // Update makes the turn at turnSpeed degrees a second until turnAmount is done.
        newRot = transform.rotation.eulerAngles.y + degrees;
        startTurn = true;
        turnAmount = degrees;
        // Resetting turning lets a new call replace a turn in progress; what was left of the old
        // turn is dropped.
        turning = 0;
    }

    public virtual void GemGrab(int size)
    {
        if (size == 1)
        {
            return;
        }
        else if (size == 2)
        {
            return;
        }
        else if (size == 3)
        {
        }
    }
}

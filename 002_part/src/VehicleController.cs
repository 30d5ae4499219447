/*
 * Moves and animates a rigidbody runner or flyer, and ends or absorbs the run when it enters
 * hazard triggers. Swipe events and the Left/Right methods only raise one-shot flags (jumpNow,
 * downNow, leftNow, rightNow). FixedUpdate consumes those flags according to controlType,
 * comparing stored deadlines with Time.time for jumps, slides, dodges, lane-switch cooldowns and
 * invincibility. Speed flows through SetSpeed and SpeedUp into motionFollow.speed and, outside
 * power-ups and flying levels, back into AiGameManager.Instance.currentSpeed. A lethal trigger
 * makes the body kinematic, pauses motionFollow and calls EndScreen; PathReset undoes that and
 * grants invTime of invincibility, while the shield and speed power-ups share powerUpInvincible.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Instance is assigned in Awake, so with more than one VehicleController in a scene it points at
/// whichever ran Awake last. Start reads AiGameManager.Instance and TrackManager.SharedInstance,
/// which must already exist by then.
/// </summary>
public class VehicleController : MonoBehaviour {
    
    /// <summary>
    /// FixedUpdate has mode-specific code for TikiControl, SharkSurface, AiFly, TikiFly and
    /// TikiRun. The TikiSurf and SharkSwim cases have empty bodies, so those modes get only the
    /// steps FixedUpdate runs before and after its switch.
    /// </summary>
    public enum ControlType { TikiControl, TikiSurf, SharkSurface, SharkSwim, TikiFly, TikiRun, AiFly };
    
    /// <summary>
    /// When true, Awake may look up the animator on the object named VehicleAnimator, and
    /// FixedUpdate keeps the animator parameters in step with the current animator state; when
    /// false, that whole block is skipped.
    /// </summary>
    public bool mechanimRig = false;
    public ControlType controlType;
    public bool canSwipe = true;	
    public float reboundSpeed = 100;
    
    /// <summary>
    /// Dereferenced without null checks in On_Swipe, FixedUpdate, SpeedUp, SetSpeed and PathReset,
    /// so it must be assigned. Its paused flag gates swipe input and bone following, and its speed
    /// and laneNum are written from here.
    /// </summary>
    public FollowMotionPath motionFollow;
    public VehicleCameraFollow camFollow;
    public Transform camTarget;
    public WakeFollow wakeFollow;
    /// <summary>
    /// Legacy particle emitters: swimEmitters are switched off by Jump and back on by Land, and
    /// boostFX are switched on by the no-argument Boost and off by BoostOff.
    /// </summary>
    public ParticleEmitter[] swimEmitters;
    public ParticleEmitter[] boostFX;
    public ParticleEmitter splashEmitter;
    /// <summary>
    /// Both are shaken by iTween when the Jump button is pressed; levelArt gets the larger
    /// amplitude and four times the duration.
    /// </summary>
    public GameObject cam;
    public GameObject levelArt;
    public GameObject triggerItem;
    public GameObject vehicleMesh;
    /// <summary>
    /// Holds either horseAnimator or aiAnimator. The sound, bone and oniSpot choices compare
    /// references against those two, so an animator that is neither skips all of those branches.
    /// ChangeModel swaps between the two.
    /// </summary>
    public Animator vehicleAnimator;
    public Animator horseAnimator;
    public Animator aiAnimator;
    /// <summary>
    /// ChangeDress copies materials and sharedMesh from one of aiDress1, aiDress2 or aiDress3 onto
    /// every renderer in this array.
    /// </summary>
    public SkinnedMeshRenderer[] aiDressObjects;
    public SkinnedMeshRenderer aiDress1;
    public SkinnedMeshRenderer aiDress2;
    public SkinnedMeshRenderer aiDress3;
    /// <summary>
    /// Rotated to 0 or 180 degrees about X, depending on whether the camera is above yPos.
    /// </summary>
    public Transform waterPlane;
    /// <summary>
    /// Falls back to this object's own transform in Start when left empty.
    /// </summary>
    public Transform forceTransform;
    public Vector3 forcePosition;
    /// <summary>
    /// Zero means normal TikiFly flight. A non-zero value adds pitch torque scaled by −direction,
    /// removes vertical velocity whose sign opposes direction, and triples the sideways
    /// stabilization torque.
    /// </summary>
    public int direction = 0;
    
    /// <summary>
    /// Only x and z are written, by TikiControl and only while there is input. With no input it
    /// keeps its last value, so the body keeps facing the last direction it was steered toward.
    /// </summary>
    public Vector3 desiredDirection;		
    
    public Vector3 boostDir;
    public Vector3 reboundDir;
    
    /// <summary>
    /// Legacy Animation clip names played on vehicleMesh by SharkSurface and TikiRun; idleAnim also
    /// has its playback speed set by ChangeBoostSpeed during a boost.
    /// </summary>
    public string leftAnim;
    public string rightAnim;
    public string downAnim;
    public string idleAnim;
    public string boostAnim;
    public string jumpAnim1;
    public string jumpAnim2;
    
    
    /// <summary>
    /// Either joystick may be left null; its axis is then simply not read in FixedUpdate.
    /// </summary>
    public EasyJoystick joystick_L;
    public EasyJoystick joystick_R;
    
    /// <summary>
    /// Sum of the left joystick and the keyboard axes, so each component can reach ±2 when both are
    /// pushed fully the same way. When joystick_L is null, it is not rewritten each step.
    /// </summary>
    public Vector2 control;				
    public Vector2 joystickAxis_L;
    public Vector2 joystickAxis_R;
    
    /// <summary>
    /// When false, TikiFly adds random steering noise; when true, OnTriggerEnter handles the camera
    /// trigger names.
    /// </summary>
    public bool isPlayer;
    
    /// <summary>
    /// Set by the CamTriggerLeft and CamTriggerRight triggers and cleared by CamTriggerBack.
    /// </summary>
    public bool lockDir = false;
    
    private Vector3 boundVelocity;
    
    public bool editVariables = false;	
    /// <summary>
    /// invert becomes the ±1 invertNum in OnGUI; invTime is the length, in seconds, of the window
    /// opened by Invincible.
    /// </summary>
    public bool invert = false;
    public float invTime = 3.0f;
    
    /// <summary>
    /// In SharkSurface, true pins the height to yPos every physics step; in TikiFly, true
    /// suppresses the control-driven pitch torque.
    /// </summary>
    public bool yLock = false;				
    /// <summary>
    /// jumpNow, downNow, leftNow and rightNow are one-shot requests: input sets them and the
    /// FixedUpdate mode that handles them clears them, so in a mode that never reads a flag it
    /// stays set. jumping and sliding mark an action in progress.
    /// </summary>
    public bool jumping = false;
    public bool jumpNow = false;
    public bool sliding = false;
    public bool downNow = false;
    public bool leftNow = false;
    public bool rightNow = false;
    public bool fallNow = false;
    public bool runNow = false;
    
    
    public bool followSafePath = false;
    
    public bool boostNow = false;
    
    /// <summary>
    /// A lane switch closes its side, which reopens once Time.time passes leftTime or rightTime,
    /// set switchTime after the switch. Both deadlines start at zero, so switching is open from the
    /// start.
    /// </summary>
    public bool canSwitchLeft = true;
    public bool canSwitchRight = true;
    private float leftTime;
    private float rightTime;
    public float switchTime = 0.2f;
    
    /// <summary>
    /// dodging is the SharkSurface dive state. The four directional flags are windows that
    /// FixedUpdate clears once Time.time passes the matching dodgeWait deadline; with dodgeTime at
    /// 0, a window lasts until the first physics step with a later Time.time.
    /// </summary>
    public bool dodging = false;
    public bool dodgingRight = false;
    public bool dodgingLeft = false;
    public bool dodgingUp = false;
    public bool dodgingDown = false;
    public float dodgeTime = 0;
    private float dodgeWaitU = 0;
    private float dodgeWaitD = 0;
    private float dodgeWaitL = 0;
    private float dodgeWaitR = 0;
    public float fallForward = 1f;
    
    /// <summary>
    /// invincible is the timed window from Invincible and makes hazard triggers skip their whole
    /// branch. powerUpInvincible is held by the shield or speed power-up and turns a hazard hit
    /// into a snap back to safeTrack instead of a death.
    /// </summary>
    public bool invincible = false;
    private float invWait = 0;
    public bool powerUpInvincible = false;
    
    /// <summary>
    /// shieldOn and speedOn are checked against each other, so powerUpInvincible is kept while
    /// either power-up is still active.
    /// </summary>
    public bool shieldOn = false;
    public bool speedOn = false;
    /// <summary>
    /// MagnetPower enables these colliders according to its level and disables all four when it is
    /// switched off.
    /// </summary>
    public Collider gemMag1;
    public Collider gemMag2;
    public Collider gemMag3;
    public Collider gemMag4;
    
    //FX
    public FXManager shieldFX;
    public FXManager shieldFXPop;
    public FXManager speedFX;
    public FXManager speedFXStart;
    public FXManager magFX1;
    public FXManager magFX2;
    public FXManager magFX3;
    public FXManager magFX4;
    public FXManager magFXOff;
    public FXManager downFX;
    
    /// <summary>
    /// Half-width of the uniform noise added to control.x for a non-player TikiFly body each step;
    /// the default of 0 adds none.
    /// </summary>
    public float randomSteer = 0f;
    /// <summary>
    /// Reference height: the SharkSurface jump and dive end against it, yLock pins to it, and the
    /// camera height is compared with it to orient waterPlane.
    /// </summary>
    public float yPos;
    /// <summary>
    /// In AiFly, true stops the mesh from being offset by input; in TikiRun, true leaves the camera
    /// chase height untouched during slides.
    /// </summary>
    public bool fly;
    
    /// <summary>
    /// AiFly moves the mesh toward control × flyMoveDist and tilts it toward control × flyRotMax
    /// degrees, closing flyMoveSpeed and flyRotSpeed of the gap each step. With control (1, 0) and
    /// the defaults, the target is x = 20, and the first step from 0 moves 0.6.
    /// </summary>
    public float flyMoveDist = 20f;
    public float flyMoveSpeed = 0.03f;
    public float flyRotMax = 30f;
    public float flyRotSpeed = 0.03f;
    
    public float rotationSpeed = 1;
    
    /// <summary>
    /// swimAnimSpeed is the base of animSpeedRatio during a boost; moveAnimSpeed scales the
    /// TikiControl walk animation by stick deflection.
    /// </summary>
    public float swimAnimSpeed = 1;
    public float moveAnimSpeed = 1;
    public float jumpAnimSpeed = 1;
    
    /// <summary>
    /// Multiplies the downward pull in SharkSurface: after a jump's airTime the pull is jumpForce1
    /// × gravityForce, 80 × 10 = 800 with the defaults.
    /// </summary>
    public float gravityForce = 10;
    public float bumpForce = 100;
    
    /// <summary>
    /// jumpForce1 is the upward velocity set at the start of a SharkSurface or TikiControl jump.
    /// jumpTime1 is how long after the start SharkSurface begins pulling down and TikiRun ends the
    /// jump.
    /// </summary>
    public float jumpForce1 = 80;
    public float jumpForce2 = 100;
    public float jumpTime1 = 1;
    public float jumpTime2 = 1.5f;
    
    /// <summary>
    /// slideTime is when a TikiRun slide ends, downTime after it starts; slideCamTime is 0.6 s
    /// later, when the camera chase height is restored. airTime is the SharkSurface and TikiRun
    /// jump or dive deadline.
    /// </summary>
    public float slideTime = 0;
    public float slideCamTime = 0;
    public float downTime = 1;
    public float airTime = 0;
    public float dodgeDownForce = 300;
    /// <summary>
    /// Boost tweens boostSpeed from boostAdd down to 0 over boostTime. TikiFly adds boostSpeed to
    /// minimumSpeed in its forward force, and ChangeBoostSpeed derives animSpeedRatio from it.
    /// </summary>
    public float boostAdd = 50;
    public float boostSpeed = 0;
    public float boostTime = 2f;
    public float animSpeedRatio;
    /// <summary>
    /// Lane index put back into motionFollow.laneNum when a hazard hit is absorbed and on
    /// PathReset; SetSafeTrack replaces it.
    /// </summary>
    public int safeTrack = 1;
    
    /// <summary>
    /// shakeForce is the camera shake amplitude and shakeForce2 the levelArt amplitude; levelArt
    /// shakes for four times shakeTime.
    /// </summary>
    public float shakeForce = 0.1f;
    public float shakeForce2 = 0.4f;
    public float shakeTime = 0.1f;
    
    /// <summary>
    /// In TikiRun, once Distance's count runs more than AiGameManager's speedUpDist past
    /// speedGainDist, currentSpeed grows by 20 and speedGainDist moves up to the count. This stops
    /// once currentSpeed reaches 1.5 × baseSpeed, so from a baseSpeed of 40 it goes from 40 to 60
    /// and stops.
    /// </summary>
    public float baseSpeed;
    public float currentSpeed;
    public float speedGainDist;
    
    /// <summary>
    /// Also divides the angle used by the stabilization step at the end of FixedUpdate.
    /// </summary>
    public float speed = 50000f; 					// the acceleration of the vehicle
    public float minimumSpeed = 1000f;
    
    public float torqueSpeed = 1f;
    
    public float stability = 0.3f;					// the sensitivity of the keel
    public float stabilitySpeed = 1f; 				// the force of the keel stabilization
    
    public float rollRate = 100f;					// the maximum rotation rate for rolling
    public float yawRate = 30f;						// the maximum rotation rate for yawing
    public float pitchRate = 100f;					// the maximum rotation rate for pitching
    private int tiltForce = 1;
    
    /// <summary>
    /// Set in Start and used without null checks in FixedUpdate, so the object needs a Rigidbody.
    /// </summary>
    private Rigidbody _cacheRigidbody;
    /// <summary>
    /// ±1 factor on the TikiFly pitch torque, refreshed from invert in OnGUI.
    /// </summary>
    private float invertNum = 1;
    
    //Weapons
    public Vector3[] weaponMountPoints;
    public Transform laserShotPrefab;      
    public AudioClip soundEffectFire;
    /// <summary>
    /// While motionFollow is unpaused, moved every physics step to horseBone or aiBone, whichever
    /// belongs to the active animator.
    /// </summary>
    public Transform followBone;
    public Transform horseBone;
    public Transform aiBone;
    
    private bool roll_LS = true;
    private bool yaw_LS = true;
    
    private bool roll_RS;
    
    private Vector3 jumpVelocity;
    
    /// <summary>
    /// While active and unpaused, kept at a fixed local z behind the body (−39 for horseAnimator,
    /// −32 for aiAnimator) plus oniAdjust. deerSpot is shown and hidden by SpeedPower.
    /// </summary>
    public GameObject oniSpot;
    public GameObject deerSpot;
    
    private string guiTest;
    
    /// <summary>
    /// Set and cleared by OniSwitch; while set, Update plays yells at random intervals and death
    /// paths add a yell.
    /// </summary>
    public bool playOniSounds = false;
    /// <summary>
    /// oniAdjust drops to −20 when a TikiRun slide lowers the camera. It eases back to 0 over one
    /// second once oniSlideBack is set, measured from slideBackTime.
    /// </summary>
    private float oniAdjust = 0;
    /// <summary>
    /// Starts true, so the first gesture is accepted; On_Swipe sets it false when it acts, and
    /// On_SwipeEnd sets it true again.
    /// </summary>
    private bool canTakeSwipe = true;
    private bool oniSlideBack = false;
    private float slideBackTime;
    
    /// <summary>
    /// timeCounterOni accumulates Update time while playOniSounds is set. The first yell comes
    /// after 31 s, and each later gap is drawn from 15 to 75 s.
    /// </summary>
    private float timeCounterOni;
    private float randomTimeOni = 31f;
    
    // a singleton for the instance of our VehicleController class
    public static VehicleController Instance;

    /// <summary>
    /// Refreshes invertNum from invert on each GUI event, so the TikiFly pitch torque follows a
    /// change to invert from the next GUI pass on.
    /// </summary>
    void OnGUI(){
        if(invert){
            invertNum = -1;
        } else {
            invertNum = 1;
        }
    }
    
    /// <summary>
    /// Sets Instance before any Start runs, so other components can reach it from their Start. With
    /// mechanimRig set and no animator assigned, a missing VehicleAnimator object makes
    /// GameObject.Find return null, and the GetComponent call on it then throws.
    /// </summary>
    void Awake(){
        Instance = this;
        if(mechanimRig == true){
            if(vehicleAnimator == null){
                vehicleAnimator = GameObject.Find("VehicleAnimator").GetComponent<Animator>();
            }
        }
    }
    
    
    /// <summary>
    /// A flying level starts at baseSpeed; otherwise the body starts at the currentSpeed stored in
    /// AiGameManager. speedGainDist is also taken from the manager, so the TikiRun speed-up
    /// schedule continues from the stored mark.
    /// </summary>
    void Start () {
        baseSpeed = AiGameManager.Instance.baseSpeed;
        if(!AiGameManager.Instance.flying){
            SetSpeed(AiGameManager.Instance.currentSpeed);
        } else {
            SetSpeed(AiGameManager.Instance.baseSpeed);
        }
        speedGainDist = AiGameManager.Instance.speedGainDist;
        if(forceTransform == null){
            forceTransform = gameObject.transform;
        }
        
        _cacheRigidbody = rigidbody;
        
        // ChangeModel toggles between the two animators, so with noHorse set this ends on
        // aiAnimator when vehicleAnimator started as horseAnimator.
        if(!TrackManager.SharedInstance.fly){
            if(AiGameManager.Instance.noHorse){
                ChangeModel();
            }
        }
        
        // Reapplies the dress index kept by AiGameManager; ChangeDress also passes it on to the
        // in-game UI.
        ChangeDress(AiGameManager.Instance.dressNum);
        
    }
    
    /// <summary>
    /// Subscribing here and removing in OnDisable ties swipe handling to the component being
    /// enabled, and keeps EasyTouch's static events from calling a disabled or destroyed instance.
    /// </summary>
    void OnEnable(){
        EasyTouch.On_SwipeEnd += On_SwipeEnd;
        EasyTouch.On_Swipe    += On_Swipe;
    }
    
    void OnDisable()
    {
        EasyTouch.On_Swipe    -= On_Swipe;
        EasyTouch.On_SwipeEnd -= On_SwipeEnd;
    }
    
    /// <summary>
    /// Records the last swipe vector in guiTest and lets the next gesture be acted on.
    /// </summary>
    void On_SwipeEnd( Gesture gesture){
        guiTest = string.Empty + gesture.swipeVector;
        canTakeSwipe = true;
    }
    
    /// <summary>
    /// Turns a swipe into request flags only; the motion itself happens in FixedUpdate. Nothing is
    /// read while motionFollow is paused, so swipes after a death are ignored until something
    /// unpauses it.
    /// </summary>
    void On_Swipe( Gesture gesture){
        if(motionFollow.paused == false){
            // Only a gesture's first event, within its first second, is acted on; a long drag
            // moves once, and On_SwipeEnd opens the next gesture.
            if(gesture.actionTime < 1 && canTakeSwipe){
                canTakeSwipe = false;
                // An up swipe opens the up-dodge window, during which FallTrig is ignored, and
                // requests a jump. It is refused while already jumping or on a flying level.
                if(gesture.swipe == EasyTouch.SwipeType.Up && !jumping && !AiGameManager.Instance.flying){
                    dodgeWaitU = Time.time + dodgeTime;
                    jumpNow = true; 
                    dodgingUp = true;
                    if(vehicleAnimator == horseAnimator){
                        // Random.Range with int arguments excludes the upper bound, so 1..3 picks
                        // one of three jump sounds with equal chance.
                        int soundNumJ = Random.Range(1, 4);
                        switch(soundNumJ){
                            case 1:
                                AudioManager.SharedInstance.SoundName("SFX_Run_jumpHorse", 0.6f, false, 128);
                            break;
                            case 2:
                                AudioManager.SharedInstance.SoundName("SFX_Run_jumpHorse_02", 0.6f, false, 128);
                            break;
                            case 3:
                                AudioManager.SharedInstance.SoundName("SFX_Run_jumpHorse_03", 0.6f, false, 128);
                            break;
                        }
                        // The run sound and any slide sound stop, so only the jump sound plays
                        // until TikiRun restarts the run sound on landing.
                        AudioManager.SharedInstance.StopSound("SFX_Run_runHorse");
                        AudioManager.SharedInstance.StopSound("SFX_Run_slideGround");
                    } else if (vehicleAnimator == aiAnimator){
                        // All landing and slide sounds are stopped before the jump sound, because
                        // a jump can start mid-slide or right after a landing sound.
                        AudioManager.SharedInstance.StopSound("SFX_Run_landAi_01");
                        AudioManager.SharedInstance.StopSound("SFX_Run_landAi_03");
                        AudioManager.SharedInstance.StopSound("SFX_Run_landAi_04");
                        AudioManager.SharedInstance.StopSound("SFX_Run_landAi_05");
                        AudioManager.SharedInstance.StopSound("SFX_Run_slideGround");
                        AudioManager.SharedInstance.StopSound("SFX_Run_slideAi_01");
                        AudioManager.SharedInstance.StopSound("SFX_Run_slideAi_02");
                        AudioManager.SharedInstance.StopSound("SFX_Run_slideAi_03");
                        AudioManager.SharedInstance.StopSound("SFX_Run_slideAi_04");
                        int soundNumJ = Random.Range(1, 4);
                        switch(soundNumJ){
                            case 1:
                                AudioManager.SharedInstance.SoundName("SFX_Run_jumpAi_01", 0.4f, false, 128);
                                break;
                            case 2:     
                                AudioManager.SharedInstance.SoundName("SFX_Run_jumpAi_02", 0.4f, false, 128);
                                break;
                            case 3:     
                                AudioManager.SharedInstance.SoundName("SFX_Run_jumpAi_03", 0.4f, false, 128);
                                break;
                        }
                        AudioManager.SharedInstance.StopSound("SFX_Run_runAi");
                    }
                    // Slide dust is stopped so it does not keep emitting through the jump.
                    if(downFX != null){
                        if(downFX.emitting){
                            downFX.StopEmit();
                        }
                    }
                    if(mechanimRig == true){
                        vehicleAnimator.SetTrigger("Jump");
                    }
                }
                // A down swipe opens the down-dodge window and requests a slide or dive. It is
                // refused while already sliding or on a flying level. The slideGround sound
                // started here is stopped by TikiRun when the slide ends.
                if(gesture.swipe == EasyTouch.SwipeType.Down && !sliding && !AiGameManager.Instance.flying){
                    dodgeWaitD = Time.time + dodgeTime;
                    downNow = true; 
                    dodgingDown = true;
                    if(vehicleAnimator == horseAnimator){
                        AudioManager.SharedInstance.SoundName("SFX_Run_slideGround", 0.6f, true, 128);
                        AudioManager.SharedInstance.StopSound("SFX_Run_runHorse");
                    } else if(vehicleAnimator == aiAnimator){
                        AudioManager.SharedInstance.SoundName("SFX_Run_slideGround", 0.6f, true, 128);
                        // 1..4 picks one of the four landing sounds with equal chance.
                        int soundNumS = Random.Range(1, 5);
                        switch(soundNumS){
                            case 1:
                                AudioManager.SharedInstance.SoundName("SFX_Run_landAi_01", 0.6f, false, 128);
                                break;
                            case 2:
                                AudioManager.SharedInstance.SoundName("SFX_Run_landAi_05", 0.6f, false, 128);
                                break;
                            case 3:
                                AudioManager.SharedInstance.SoundName("SFX_Run_landAi_03", 0.4f, false, 128);
                                break;
                            case 4:
                                AudioManager.SharedInstance.SoundName("SFX_Run_landAi_04", 0.4f, false, 128);
                                break;
                        }
                        AudioManager.SharedInstance.StopSound("SFX_Run_runAi");
                    }
                    if(mechanimRig == true){
                        // Cleared again by FixedUpdate once the animator reaches the DownNow
                        // state, and by TikiRun when the slide ends.
                        vehicleAnimator.SetBool("DownNow", true);
                    }
                }
                // Left and right only raise a request while the matching cooldown is open. Unlike
                // up and down, they are accepted on flying levels too; TikiRun consumes them.
                if(gesture.swipe == EasyTouch.SwipeType.Left){
                    if(canSwitchLeft){
                        leftNow = true; 
                    }
                }
                if(gesture.swipe == EasyTouch.SwipeType.Right){
                    if(canSwitchRight){
                        rightNow = true; 
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Plays a yell at intervals while playOniSounds is set. The next interval is drawn when the
    /// current one runs out, and the counter then restarts from zero.
    /// </summary>
    void Update(){
        if(playOniSounds == true){
            timeCounterOni += Time.deltaTime;
            if(timeCounterOni > randomTimeOni){
                randomTimeOni = Random.Range(15f,75f);
                AudioManager.SharedInstance.SoundName("SFX_Run_oniYell_01", 0.5f, false, 128);
                timeCounterOni = 0;
            }
        }
    }
    
    /// <summary>
    /// Unlike swipes, these set the request even during a cooldown; TikiRun keeps it pending and
    /// acts on it once canSwitchLeft or canSwitchRight reopens.
    /// </summary>
    public void Left(){
        leftNow = true;
    }
    public void Right(){
        rightNow = true;
    }
    
    public void JumpLand(){
    }
    
    /// <summary>
    /// Runs, in order: bone and oniSpot placement, expiry of the timed windows, animator-state
    /// sync, waterPlane orientation, input sampling, the controlType-specific step, and a
    /// stabilizing torque applied in every mode.
    /// </summary>
    void FixedUpdate () {
        if(motionFollow.paused == false){
            if(followBone != null){
                if(vehicleAnimator == horseAnimator){
                    followBone.position = horseBone.position;
                } else if (vehicleAnimator == aiAnimator){
                    followBone.position = aiBone.position;
                }
            }
            
            if(oniSpot != null && oniSpot.activeSelf){
                if(vehicleAnimator == horseAnimator){
                    // Example: during a slide oniAdjust is −20, so the horseAnimator offset
                    // becomes −59 and the aiAnimator offset −52.
                    oniSpot.transform.localPosition = new Vector3(0,0, -39 + oniAdjust);
                } else if (vehicleAnimator == aiAnimator){
                    oniSpot.transform.localPosition = new Vector3(0,0, -32 + oniAdjust);
                }
            }
        }
        
        // Each window closes on the first step where Time.time is strictly past its deadline.
        if(dodgingUp){
            if(Time.time > dodgeWaitU){
                dodgingUp = false;
            }
        }
        if(dodgingDown){
            if(Time.time > dodgeWaitD){
                dodgingDown = false;
            }
        }
        if(dodgingLeft){
            if(Time.time > dodgeWaitL){
                dodgingLeft = false;
            }
        }
        if(dodgingRight){
            if(Time.time > dodgeWaitR){
                dodgingRight = false; 
            }
        }
        
        // The window opened by Invincible ends here once invWait has passed.
        if(invincible){
            if(Time.time > invWait){
                invincible = false;
            }
        }
        
        if(Time.time > leftTime){
            canSwitchLeft = true;
        }
        
        if(Time.time > rightTime){
            canSwitchRight = true;
        }
        // Skipped on flying levels. vehicleAnimator is used here without a null check, so it must
        // be set whenever mechanimRig is true.
        if(mechanimRig == true){
            if(!AiGameManager.Instance.flying){
                AnimatorStateInfo currentState = vehicleAnimator.GetCurrentAnimatorStateInfo(0);
                // RunNow acts as a one-step pulse: whichever step sets it true also sets runNow,
                // and the next step clears both.
                if(runNow == true){
                    vehicleAnimator.SetBool("RunNow", false);
                    runNow = false;
                }
                // Seeing the Idle state while Distance reports running starts the run animation
                // and the run sound that matches the active animator.
                if(currentState.IsName("Base Layer.Idle") && Distance.Instance.running == true){
                    vehicleAnimator.SetBool("RunNow", true);
                    runNow = true;
                    if(vehicleAnimator == horseAnimator){
                        if(Distance.Instance.running == true){
                            AudioManager.SharedInstance.SoundName("SFX_Run_runHorse", 0.5f, true, 128);
                        }
                    } else if (vehicleAnimator == aiAnimator){
                        if(Distance.Instance.running == true){
                            AudioManager.SharedInstance.SoundName("SFX_Run_runAi", 0.5f, true, 128);
                        }
                    }
                } else if(currentState.IsName("Base Layer.Run")){
                    if(dodgingDown == false){
                        if(downFX != null){
                            if(!downFX.emitting){
                                
                            } else {
                                downFX.StopEmit();
                            }
                        }
                    }
                } else if(dodgingDown == true && currentState.IsName("Base Layer.DownNow")){
                    vehicleAnimator.SetBool("DownNow", false);
                    if(downFX != null){
                        if(!downFX.emitting){
                            downFX.StartEmit();
                        }
                    }
                } else if(jumping == true && currentState.IsName("Base Layer.Jump")){
                    if(downFX != null){
                        if(downFX.emitting){
                            downFX.StopEmit();
                        }
                    }
                } else {
                    vehicleAnimator.SetBool("DownNow", false);
                    vehicleAnimator.SetBool("RightNow", false);
                    vehicleAnimator.SetBool("LeftNow", false);
                }
                
                float h = Input.GetAxis("Horizontal");				// setup h variable as our horizontal input axis
                float v = Input.GetAxis("Vertical");
            }
            
        }
        
        // The plane is rotated 180° about X while the camera is at or below yPos, and has no
        // rotation while the camera is above it.
        if(camFollow != null){
            if(camFollow.transform.position.y > yPos){
                if(waterPlane){
                    waterPlane.localEulerAngles = Vector3.zero;
                }
            } else {
                if(waterPlane){
                    waterPlane.localEulerAngles = new Vector3(180, 0, 0);
                }
            }
        }
        
        // Example: the stick fully right plus the right arrow key gives control.x = 2.
        // joystickAxis_L keeps the stick value alone, and TikiControl also checks its magnitude.
        if(joystick_L != null){
                control.x = joystick_L.JoystickAxis.x + Input.GetAxis("Horizontal");
                control.y = joystick_L.JoystickAxis.y + Input.GetAxis("Vertical");
                joystickAxis_L = joystick_L.JoystickAxis;
        }
        // joystickAxis_R.y drives the throttle term of TikiFly's forward force.
        if(joystick_R != null){
                joystickAxis_R = joystick_R.JoystickAxis;
        }
        
        // Example with the defaults: cam shakes by 0.1 on each axis for 0.1 s, and levelArt by 0.4
        // for 0.4 s.
        if(Input.GetButtonDown("Jump"))
        {
            iTween.ShakePosition(cam, iTween.Hash("x", shakeForce, "y", shakeForce, "z", shakeForce, "time", shakeTime));
            iTween.ShakePosition(levelArt, iTween.Hash("x", shakeForce2, "y", shakeForce2, "z", shakeForce2, "time", shakeTime*4f));

        }
        
        switch(controlType){
            case ControlType.TikiControl:
                // Input below 0.01 counts as none. The walk animation's speed scales with
                // control.magnitude, so a half-pushed stick plays it at half of moveAnimSpeed.
                if(control.magnitude > 0.01f || joystickAxis_L.magnitude > 0.01f){
                    if(vehicleMesh){
                        vehicleMesh.animation.CrossFade("Anim_walk01");
                        vehicleMesh.animation["Anim_walk01"].speed = moveAnimSpeed * control.magnitude;
                    }
                    desiredDirection.x = control.x;
                    desiredDirection.z = control.y;
                }else{
                    if(vehicleMesh)
                    {
                        vehicleMesh.animation.CrossFade("Anim_idleLoop01");
                    }
                }
                
                // With rotationSpeed at its default of 1, the Slerp lands fully on
                // desiredDirection each step; smaller values ease the turn over several steps.
                transform.forward = Vector3.Slerp(transform.forward, desiredDirection, rotationSpeed);
                
                // Replaces the whole velocity with (0, jumpForce1, 0), so horizontal motion stops
                // when the jump starts.
                if(Input.GetButtonDown("Fire2"))
                {
                    jumping = true;
                    jumpVelocity = Vector3.zero;
                    jumpVelocity.y = jumpForce1;
                    _cacheRigidbody.velocity = jumpVelocity;
                }
            break;
            
            case ControlType.TikiSurf:
                
            break;
            
            // Trace: a first jumpNow with jumping false fires Jump's splash, plays jumpAnim2 and
            // sets jumping. A jumpNow arriving while already jumping skips the splash, plays
            // jumpAnim1, sets canSwipe false so no further request is read, and resets the
            // vertical velocity and airTime.
            case ControlType.SharkSurface:
                if(canSwipe){
                    if(jumpNow){
                        jumpNow = false;
                        yLock = false;
                        if(!jumping){
                            Jump();
                        }
                        if(vehicleMesh){
                            if(jumping){
                                canSwipe = false;
                                vehicleMesh.animation.Play(jumpAnim1);
                            } else {
                                vehicleMesh.animation.Play(jumpAnim2);
                            }
                        }
                        jumping = true;
                        // Horizontal velocity is kept; only the vertical component is replaced.
                        jumpVelocity = _cacheRigidbody.velocity;
                        jumpVelocity.y = jumpForce1;
                        _cacheRigidbody.velocity = jumpVelocity;
                        airTime = Time.time + jumpTime1;
                    } 
                    // A dive sets the vertical velocity to dodgeDownForce and blocks further
                    // requests through canSwipe. After airTime, it ends on the first step where
                    // the height is back at or above yPos.
                    if(downNow){
                        Jump(); 
                        canSwipe = false;
                        downNow = false;
                        dodging = true;
                        yLock = false;
                        if(vehicleMesh){
                            vehicleMesh.animation.Play(downAnim);
                        }
                        jumpVelocity = _cacheRigidbody.velocity;
                        jumpVelocity.y = dodgeDownForce;
                        _cacheRigidbody.velocity = jumpVelocity;
                        airTime = Time.time + downTime;
                    }
                }
                
                if(dodging == true && Time.time > airTime){
                    if(transform.position.y < yPos){
                        _cacheRigidbody.AddRelativeForce(Vector3.up * -dodgeDownForce * gravityForce);
                    } else {
                        // Land restores the swim emitters and the wake; yLock then re-pins the
                        // height, and canSwipe reopens for the next request.
                        Land();
                        if(vehicleMesh){
                            vehicleMesh.animation.CrossFade(idleAnim);
                        }
                        yLock = true;
                        dodging = false;
                        canSwipe = true;
                    }
                }
                // After airTime, a body above yPos is pushed along its own down axis by jumpForce1
                // × gravityForce each step. At or below yPos it lands and is pinned.
                if(jumping == true && Time.time > airTime){
                    if(transform.position.y > yPos){
                        _cacheRigidbody.AddRelativeForce(Vector3.up * -jumpForce1 * gravityForce);	
                    } else {
                        if(vehicleMesh){
                            vehicleMesh.animation.CrossFade(idleAnim);
                        }
                        yLock = true;
                        jumping = false;
                        canSwipe = true;
                        Land();
                    }
                }
                // Pins the height exactly, discarding any vertical drift from physics each step.
                if(yLock == true){
                    transform.position = new Vector3(transform.position.x, yPos, transform.position.z);
                }
            break;
            
            case ControlType.SharkSwim:
                
            break;
            
            case ControlType.AiFly:
                // yWatch records the mesh height before this step's move, so comparing it
                // afterwards tells whether the mesh is moving down. Moving down gives the DownNow
                // pose and zoom 10, moving otherwise gives the run pose and zoom 20, and no
                // vertical input gives zoom 15.
                if(vehicleMesh && !fly){
                    float yWatch = vehicleMesh.transform.localPosition.y;
                    vehicleMesh.transform.localPosition = Vector3.Lerp(vehicleMesh.transform.localPosition, new Vector3(control.x * flyMoveDist,control.y * flyMoveDist,0), flyMoveSpeed);
                    // With control (0, 1) and flyRotMax 30, the target rotation is −30° about X;
                    // with control (1, 0), it is −30° about Z.
                    vehicleMesh.transform.localRotation = Quaternion.Slerp(vehicleMesh.transform.localRotation, Quaternion.Euler(-control.y * flyRotMax,0,-control.x * flyRotMax), flyRotSpeed);
                    if(control.y == 0){
                        vehicleAnimator.SetBool("DownNow", false);
                        vehicleAnimator.SetBool("Jump", false);
                        vehicleAnimator.SetBool("RunNow", true);
                        VehicleCameraFollow.Instance.zoom = 15f;
                    } else {
                        if(vehicleMesh.transform.localPosition.y < yWatch){
                            vehicleAnimator.SetBool("RunNow", false);
                            vehicleAnimator.SetBool("Jump", false);
                            vehicleAnimator.SetBool("DownNow", true);
                            VehicleCameraFollow.Instance.zoom = 10f;
                        } else {
                            vehicleAnimator.SetBool("DownNow", false);
                            vehicleAnimator.SetBool("RunNow", true);
                            VehicleCameraFollow.Instance.zoom = 20f;
                        }
                    }
                }
                
            break;
            
            case ControlType.TikiFly:
                if(isPlayer == false){
                    // The noise is uniform in [−randomSteer, randomSteer] and is added to
                    // control.x before any torque is computed, so it affects roll, yaw and the
                    // forward force alike.
                    float randomX = Random.Range(randomSteer * -1, randomSteer);
                    control.x += randomX;
                }
                
                // roll
                _cacheRigidbody.AddRelativeTorque(new Vector3(0,0, -control.x * rollRate * _cacheRigidbody.mass));
                
                // yaw
                _cacheRigidbody.AddRelativeTorque(new Vector3(0, control.x * yawRate * _cacheRigidbody.mass,0));
                
                // pitch
                if(yLock == false){
                    // Pitch follows control.y, flipped by invertNum. Like roll and yaw, it is
                    // multiplied by mass, so a heavier body gets proportionally more torque.
                    _cacheRigidbody.AddRelativeTorque(new Vector3 (invertNum * control.y * pitchRate * _cacheRigidbody.mass,0,0));
                }
                
                // torque effect keeps vertical stabilization with combined rolling and yawing
                _cacheRigidbody.AddRelativeTorque(-Mathf.Abs(control.x * torqueSpeed), control.x * torqueSpeed, 0);
      
                // A non-zero direction adds pitch torque of −direction × pitchRate × mass. When
                // velocity.y has the opposite sign to direction (for direction 1, while falling),
                // the vertical velocity is zeroed and horizontal motion kept.
                if(direction == 0){
                    tiltForce = 1;
                } else {
                    tiltForce = 4;
                    _cacheRigidbody.AddRelativeTorque(new Vector3(direction * -pitchRate * _cacheRigidbody.mass, 0, 0));
                    if(_cacheRigidbody.velocity.y * direction < 0){
                        boundVelocity = _cacheRigidbody.velocity;
                        boundVelocity.y = 0;
                        _cacheRigidbody.velocity = boundVelocity;
                    }
                }
                
                // forward
                _cacheRigidbody.AddRelativeForce(Vector3.forward * (speed * joystickAxis_R.y + (minimumSpeed + boostSpeed) * (1 - Mathf.Abs(control.x) / 1.5f)));    
            break;
            
            case ControlType.TikiRun:
                // A TikiRun jump is timed, not physical: it cancels any slide, and it ends
                // jumpTime1 seconds later, when the run sound restarts.
                if(jumpNow){
                    jumpNow = false;
                    if(vehicleMesh){
                        if(jumping){
                            canSwipe = false;
                            if(vehicleMesh){
                                vehicleMesh.animation.Play(jumpAnim1);
                            }
                        } else {
                            if(vehicleMesh){
                                vehicleMesh.animation.Play(jumpAnim2);
                            }
                        }
                    }
                    jumping = true;
                    sliding = false;
                    airTime = Time.time + jumpTime1;
                } 
                if(jumping == true && Time.time > airTime){
                        jumping = false;
                        if(vehicleMesh){
                            vehicleMesh.animation.CrossFade(idleAnim);
                        }
                        if(vehicleAnimator == horseAnimator){
                            if(Distance.Instance.running == true){
                                AudioManager.SharedInstance.SoundName("SFX_Run_runHorse", 0.5f, true, 128);
                            }
                        } else if (vehicleAnimator == aiAnimator){
                            if(Distance.Instance.running == true){
                                AudioManager.SharedInstance.SoundName("SFX_Run_runAi", 0.5f, true, 128);
                                // The landing draw is 1..5, and a roll of 2 plays no landing
                                // sound.
                                int soundNumJ = Random.Range(1, 6);
                                switch(soundNumJ){
                                    case 1:
                                        AudioManager.SharedInstance.SoundName("SFX_Run_landAi_01", 0.4f, false, 128);
                                    break;
                                    case 2:
                                    break;
                                    case 3:
                                        AudioManager.SharedInstance.SoundName("SFX_Run_landAi_03", 0.4f, false, 128);
                                    break;
                                    case 4:
                                        AudioManager.SharedInstance.SoundName("SFX_Run_landAi_04", 0.4f, false, 128);
                                    break;
                                    case 5:
                                        AudioManager.SharedInstance.SoundName("SFX_Run_landAi_05", 0.4f, false, 128);
                                    break;
                                }
                            }
                        }
                }
                // A slide ends downTime later and restores the camera 0.6 s after that, 1.6 s in
                // total with the defaults. The camera is lowered to chase height 3 and oniAdjust
                // set to −20 only when the camera is at baseChase, so a slide started during a
                // slide does not repeat that step.
                if(downNow){
                    downNow = false;
                    sliding = true;
                    jumping = false;
                    slideTime = Time.time + downTime;
                    slideCamTime = slideTime + 0.6f;
                    
                    if(!fly){
                        if(VehicleCameraFollow.Instance.chaseHeight == VehicleCameraFollow.Instance.baseChase){
                            VehicleCameraFollow.Instance.chaseHeight = 3;
                            oniAdjust = -20;
                            oniSlideBack = false;
                        }
                    }
                }
                // Once slideCamTime passes with the camera still lowered, the camera goes back to
                // baseChase, and oniAdjust starts easing back from that moment.
                if(!fly){
                    if(Time.time > slideCamTime && VehicleCameraFollow.Instance.chaseHeight != VehicleCameraFollow.Instance.baseChase){
                        VehicleCameraFollow.Instance.chaseHeight = VehicleCameraFollow.Instance.baseChase;
                        slideBackTime = Time.time;
                        oniSlideBack = true;
                    }
                }
                
                if(oniSlideBack){
                    // Mathf.Lerp clamps its factor to 0..1, so oniAdjust moves from −20 to 0 over
                    // one second; half a second in, it is −10. The check below then fixes it at
                    // exactly 0.
                    oniAdjust = Mathf.Lerp(-20, 0, (Time.time - slideBackTime));
                    
                    if((Time.time - slideBackTime) > 1f){
                        oniSlideBack = false;
                        oniAdjust = 0;
                    }
                }
                
                // Ending a slide clears DownNow, cross-fades to Run and sets runNow, so the next
                // step's pulse handling clears RunNow again. It also stops the slide sound and
                // dust and restarts the run sound.
                if(sliding == true && Time.time > slideTime){
                    sliding = false;
                    vehicleAnimator.SetBool("DownNow", false);
                    vehicleAnimator.SetBool("RunNow", true);
                    vehicleAnimator.CrossFade("Run", 0.05f);
                    runNow = true;
                    AudioManager.SharedInstance.StopSound("SFX_Run_slideGround");
                    if(vehicleAnimator == horseAnimator){
                        if(Distance.Instance.running == true){
                            AudioManager.SharedInstance.SoundName("SFX_Run_runHorse", 0.5f, true, 128);
                        }
                    } else if (vehicleAnimator == aiAnimator){
                        if(Distance.Instance.running == true){
                            AudioManager.SharedInstance.SoundName("SFX_Run_runAi", 0.5f, true, 128);
                        }
                    }
                    if(downFX != null){
                        if(downFX.emitting){
                            downFX.StopEmit();
                        }
                    }
                }
                
                // Each lane switch closes that side for switchTime (0.2 s by default) before
                // another switch to the same side can run; the other side stays open.
                if(leftNow && canSwitchLeft == true){
                    canSwitchLeft = false;
                    leftTime = Time.time + switchTime;
                    leftNow = false;
                    motionFollow.Left();
                }
                
                if(rightNow && canSwitchRight == true){
                    canSwitchRight = false;
                    rightTime = Time.time + switchTime;
                    rightNow = false;
                    motionFollow.Right();
                }
                
                // AiGameManager is given the new distance mark and HazardSwitch is called before
                // SpeedUp adds 20. SpeedUp also writes the new speed back to AiGameManager.
                if(currentSpeed < baseSpeed*1.5 && Distance.Instance.count > 0){
                    if(Distance.Instance.count - speedGainDist > AiGameManager.Instance.speedUpDist){
                        speedGainDist = Distance.Instance.count;
                        AiGameManager.Instance.SetSpeedDist(speedGainDist);
                        AiGameManager.Instance.HazardSwitch();
                        SpeedUp(20f, false);
                    }
                }
                
                
            break;
        }
        
        
        // Stabilization, applied in every mode. transform.up is rotated about the angular-velocity
        // axis by |angularVelocity| in degrees × stability ÷ speed, then crossed with world up to
        // get a correcting axis. That axis's components along transform.forward and
        // transform.right are applied as torque. Upright with no spin, the cross product is zero
        // and nothing is added. With the defaults, 1 rad/s turns up by only 57.3 × 0.3 ÷ 50000 ≈
        // 0.0003°.
        Vector3 axis = _cacheRigidbody.angularVelocity;
        Vector3 roll_Torque = transform.up;
        roll_Torque = Quaternion.AngleAxis(_cacheRigidbody.angularVelocity.magnitude * Mathf.Rad2Deg * stability/speed, axis) * roll_Torque;
        
        Vector3 pitch_Torque = Vector3.Cross(roll_Torque, Vector3.up);
        Vector3 yaw_Torque = pitch_Torque;
        pitch_Torque = Vector3.Project(pitch_Torque, transform.forward);
        yaw_Torque = Vector3.Project(yaw_Torque, transform.right);
        _cacheRigidbody.AddTorque(pitch_Torque * stabilitySpeed);
        _cacheRigidbody.AddTorque(yaw_Torque * stabilitySpeed);
        // With a non-zero direction, the right-axis component is added twice more, three times
        // stabilitySpeed in total.
        if(direction != 0){
            _cacheRigidbody.AddTorque(yaw_Torque * stabilitySpeed * 2f);
        }
    }
    
    /// <summary>
    /// Called from elsewhere to open a side-dodge window. While it is open, WallTrig and TripTrig
    /// end the run only if motionFollow's wall flag for the current lane is set.
    /// </summary>
    public void DodgeLeft(){
        dodgeWaitL = Time.time + dodgeTime;
        dodgingLeft = true;
    }
    public void DodgeRight(){
        dodgeWaitR = Time.time + dodgeTime;
        dodgingRight = true;
    }
    
    /// <summary>
    /// Used by SharkSurface on takeoff: 50 splash particles, swim emitters off, and the wake stops
    /// following; Land reverses each step. splashEmitter and wakeFollow are used without null
    /// checks.
    /// </summary>
    void Jump(){
        splashEmitter.Emit(50);
        wakeFollow.canFollow = false;
        foreach (ParticleEmitter i in swimEmitters){
            i.emit = false;
        }
    }
    
    void Land(){
        splashEmitter.Emit(50);
        foreach (ParticleEmitter i in swimEmitters){
            i.emit = true;
        }
        wakeFollow.canFollow = true;
    }
    
    /// <summary>
    /// iTween calls ChangeBoostSpeed by name with each tweened value and BoostOff by name at the
    /// end, so renaming either method stops those callbacks.
    /// </summary>
    public void Boost(){
        foreach (ParticleEmitter i in boostFX){
            i.emit = true;
        }
        iTween.ValueTo(gameObject, iTween.Hash("from", boostAdd, "to", 0f, "onupdate","ChangeBoostSpeed", "time", boostTime, "oncomplete", "BoostOff"));
        
    }
    /// <summary>
    /// This overload sets the rotation and runs the same boostSpeed tween, but does not switch
    /// boostFX on; BoostOff still switches them off at the end.
    /// </summary>
    public void Boost(Vector3 boostDirection){
        transform.localEulerAngles = boostDirection;
        iTween.ValueTo(gameObject, iTween.Hash("from", boostAdd, "to", 0f, "onupdate","ChangeBoostSpeed", "time", boostTime, "oncomplete", "BoostOff"));
        
    }
    
    /// <summary>
    /// animSpeedRatio = swimAnimSpeed + 2 × boostSpeed / boostAdd. With the defaults it starts at
    /// 3, is 2 halfway through the tween and settles at 1; it sets the idleAnim playback speed.
    /// </summary>
    void ChangeBoostSpeed(float i){
        boostSpeed = i;
        animSpeedRatio = swimAnimSpeed + boostSpeed / boostAdd * 2;
        if(vehicleMesh){
            vehicleMesh.animation[idleAnim].speed = animSpeedRatio;
        }
    }
    
    void BoostOff(){
        foreach (ParticleEmitter i in boostFX){
            i.emit = false;
        }
    }
    
    /// <summary>
    /// Power-up changes skip the AiGameManager write, so they do not become the stored speed. The
    /// speed power-up adds 20 when it starts and removes 20 when it ends.
    /// </summary>
    public void SpeedUp(float difference, bool powerUp){
        currentSpeed += difference;
        if(!powerUp){
            AiGameManager.Instance.currentSpeed = currentSpeed;
        }
        motionFollow.speed = currentSpeed;
    }
    
    /// <summary>
    /// Replaces the speed outright; on flying levels the value is not stored in AiGameManager.
    /// </summary>
    public void SetSpeed(float current){
        currentSpeed = current;   
        if(!AiGameManager.Instance.flying){
            AiGameManager.Instance.currentSpeed = currentSpeed;
        }
        motionFollow.speed = currentSpeed;
    }
    
    /// <summary>
    /// Level 0 sets the camera zoom to 1 and level 1 sets it to −10; any other level leaves it
    /// unchanged.
    /// </summary>
    public void SpeedZoom(int level){
        switch(level){
            case 0:
                VehicleCameraFollow.Instance.zoom = 1;
            break;
            case 1:
                VehicleCameraFollow.Instance.zoom = -10;
            break;
            case 2:
            break;
        }
    }
    
    public void SetSafeTrack(int newNum){
        safeTrack = newNum;
    }
    
    /// <summary>
    /// Undoes a death. Rebasing speedGainDist on the current count makes the next speed-up wait a
    /// full speedUpDist, and speed returns to baseSpeed. The body goes back to safeTrack with
    /// physics re-enabled, the death animator bools are cleared, and Invincible grants invTime of
    /// protection.
    /// </summary>
    public void PathReset(){
        AiGameManager.Instance.Reset();
        speedGainDist = Distance.Instance.count;
        AiGameManager.Instance.SetSpeedDist(speedGainDist);
        SetSpeed(baseSpeed);
        motionFollow.ResetPath();
        motionFollow.laneNum = safeTrack;
        vehicleAnimator.StopPlayback();
        vehicleAnimator.SetBool("Trip", false);
        vehicleAnimator.SetBool("HitWall", false);
        vehicleAnimator.SetBool("FallNow", false);
        vehicleAnimator.SetBool("AnimWait", false);
        camFollow.activeFollow = true;
        Distance.Instance.running = true;
        rigidbody.isKinematic = false;
        Invincible();
    }
    
    /// <summary>
    /// A repeated call restarts the window from now rather than adding to it.
    /// </summary>
    public void Invincible(){
        invincible = true;
        invWait = Time.time + invTime;
    }
    
    /// <summary>
    /// Hides shieldFX for time seconds of scaled game time, then shows it again; a time of 0 or
    /// less shows it at once, without waiting a frame. It must be run through StartCoroutine.
    /// </summary>
    public IEnumerator ShieldBlink(float time){
        if(shieldFX){
            shieldFX.gameObject.SetActive(false);
        }
        float tempTime = time;
        while(tempTime > 0){
            tempTime -= Time.deltaTime;
            yield return null;
        }
        if(shieldFX){
            shieldFX.gameObject.SetActive(true);
        }   
    }
    
    /// <summary>
    /// Case 0 switches the shield on, and cases 1 and 2 switch it off. Case 2 also clears
    /// ItemManager's shield state; it is the case used when the shield absorbs a hit.
    /// powerUpInvincible survives switching off while the speed power-up is on.
    /// </summary>
    public void ShieldPower(int hitType){
        switch(hitType){
            case 0:
                AudioManager.SharedInstance.SoundName("SFX_Run_pwrShield03", 0.1f, true, 128);
                powerUpInvincible = true;
                shieldOn = true;
                if(shieldFX){
                    shieldFX.StartEmit();
                }
            break;
            case 1:
                AudioManager.SharedInstance.StopSound("SFX_Run_pwrShield03");
                AudioManager.SharedInstance.SoundName("SFX_Run_pwrShieldOff", 0.3f, false, 128);
                if(!speedOn){
                    powerUpInvincible = false;
                }
                shieldOn = false;
                if(shieldFX){
                    shieldFX.StopEmit();
                    shieldFX.ClearEmit();
                }
            break;
            case 2:
                AudioManager.SharedInstance.StopSound("SFX_Run_pwrShield03");
                AudioManager.SharedInstance.SoundName("SFX_Run_pwrShieldOff", 0.3f, false, 128);
                ItemManager.Instance.shieldLength = 0;
                ItemManager.Instance.shieldOn = false;
                if(!speedOn){
                    powerUpInvincible = false;
                }
                shieldOn = false;
                if(shieldFX){
                    shieldFX.StopEmit();
                    shieldFX.ClearEmit();
                }
            break;
        }
    }
    
    /// <summary>
    /// Stage 0 starts the power-up with +20 speed, zoom −10 and deerSpot shown; stage 1 hides
    /// deerSpot and replays the start effect. Stage 2 removes the 20 and restores zoom 1, and stage
    /// 3 clears speedOn. Invincibility lasts until stage 3, or longer while the shield is on.
    /// </summary>
    public void SpeedPower(int stages){
        switch(stages){
            case 0:
                AudioManager.SharedInstance.SoundName("SFX_Run_pwrSpeed", 0.3f, true, 128);
                AudioManager.SharedInstance.SoundName("SFX_Run_runDeer", 1f, true, 128);
                powerUpInvincible = true;
                speedOn = true;
                if(speedFX){
                    speedFX.StartEmit();
                }
                if(speedFXStart){
                    speedFXStart.StartEmit();
                }
                if(deerSpot){
                    deerSpot.SetActive(true);
                }
                SpeedUp(20f, true);
                SpeedZoom(1);
            break;
            case 1:
                if(deerSpot){
                    deerSpot.SetActive(false);
                }
                if(speedFXStart){
                    speedFXStart.StartEmit();
                }
            break;
            case 2:
                AudioManager.SharedInstance.StopSound("SFX_Run_pwrSpeed");
                AudioManager.SharedInstance.StopSound("SFX_Run_runDeer");
                if(speedFX){
                    speedFX.StopEmit();
                }
                SpeedUp(-20f, true);
                SpeedZoom(0);
            break;
            case 3:
                if(!shieldOn){
                    powerUpInvincible = false;
                }
                speedOn = false;
            break;
        }
    }
    
    /// <summary>
    /// Passing on as false forces level −1, which disables all four magnet colliders. Levels 0 to 5
    /// each enable one collider: 0 gemMag1, 1–2 gemMag2, 3–4 gemMag3, 5 gemMag4. Enabling one does
    /// not disable the others, and any other level changes only the sound.
    /// </summary>
    public void MagnetPower(bool on, int lvl = 0){
        if(on == false){
            AudioManager.SharedInstance.StopSound("SFX_Run_pwrMagnet");
            lvl = -1;
        } else {
            AudioManager.SharedInstance.SoundName("SFX_Run_pwrMagnet", 0.3f, true, 128);
        }
        switch(lvl){
            //off
            case -1:
                gemMag1.gameObject.SetActive(false);
                gemMag2.gameObject.SetActive(false);
                gemMag3.gameObject.SetActive(false);
                gemMag4.gameObject.SetActive(false);
                if(magFX1){
                    magFX1.StopEmit();
                }
                if(magFX2){
                    magFX2.StopEmit();
                }
                if(magFX3){
                    magFX3.StopEmit();
                }
                if(magFX4){
                    magFX4.StopEmit();
                }
                if(magFXOff){
                    magFXOff.StartEmit();
                }
            break;
            //1
            case 0:
                gemMag1.gameObject.SetActive(true);
                if(magFX1){
                    magFX1.StartEmit();
                }
            break;
            //2
            case 1:
                gemMag2.gameObject.SetActive(true);
                if(magFX2){
                    magFX2.StartEmit();
                }
            break;
            //2
            case 2:
                gemMag2.gameObject.SetActive(true);
                if(magFX2){
                    magFX2.StartEmit();
                }
            break;
            //3
            case 3:
                gemMag3.gameObject.SetActive(true);
                if(magFX3){
                    magFX3.StartEmit();
                }
            break;
            //3
            case 4:
                gemMag3.gameObject.SetActive(true);
                if(magFX3){
                    magFX3.StartEmit();
                }
            break;
            //4
            case 5:
                gemMag4.gameObject.SetActive(true);
                if(magFX4){
                    magFX4.StartEmit();
                }
            break;
        }
    }
    
    /// <summary>
    /// Switching on shows oniSpot, starts the run sound, yells once at once and enables the
    /// periodic yells in Update. Switching off stops the run sound and the periodic yells.
    /// </summary>
    public void OniSwitch(bool on){
        if(on){
            if(oniSpot){
                oniSpot.SetActive(true);
            }
            AudioManager.SharedInstance.SoundName("SFX_Run_oniRun", 0.6f, true, 128);
            AudioManager.SharedInstance.SoundName("SFX_Run_oniYell_01", 0.5f, false, 128);
            playOniSounds = true;
        } else {
            if(oniSpot){
                oniSpot.SetActive(false);
            }
            AudioManager.SharedInstance.StopSound("SFX_Run_oniRun");
            playOniSounds = false;
        }
    }
    
    /// <summary>
    /// Toggles between the two rigs and their run sounds, and records the choice in
    /// AiGameManager.noHorse. Going back to horseAnimator also resets Distance's countSinceDeath.
    /// If vehicleAnimator is neither animator, nothing changes.
    /// </summary>
    public void ChangeModel(){
        if(vehicleAnimator == horseAnimator){
            vehicleAnimator.gameObject.SetActive(false);
            vehicleAnimator = aiAnimator;
            vehicleAnimator.gameObject.SetActive(true);
            AiGameManager.Instance.noHorse = true;
            AudioManager.SharedInstance.SoundName("SFX_Run_runAi", 0.5f, true, 128);
            AudioManager.SharedInstance.StopSound("SFX_Run_runHorse");
        } else if(vehicleAnimator == aiAnimator){
            vehicleAnimator.gameObject.SetActive(false);
            vehicleAnimator = horseAnimator;
            vehicleAnimator.gameObject.SetActive(true);
            AiGameManager.Instance.noHorse = false;
            Distance.Instance.countSinceDeath = 0;
            AudioManager.SharedInstance.SoundName("SFX_Run_runHorse", 0.5f, true, 128);
            AudioManager.SharedInstance.StopSound("SFX_Run_runAi");
        }
    }
    
    /// <summary>
    /// dress 0, 1 or 2 selects aiDress1, aiDress2 or aiDress3. Any other value changes no renderer
    /// but is still passed to UI_IngameManager.
    /// </summary>
    public void ChangeDress(int dress){
        foreach(SkinnedMeshRenderer smr in aiDressObjects){
            switch(dress){
                case 0:
                    smr.materials = aiDress1.materials;
                    smr.sharedMesh = aiDress1.sharedMesh;
                break;
                case 1:
                    smr.materials = aiDress2.materials;
                    smr.sharedMesh = aiDress2.sharedMesh;
                break;
                case 2:
                    smr.materials = aiDress3.materials;
                    smr.sharedMesh = aiDress3.sharedMesh;
                break;
            }
        }
        UI_IngameManager.Instance.ChangeDress(dress);
    }
    
    //trigger calls
    void OnTriggerEnter(Collider collider){
        // Tags are checked first in one if-else chain, then object names. Hazard branches that
        // ignore or absorb a hit return early; every other path, deaths included, reaches the
        // isPlayer camera block at the end.
        string name = collider.gameObject.name;
        string tag = collider.gameObject.tag;
        // Falls are skipped while the up-dodge window is open or post-reset invincibility runs.
        // Power-up invincibility (powerUpInvincible) is checked separately below because it has side
        // effects.
        if(tag == "FallTrig" && !dodgingUp && !invincible){
                // An absorbed hit costs the shield only while the speed power-up is off, so the
                // speed power-up absorbs hits without using the shield; either way the body snaps
                // to safeTrack.
                if(powerUpInvincible){
                    if(speedOn == false){
                        if(shieldOn){
                            ShieldPower(2);
                        }
                    }
                    motionFollow.laneNum = safeTrack;
                    return;
                } else {
                    // A death: KillSFX clears sounds before the death sound, EndScreen is called,
                    // the body goes kinematic, distance stops and motionFollow pauses. The fall
                    // animation is held with AnimWait, and the camera keeps following for a fall.
                    AudioManager.SharedInstance.KillSFX();
                    if(vehicleAnimator == horseAnimator){
                        AudioManager.SharedInstance.SoundName("SFX_Run_dthFallHorse", 0.6f, false, 128);
                        if(playOniSounds){
                            AudioManager.SharedInstance.SoundName("SFX_Run_oniYell_01", 0.5f, false, 128);
                        }
                        AudioManager.SharedInstance.StopSound("SFX_Run_runHorse");
                    } else if (vehicleAnimator == aiAnimator){
                        int soundNumF = Random.Range(1, 3);
                        switch(soundNumF){
                            case 1:
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthFallAi01", 0.4f, false, 128);
                                break;
                            case 2:     
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthFallAi02", 0.4f, false, 128);
                                break;
                        }
                        if(playOniSounds){
                            AudioManager.SharedInstance.SoundName("SFX_Run_oniYell_01", 0.5f, false, 128);
                        }
                        AudioManager.SharedInstance.StopSound("SFX_Run_runAi");
                    }
                    AiGameManager.Instance.EndScreen();
                    rigidbody.isKinematic = true;
                    Distance.Instance.running = false;
                    vehicleAnimator.SetBool("FallNow", true);
                    vehicleAnimator.SetBool("AnimWait", true);
                    motionFollow.paused = true;
                }		
        } else if(tag == "WallTrig" && !invincible){
                // During a side dodge, the hit counts only if motionFollow's wall flag for the
                // current lane (0 left, 1 center, 2 right) is set; other lane numbers fall through
                // to the hit.
                if(dodgingLeft == true || dodgingRight == true){
                    switch(motionFollow.laneNum){
                        case 0: 
                            if(!motionFollow.leftWall){
                                return;
                            }
                        break;
                        case 1: 
                            if(!motionFollow.centerWall){
                                return;
                            }
                        break;
                        case 2: 
                            if(!motionFollow.rightWall){
                                return;
                            }
                        break;
                    }
                }
                if(powerUpInvincible){
                    if(speedOn == false){
                        if(shieldOn){
                            ShieldPower(2);
                        }
                    }
                    motionFollow.laneNum = safeTrack;
                    return;
                } else {
                    AudioManager.SharedInstance.KillSFX();
                    if(vehicleAnimator == horseAnimator){
                        AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi", 0.5f, false, 128);
                        AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionHorse02", 0.5f, false, 128);
                        if(playOniSounds){
                            AudioManager.SharedInstance.SoundName("SFX_Run_oniYell_01", 0.5f, false, 128);
                        }
                        AudioManager.SharedInstance.StopSound("SFX_Run_runHorse");
                    } else if (vehicleAnimator == aiAnimator){
                        AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi", 0.5f, false, 128);
                        if(playOniSounds){
                            AudioManager.SharedInstance.SoundName("SFX_Run_oniYell_01", 0.5f, false, 128);
                        }
                        int soundNumF = Random.Range(1, 5);
                        switch(soundNumF){
                            case 1:
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi01", 0.4f, false, 128);
                            break;
                            case 2:
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi02", 0.4f, false, 128);
                            break;
                            case 3:
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi03", 0.2f, false, 128);
                            break;
                            case 4:
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi04", 0.4f, false, 128);
                            break;
                        }
                        AudioManager.SharedInstance.StopSound("SFX_Run_runAi");
                    }
                    AiGameManager.Instance.EndScreen();
                    rigidbody.isKinematic = true;
                    Distance.Instance.running = false;
                    motionFollow.paused = true;
                    // Unlike falls and trips, a wall or duck hit also stops the camera following.
                    camFollow.activeFollow = false;
                    vehicleAnimator.SetBool("HitWall", true);
                    vehicleAnimator.SetBool("AnimWait", true);
                }
        } else if(tag == "DuckTrig" && !invincible){
                if(powerUpInvincible){
                    if(speedOn == false){
                        if(shieldOn){
                            ShieldPower(2);
                        }
                    }
                    motionFollow.laneNum = safeTrack;
                    return;
                } else {
                    AudioManager.SharedInstance.KillSFX();
                    if(vehicleAnimator == horseAnimator){
                        AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi", 0.5f, false, 128);
                        AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionHorse02", 0.5f, false, 128);
                        if(playOniSounds){
                            AudioManager.SharedInstance.SoundName("SFX_Run_oniYell_01", 0.5f, false, 128);
                        }
                        AudioManager.SharedInstance.StopSound("SFX_Run_runHorse");
                    } else if (vehicleAnimator == aiAnimator){
                        AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi", 0.5f, false, 128);
                        if(playOniSounds){
                            AudioManager.SharedInstance.SoundName("SFX_Run_oniYell_01", 0.5f, false, 128);
                        }
                        int soundNumF = Random.Range(1, 5);
                        switch(soundNumF){
                            case 1:
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi01", 0.4f, false, 128);
                            break;
                            case 2:
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi02", 0.4f, false, 128);
                            break;
                            case 3:
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi03", 0.2f, false, 128);
                            break;
                            case 4:
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi04", 0.4f, false, 128);
                            break;
                        }
                        AudioManager.SharedInstance.StopSound("SFX_Run_runAi");
                    }
                    AiGameManager.Instance.EndScreen();
                    rigidbody.isKinematic = true;
                    Distance.Instance.running = false;
                    motionFollow.paused = true;
                    camFollow.activeFollow = false;
                    vehicleAnimator.SetBool("HitWall", true);
                    vehicleAnimator.SetBool("AnimWait", true);
                }
        } else if(tag == "TripTrig" && !invincible){
                // Same lane check as WallTrig, but a death plays Trip, and the camera keeps
                // following.
                if(dodgingLeft == true || dodgingRight == true){
                    switch(motionFollow.laneNum){
                        case 0: 
                            if(!motionFollow.leftWall){
                                return;
                            }
                        break;
                        case 1: 
                            if(!motionFollow.centerWall){
                                return;
                            }
                        break;
                        case 2: 
                            if(!motionFollow.rightWall){
                                return;
                            }
                        break;
                    }
                }
                if(powerUpInvincible){
                    if(speedOn == false){
                        if(shieldOn){
                            ShieldPower(2);
                        }
                    }
                    motionFollow.laneNum = safeTrack;
                    return;
                } else {
                    AudioManager.SharedInstance.KillSFX();
                    if(vehicleAnimator == horseAnimator){
                        AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi", 0.5f, false, 128);
                        AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionHorse02", 0.5f, false, 128);
                        if(playOniSounds){
                            AudioManager.SharedInstance.SoundName("SFX_Run_oniYell_01", 0.5f, false, 128);
                        }
                        AudioManager.SharedInstance.StopSound("SFX_Run_runHorse");
                    } else if (vehicleAnimator == aiAnimator){
                        AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi", 0.5f, false, 128);
                        if(playOniSounds){
                            AudioManager.SharedInstance.SoundName("SFX_Run_oniYell_01", 0.5f, false, 128);
                        }
                        int soundNumF = Random.Range(1, 5);
                        switch(soundNumF){
                            case 1:
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi01", 0.4f, false, 128);
                            break;
                            case 2:
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi02", 0.4f, false, 128);
                            break;
                            case 3:
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi03", 0.2f, false, 128);
                            break;
                            case 4:
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi04", 0.4f, false, 128);
                            break;
                        }
                        AudioManager.SharedInstance.StopSound("SFX_Run_runAi");
                    }
                    AiGameManager.Instance.EndScreen();
                    rigidbody.isKinematic = true;
                    Distance.Instance.running = false;
                    motionFollow.paused = true;
                    vehicleAnimator.SetBool("Trip", true);
                    vehicleAnimator.SetBool("AnimWait", true);
                }
        } else if(tag == "JumpTrig" && !invincible){
                if(powerUpInvincible){
                    if(speedOn == false){
                        if(shieldOn){
                            ShieldPower(2);
                        }
                    }
                    motionFollow.laneNum = safeTrack;
                    return;
                } else {
                    AudioManager.SharedInstance.KillSFX();
                    if(vehicleAnimator == horseAnimator){
                        AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi", 0.5f, false, 128);
                        AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionHorse02", 0.5f, false, 128);
                        if(playOniSounds){
                            AudioManager.SharedInstance.SoundName("SFX_Run_oniYell_01", 0.5f, false, 128);
                        }
                        AudioManager.SharedInstance.StopSound("SFX_Run_runHorse");
                    } else if (vehicleAnimator == aiAnimator){
                        AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi", 0.5f, false, 128);
                        if(playOniSounds){
                            AudioManager.SharedInstance.SoundName("SFX_Run_oniYell_01", 0.5f, false, 128);
                        }
                        int soundNumF = Random.Range(1, 5);
                        switch(soundNumF){
                            case 1:
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi01", 0.4f, false, 128);
                            break;
                            case 2:
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi02", 0.4f, false, 128);
                            break;
                            case 3:
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi03", 0.2f, false, 128);
                            break;
                            case 4:
                                AudioManager.SharedInstance.SoundName("SFX_Run_dthCollisionAi04", 0.4f, false, 128);
                            break;
                        }
                        AudioManager.SharedInstance.StopSound("SFX_Run_runAi");
                    }
                    AiGameManager.Instance.EndScreen();
                    rigidbody.isKinematic = true;
                    Distance.Instance.running = false;
                    motionFollow.paused = true;
                    vehicleAnimator.SetBool("Trip", true);
                    vehicleAnimator.SetBool("AnimWait", true);
                }
        } else if(tag == "RunTrig"){
            // Makes the current slide end on the next step with a later Time.time, and the camera
            // is restored 0.6 s after that.
            slideTime = Time.time;
            slideCamTime = slideTime + 0.6f;
        } else if(tag == "SafeTrig"){
            followSafePath = true;
        } else if(tag == "BoostTrig"){
            boostNow = true;
        } else if(name == "Wall"){
            //for hitting walls
            _cacheRigidbody.velocity = Vector3.zero;
            boostDir = collider.gameObject.transform.position;
            boostDir.y = transform.position.y;
            _cacheRigidbody.AddExplosionForce(10000, boostDir, 100000);
        } else if(name == "Boost"){
        } else if (name == "BackgroundSwitch"){
            // Passes the current style back to BackgroundChange.
            TrackManager.SharedInstance.BackgroundChange(TrackManager.SharedInstance.currentStyle);
        }
        // Only for the player: each camera trigger copies its own local Euler angles onto the
        // vehicle, so the vehicle takes the trigger's orientation as the camera view changes.
        if(isPlayer){
            switch(name) {
                case "CamTriggerLeft":
                    lockDir = true;
                    camFollow.LeftCam();
                    boostDir = collider.gameObject.transform.localEulerAngles;
                    transform.localEulerAngles = boostDir;
                break;
                case "CamTriggerRight":
                    lockDir = true;
                    camFollow.RightCam();
                    boostDir = collider.gameObject.transform.localEulerAngles;
                    transform.localEulerAngles = boostDir;
                break;
                case "CamTriggerBack":
                    lockDir = false;
                    camFollow.BackCam();
                    boostDir = collider.gameObject.transform.localEulerAngles;
                    transform.localEulerAngles = boostDir;
                break;
            }
        }
    }
}

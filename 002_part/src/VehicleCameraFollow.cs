/*
 * Moves a camera after a target transform on each call of the Unity callback picked by updateMode,
 * unless paused. DoCamera either turns toward the target and closes in only while farther than
 * distance (SPECTATOR), or copies the target's rotation and sits behind and above it (CHASE,
 * CHASEFLY); holding freezeKey stops the movement. EasyTouch pinch events set zoom, which DoCamera
 * eases into distance on every call. Start places the target from AiGameManager's stored pose, or
 * runs a rising pan when flying. Coroutines animate chaseHeight and the target's local pose for
 * transitions.
 */
using System.Collections;
using UnityEngine;


public class VehicleCameraFollow : MonoBehaviour
{
    /// <summary>
    /// Singleton: Awake destroys the GameObject of any second instance and keeps the first.
    /// </summary>
    public static VehicleCameraFollow Instance;
	public UpdateMode updateMode;
	[HideInInspector]
	public FollowMode followMode = FollowMode.SPECTATOR;
	public bool activeFollow = true;
	public bool paused;

	public bool flightMode;
	public Transform background;
	public Transform target;
	public float distance = 60f;
	public float chaseHeight = 15f;
	public float followDamping = .3f;
	public float lookAtDamping = 4f;
	public float pctRotDampX = 0.5f;
	public float pctRotDampY = 0.5f;
	public float pctRotDampZ = 0.5f;
	public float pctRotDampW = 0.5f;
	public float camSpeed;
	public float xOffset;
	public float baseChase;

	public float maxRoll = 10f;
	public float maxYaw = 90f;
    public float zoom = 1;
    public KeyCode freezeKey;
    Transform _cacheTransform;
    Vector3 tempPos;
    bool levelSelect;
    float buttonX;

    public CameraMotionBlur blurScript;

    /// <summary>
    /// stableTarget* hold the last permanent target pose so TargetTempChange with changeBack can
    /// restore it; currentTarget* hold the pose last applied, which the coroutines read.
    /// </summary>
    Vector3 stableTargetPos, stableTargetRot;
    public Vector3 currentTargetPos, currentTargetRot;

    void Awake()
    {
        if(Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;

    }

	// Use this for initialization
	void Start()
	{
        buttonX = Screen.width - 110;
		//Cache the transform of the camera
		_cacheTransform = transform;
		// Records the inspector chaseHeight before Panning or the camera presets change it.
		baseChase = chaseHeight;

        // AiGameManager.Instance and target must already be set, because TargetChange writes
        // straight into target.
        if (!AiGameManager.Instance.flying)
            TargetPermanentChange(AiGameManager.Instance.currentTargetPos, AiGameManager.Instance.currentTargetRot);
        else
            FlyStartPan();
	}

    void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so the static EasyTouch events don't
        // call a disabled camera.
        EasyTouch.On_PinchIn += On_PinchIn;
        EasyTouch.On_PinchOut += On_PinchOut;
        EasyTouch.On_PinchEnd += On_PinchEnd;

    }

    void OnDisable()
    {
        EasyTouch.On_PinchIn -= On_PinchIn;
        EasyTouch.On_PinchOut -= On_PinchOut;
        EasyTouch.On_PinchEnd -= On_PinchEnd;

    }

    void On_PinchIn(Gesture gesture)
    {

    }

    void On_PinchOut(Gesture gesture)
    {

        // A two-finger distance of 200 gives zoom 4, so DoCamera eases distance toward 24.
        zoom = gesture.twoFingerDistance / 50;
    }

    void On_PinchEnd(Gesture gesture)
    {
        // Ending the pinch resets zoom, so distance drifts back toward 20.
        zoom = 0;
    }

	void FixedUpdate()
	{
		if (paused)
			return;
		if (updateMode == UpdateMode.FIXED_UPDATE)
			DoCamera();
	}
	void Update()
	{
		if (paused)
			return;
        
            
        if(updateMode == UpdateMode.UPDATE)
            DoCamera();

	}
	void LateUpdate()
	{
		if (paused)
			return;
        if (updateMode == UpdateMode.LATE_UPDATE)
			DoCamera();
	}

	void DoCamera()
	{
        // Runs before the target check and halves the gap on each call: from 60 toward 20 it goes
        // 40, 30, 25 and so on. This also pulls back any distance set by LeftCam, RightCam or
        // BackCam within a few calls.
        distance = Mathf.Lerp(distance, 20 + zoom, 0.5f);
		// Early out if we don't have a target
		if (target == null)
			return;

        // The start point is shifted along world x by xOffset, so each lerp below also drifts the
        // camera sideways.
        tempPos = _cacheTransform.position;
        tempPos.x += xOffset;

		switch (followMode) {
		case FollowMode.SPECTATOR:
			Quaternion targetRotation = Quaternion.LookRotation(target.position - _cacheTransform.position);
            _cacheTransform.rotation = Quaternion.Lerp(_cacheTransform.rotation, targetRotation, Time.deltaTime * lookAtDamping);
            
                // Position updates only beyond distance, so inside that radius the camera keeps
                // turning but stops approaching. The goal point is distance behind the target
                // along its forward and chaseHeight above it along its up.
                if (!Input.GetKey(freezeKey) && Vector3.Distance(_cacheTransform.position, target.position) > distance)
                    _cacheTransform.position = Vector3.Lerp(tempPos, target.position - target.forward * distance + target.up * chaseHeight, Time.deltaTime * followDamping);

			break;
		case FollowMode.CHASE:
                if (!Input.GetKey(freezeKey))
                {
                    targetRotation = target.rotation;
                    if (activeFollow)
                    {
                        // Each quaternion component is scaled separately. With all four factors at
                        // 0.5, the result points the same way as the target rotation once Lerp
                        // normalizes it; unequal factors bias the axes.
                        if (flightMode)
                            _cacheTransform.rotation = Quaternion.Lerp(_cacheTransform.rotation, new Quaternion(targetRotation.x * pctRotDampX, targetRotation.y * pctRotDampY, targetRotation.z * pctRotDampZ, targetRotation.w * pctRotDampW), Time.deltaTime * lookAtDamping);
                        else
                            _cacheTransform.rotation = Quaternion.Lerp(_cacheTransform.rotation, targetRotation, Time.deltaTime * lookAtDamping);

                        // followDamping is multiplied by 10 here, so the default 0.3 gives a
                        // per-frame factor of 3 × deltaTime, ten times the spectator rate.
                        _cacheTransform.position = Vector3.Lerp(tempPos, target.position - target.forward * distance + target.up * chaseHeight, Time.deltaTime * followDamping * 10);
                    }
                }
			break;
		case FollowMode.CHASEFLY:
			if (!Input.GetKey (freezeKey)) {
                targetRotation = target.rotation;
				// Zeroes the raw quaternion's z component, not the euler roll, before use; Lerp
				// normalizes the result.
				targetRotation.z = 0;
                if (activeFollow)
                {
                    if (flightMode)
                        _cacheTransform.rotation = Quaternion.Lerp(_cacheTransform.rotation, new Quaternion(targetRotation.x * pctRotDampX, targetRotation.y * pctRotDampY, targetRotation.z * pctRotDampZ, targetRotation.w * pctRotDampW), Time.deltaTime * lookAtDamping);
                    else
                        _cacheTransform.rotation = Quaternion.Lerp(_cacheTransform.rotation, targetRotation, Time.deltaTime * lookAtDamping);

                    _cacheTransform.position = Vector3.Lerp(tempPos, target.position - target.forward * distance + target.up * chaseHeight, Time.deltaTime * followDamping * 10);
                }
			}
			break;
		} 
        // The background tracks the camera's x and z but stays at y = 0.
        if (background) {
			tempPos = _cacheTransform.position;
			tempPos.y = 0;
			background.position = tempPos;
		}

	}

	/// <summary>
	/// 0 selects CHASE; any other value selects SPECTATOR.
	/// </summary>
	public void SetFollow (int num) {
		if(num == 0)
			followMode = FollowMode.CHASE;
		else
			followMode = FollowMode.SPECTATOR;
	}

	public void LeftCam () {
		followMode = FollowMode.SPECTATOR;
		// Each call moves these values a camSpeed fraction toward their goals: camSpeed 0 changes
		// nothing and 1 jumps straight to them.
		xOffset = Mathf.Lerp(xOffset, -3, camSpeed);
		followDamping = Mathf.Lerp(followDamping, 3, camSpeed);
		distance = Mathf.Lerp(distance, 3, camSpeed);
		chaseHeight = 15;
	}

	public void RightCam () {
		followMode = FollowMode.SPECTATOR;
		xOffset = Mathf.Lerp(xOffset, 3, camSpeed);
		followDamping = Mathf.Lerp(followDamping, 3, camSpeed);
		distance = Mathf.Lerp(distance, 3, camSpeed);
		chaseHeight = 15;
	}

	public void BackCam () {
		followMode = FollowMode.CHASE;
		xOffset = Mathf.Lerp(xOffset, 0, camSpeed);
		followDamping = Mathf.Lerp(followDamping, .5f, camSpeed);
		distance = Mathf.Lerp(distance, 25, camSpeed);
		chaseHeight = 4.25f;
	}

	public void Unpause () {
		paused = false;
	}

    /// <summary>
    /// Sets both the stable and the current pose, so a later TargetTempChange with changeBack true
    /// returns to it.
    /// </summary>
    public void TargetPermanentChange(Vector3 pos, Vector3 rot)
    {
        stableTargetPos = pos;
        stableTargetRot = rot;
		currentTargetPos = pos;
		currentTargetRot = rot;
		TargetChange(currentTargetPos, currentTargetRot);
    }

	/// <summary>
	/// When changeBack is true, pos and rot are ignored.
	/// </summary>
	public void TargetTempChange(Vector3 pos, Vector3 rot, bool changeBack = false) {
        if (changeBack)
        {
            currentTargetPos = stableTargetPos;
            currentTargetRot = stableTargetRot;
        }
        else
        {
            currentTargetPos = pos;
            currentTargetRot = rot;
        }
        TargetChange(currentTargetPos, currentTargetRot);
	}

    public void TargetChange(Vector3 pos, Vector3 rot) {
        // These are local values, so pos and rot are relative to the target's parent.
        target.localEulerAngles = rot;
        target.localPosition = pos;
    }

	public void FlyStartPan () {
		// Started by name with a duration of 0.5 seconds.
		StartCoroutine ("Panning", .5f);
	}

	public IEnumerator Panning (float time) {
		float tempTime = Time.time;
		float tempHeight = chaseHeight;
		// With a saved height of 15, the height at 0.25 s of 0.5 is -42.5. The last frame can stop
		// short of 1, so the value is set exactly after the loop.
		chaseHeight = -100;
		while (Time.time - tempTime < time) {
			// Starting at -100 and lerping back to the saved height makes the camera sweep up into
			// place over the given time; after the loop the height is the saved value again.
			chaseHeight = Mathf.Lerp(-100, tempHeight, (Time.time - tempTime) / time);
			yield return null;
		}
		chaseHeight = tempHeight;
	}

	public IEnumerator GroundToFly (float time) {
		float tempTime = Time.time;
		float tempDelta = 0;
		while (Time.time - tempTime < time) {
			// For a 2 s transition at 60 fps, each frame adds 150 × (1/60) / 2 = 1.25, about 150
			// in total. chaseHeight is not restored afterwards.
			chaseHeight += 150 * Time.deltaTime / time;
			// Tilts the target's x angle from currentTargetRot.x toward 10 degrees as tempDelta
			// rises from 0 to about 1.
			target.localEulerAngles = new Vector3(Mathf.Lerp(currentTargetRot.x, 10f, tempDelta), currentTargetRot.y, currentTargetRot.z);
			tempDelta += Time.deltaTime / time;
			yield return null;
		}
	}

	public IEnumerator FlyToGround (float time) {
		float tempTime = Time.time;
		float tempDelta = 0;
		Vector3 tempEuler = target.localEulerAngles;
		// The start position is captured once, so y eases from its original value toward -60 while
		// the x angle eases toward 60 degrees.
		Vector3 tempPos = target.localPosition;
		while (Time.time - tempTime < time) {
			target.localEulerAngles = new Vector3(Mathf.Lerp(currentTargetRot.x, 60f, tempDelta), currentTargetRot.y, currentTargetRot.z);
			target.localPosition = new Vector3(tempPos.x, Mathf.Lerp(tempPos.y, -60 , tempDelta), tempPos.z);
			tempDelta += Time.deltaTime / time;
			yield return null;
		}
	}
	
	/// <summary>
	/// Chooses which Unity callback runs DoCamera; the other two return without moving the camera.
	/// </summary>
	public enum UpdateMode
	{
		FIXED_UPDATE,
		UPDATE,
		LATE_UPDATE,
	}

	public enum FollowMode
	{
		CHASE,
		SPECTATOR,
		CHASEFLY
	}
}

using UnityEngine;

/// <summary>
/// A pooled obstacle. The lane flags say which lanes it walls off or makes the runner jump, duck or
/// fall in; SetLocks hands them to the runner's path follower while the runner is within
/// lockLength of the hazard's depth in its section.
/// </summary>
public class Hazard : MonoBehaviour
{
	public HazardTrack trackType;
	public Difficulty difficulty;
	public bool leftWall, centerWall, rightWall;
	public bool leftUp, centerUp, rightUp;
	public bool leftDown, centerDown, rightDown;
	public bool leftFall, centerFall, rightFall;
	public float lockLength = 15f;
	[HideInInspector]
	public TrackSection currentTrack;
	[HideInInspector]
	public bool IsPlaced;
	bool flipped;
	bool locksSet;
	bool locking;
	float lockZ;

	/// <summary>
	/// Called after the hazard is mirrored on x: its left and right lanes change places.
	/// </summary>
	public void FlipTriggers ()
	{
		flipped = !flipped;
		bool t;
		t = leftWall; leftWall = rightWall; rightWall = t;
		t = leftUp; leftUp = rightUp; rightUp = t;
		t = leftDown; leftDown = rightDown; rightDown = t;
		t = leftFall; leftFall = rightFall; rightFall = t;
	}

	public void SetLocks (float localZ)
	{
		lockZ = localZ;
		locksSet = true;
	}

	void Update ()
	{
		if (!locksSet || currentTrack == null || VehicleController.Instance == null)
		{
			return;
		}
		FollowMotionPath follower = VehicleController.Instance.motionFollow;
		float runnerZ = currentTrack.transform.InverseTransformPoint(VehicleController.Instance.transform.position).z;
		bool near = runnerZ > lockZ - lockLength && runnerZ < lockZ + lockLength;
		if (near != locking)
		{
			locking = near;
			Apply(follower, near);
		}
	}

	void Apply (FollowMotionPath f, bool on)
	{
		if (f == null)
		{
			return;
		}
		f.leftWall = on && leftWall; f.centerWall = on && centerWall; f.rightWall = on && rightWall;
		f.leftUp = on && leftUp; f.centerUp = on && centerUp; f.rightUp = on && rightUp;
		f.leftDown = on && leftDown; f.centerDown = on && centerDown; f.rightDown = on && rightDown;
		f.leftFall = on && leftFall; f.centerFall = on && centerFall; f.rightFall = on && rightFall;
	}

	/// <summary>
	/// Back to the pool: locks released, mirroring undone, hidden and unparented from the track.
	/// </summary>
	public void RecycleSelf ()
	{
		if (locking && VehicleController.Instance != null)
		{
			Apply(VehicleController.Instance.motionFollow, false);
		}
		locking = false;
		locksSet = false;
		if (flipped)
		{
			FlipTriggers();
		}
		IsPlaced = false;
		currentTrack = null;
		gameObject.SetActive(false);
		if (HazardManager.SharedInstance != null)
		{
			HazardManager.SharedInstance.ReturnHazard(this);
		}
	}
}

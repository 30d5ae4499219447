using UnityEngine;

/// <summary>
/// A hazard's trigger (tagged FallTrig, WallTrig, TripTrig, DuckTrig or JumpTrig). When the runner
/// touches it, the runner's safe lane becomes this hazard's, so a shielded hit snaps back there.
/// </summary>
public class HitTrigger : MonoBehaviour
{
	public int safeTrack = 1;

	public void SetSafeTrack (int lane)
	{
		safeTrack = lane;
	}

	void OnTriggerEnter (Collider other)
	{
		if (VehicleController.Instance != null && other.gameObject == VehicleController.Instance.gameObject)
		{
			VehicleController.Instance.SetSafeTrack(safeTrack);
		}
	}
}

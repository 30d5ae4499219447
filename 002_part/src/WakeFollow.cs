using UnityEngine;

/// <summary>
/// The water wake behind the swimmer: it keeps to the target's place on the water surface while
/// canFollow, and stays where it was while the swimmer is in the air.
/// </summary>
public class WakeFollow : MonoBehaviour
{
	public Transform target;
	public bool canFollow = true;
	public float waterHeight;

	void LateUpdate ()
	{
		if (!canFollow || target == null)
		{
			return;
		}
		Vector3 pos = target.position;
		pos.y = waterHeight;
		transform.position = pos;
	}
}

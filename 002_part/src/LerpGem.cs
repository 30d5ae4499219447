using UnityEngine;

/// <summary>
/// The gem copy a magnet pulls in ("LerpGem" in Resources): MatChange gives it the picked gem's
/// material, and it then flies to the runner over flyTime and disappears.
/// </summary>
public class LerpGem : MonoBehaviour
{
	public float flyTime = 0.3f;
	Vector3 start;
	float t;

	void Awake ()
	{
		start = transform.position;
	}

	void MatChange (Material mat)
	{
		Renderer r = GetComponentInChildren<Renderer>();
		if (r != null)
		{
			r.material = mat;
		}
	}

	void Update ()
	{
		if (VehicleController.Instance == null)
		{
			return;
		}
		t += Time.deltaTime / flyTime;
		transform.position = Vector3.Lerp(start, VehicleController.Instance.transform.position, t);
		if (t >= 1f)
		{
			Destroy(gameObject);
		}
	}
}

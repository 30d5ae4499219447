using UnityEngine;

/// <summary>
/// A checkpoint ring on the track. Passing through it is a pickup (ItemManager.Pickup); passing it
/// by, once the runner is passDistance beyond it, is a miss (ItemManager.Missed). Either way it is
/// then switched off.
/// </summary>
public class PlayerTrigger : MonoBehaviour
{
	public int itemValue = 1;
	public float passDistance = 2f;
	bool done;

	void OnEnable ()
	{
		done = false;
	}

	void OnTriggerEnter (Collider other)
	{
		if (done || VehicleController.Instance == null || other.gameObject != VehicleController.Instance.gameObject)
		{
			return;
		}
		ItemManager.Instance.Pickup(this);
		TurnOff();
	}

	void Update ()
	{
		if (done || VehicleController.Instance == null)
		{
			return;
		}
		Vector3 toRunner = VehicleController.Instance.transform.position - transform.position;
		if (Vector3.Dot(toRunner, transform.forward) > passDistance)
		{
			ItemManager.Instance.Missed(this);
			TurnOff();
		}
	}

	public void TurnOff ()
	{
		done = true;
		gameObject.SetActive(false);
	}
}

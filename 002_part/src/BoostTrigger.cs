using UnityEngine;

/// <summary>
/// No behaviour yet. Both callbacks are empty.
/// </summary>
public class BoostTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

/*
 * Destroys its own GameObject as soon as it awakes.
 */
using UnityEngine;

public class UI_PConly : MonoBehaviour {

	void Awake () {
		Destroy(gameObject);
	}

}

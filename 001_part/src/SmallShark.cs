/*
 * Plays a lunge on the linked shark when the player enters this trigger, and blends back to idle
 * over 1.5 seconds when the player leaves.
 */
using UnityEngine;

[System.Serializable]
public class SmallShark : MonoBehaviour {

	public GameObject shark;

	public virtual void Start () {
	
	}

	public virtual void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "Player")
			shark.animation.Play("SharkLunge");
			
	}

	public virtual void OnTriggerExit(Collider other) {
		if (other.gameObject.tag == "Player")
			shark.animation.CrossFade("SmallSharkIdle", 1.5f);
			
	}

}

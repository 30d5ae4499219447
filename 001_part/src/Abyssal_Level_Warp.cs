/*
 * Loads the Abyssal_Rough_2 scene when an object tagged Player enters this trigger collider.
 */
using UnityEngine;

[System.Serializable]
public class Abyssal_Level_Warp : MonoBehaviour {

	public object levelToLoad;

	public virtual void OnTriggerEnter(Collider other) {
		if (other.gameObject.CompareTag("Player"))
			Application.LoadLevel("Abyssal_Rough_2");
	}	
	
}

using UnityEngine;
using System.Collections;

[System.Serializable]
public class AnglerDelay : MonoBehaviour {

	public float anglerDelay = 0;
	public GameObject anglerFish;
	
	// Use this for initialization
	
	public virtual IEnumerator Start () {

		// Holds off both the animation and the fish's appearance for anglerDelay seconds; zero
		// still waits one frame.
		yield return new WaitForSeconds(anglerDelay);
		animation.Play();
		anglerFish.gameObject.SetActive(true);
	}
		
	// Update is called once per frame
	public virtual void Update () {
	
	}
}

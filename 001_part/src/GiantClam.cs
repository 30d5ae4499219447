/*
 * Plays clam animations on request and on player contact, and spawns a randomly turned gem.
 */
using UnityEngine;

[System.Serializable]
public class GiantClam : MonoBehaviour {

	public GameObject[] gem;

	public virtual void ClamDance () {
		gameObject.animation.Play("ClamDance");
	}

	public virtual void SpawnGem() {
		// The integer Range excludes 2, so only gem[0] or gem[1] is picked.
		int i = Random.Range(0, 2);
		float theta = Random.Range(0f, 360f);
		Instantiate(gem[i], transform.position, Quaternion.Euler(0,theta,0));
	}

	public virtual void OnTriggerEnter(Collider other) {
			if (other.gameObject.tag == "Player")
				gameObject.animation.Play("ClamShake");
	}
}

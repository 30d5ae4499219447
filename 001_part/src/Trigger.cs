/*
 * Forwards player entry and exit on this trigger volume to every listed object as TrigOn and
 * TrigOff messages that carry the player object, which the enemy scripts use to start chasing and
 * to return home.
 */
using UnityEngine;

[System.Serializable]
public class Trigger : MonoBehaviour {

	public GameObject[] objects;

	public virtual void Start () {
	
	}

	public virtual void Update () {
	
	}

	public virtual void OnTriggerEnter(Collider other) {
		if (!other.gameObject.CompareTag("Player"))
			return;

		for (int i = 0; i < objects.Length; i++)
				objects[i].SendMessage("TrigOn", other.gameObject);
	}

	public virtual void OnTriggerExit(Collider other) {
		if (!other.gameObject.CompareTag("Player"))
			return;

		for (int i = 0; i < objects.Length; i++)
				objects[i].SendMessage("TrigOff", other.gameObject);
	}
}

/*
 * Sets the playback speed of this object's Anim_fly_001 clip to animSpeed once at start.
 */
using UnityEngine;

[System.Serializable]
public class animation : MonoBehaviour {

	public float animSpeed = 0.5f;

	public virtual void Start () {
		gameObject.animation["Anim_fly_001"].speed = animSpeed;		
	}
	
	public virtual void Update () {
	
	}
}

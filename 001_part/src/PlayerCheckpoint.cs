/*
 * On entry of a Player-tagged collider, sends updateSpawn to that object and plays
 * checkpointTriggered's animation.
 */
using UnityEngine;

[System.Serializable]
public class PlayerCheckpoint : MonoBehaviour
{
    public GameObject checkpointTriggered;

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            other.gameObject.SendMessage("updateSpawn");
            checkpointTriggered.animation.Play();
        }
    }
}

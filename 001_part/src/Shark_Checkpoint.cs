/*
 * When a Player-tagged collider enters, plays the animation on both checkpoint objects and starts
 * the right and left particle systems.
 */
using UnityEngine;

[System.Serializable]
public class Shark_Checkpoint : MonoBehaviour
{
    public GameObject checkpointTriggered_First;

    public GameObject checkpointTriggered_Second;

    public ParticleSystem rightParticles;

    public ParticleSystem leftParticles;

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            checkpointTriggered_First.animation.Play();
            checkpointTriggered_Second.animation.Play();
            rightParticles.Play();
            leftParticles.Play();
        }
    }
}

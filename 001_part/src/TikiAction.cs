/*
 * Tracks one Cube-tagged block that the trigger touches and lets callers kick it, or grab and
 * release it. The first cube to enter is claimed. Its exit drops the claim unless it is being
 * grabbed, in which case blockOutside records the exit so GrabOff can drop it later. GrabOff
 * expects a claimed block and a GrabOn that has succeeded.
 */
using UnityEngine;

[System.Serializable]
public class TikiAction : MonoBehaviour
{
    public GameObject activeBlock;

    public bool grabbing;

    public Transform grabSpot;

    private bool blockOutside;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Cube"))
        {
            if (!activeBlock)
            {
                activeBlock = other.gameObject;
            }
            // A held block that comes back into the trigger clears blockOutside, so after release
            // it stays claimed until it exits again.
            if (activeBlock == other.gameObject) blockOutside = false;
        }
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if (activeBlock == other.gameObject)
        {
            if (!grabbing)
            {
                activeBlock = null;
            }
            else
            {
                blockOutside = true;
            }
        }
    }

    public virtual void Kick()
    {
        if (activeBlock)
        {
            // Sets the velocity directly to 10 units/s along the parent's forward; clearing
            // activeBlock lets the next cube be claimed.
            activeBlock.rigidbody.velocity = transform.parent.TransformDirection(Vector3.forward) * 10;
            activeBlock = null;
        }
    }

    public virtual void Push()
    {
    }

    public virtual void Pull()
    {
    }

    public virtual bool GrabOn()
    {
        if (activeBlock)
        {
            // Stops the block before sending Grabbed with grabSpot. With no block claimed, GrabOn
            // changes nothing and returns false.
            activeBlock.rigidbody.velocity = Vector3.zero;
            grabbing = true;
            activeBlock.SendMessage("Grabbed", grabSpot);
            return true;
        }
        return false;
    }

    public virtual void GrabOff()
    {
        // activeBlock must not be null here. After GrabOff, the block is released when it leaves
        // the trigger, or at once if it was carried out of it.
        activeBlock.SendMessage("UnGrab");
        grabbing = false;
        if (blockOutside)
        {
            activeBlock = null;
            blockOutside = false;
        }
    }
}

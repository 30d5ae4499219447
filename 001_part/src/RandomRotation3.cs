/*
 * Spins the object about its local Z axis at speed degrees per second, in whichever direction flag
 * is set. Stretch picks a new stretchValue and one direction at random, and UnStretch tweens the
 * scale from baseVector's z. Start records the position in baseVector and starts a short random
 * wait.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RandomRotation3 : MonoBehaviour
{
    public Vector3 rotationVector;

    public bool rotate;

    public bool rotateRight;

    public bool rotateLeft;

    public bool stretch;

    public float speed;

    public Vector3 baseVector;

    public float stretchValue;

    public RandomRotation3()
    {
        speed = 10;
        stretchValue = 0.01f;
    }

    public virtual void Start()
    {
        baseVector = transform.position;
        StartCoroutine_Auto(WaitandGo());
    }

    public virtual IEnumerator WaitandGo()
    {
        yield return new WaitForSeconds(Random.Range(0.1f, 1));
    }

    public virtual void Rotate()
    {
    }

    public virtual void Update()
    {
        if (rotateRight)
        {
            // Rotate with an axis and an angle works in local space by default; Time.deltaTime
            // makes speed a rate per second.
            transform.Rotate(new Vector3(0, 0, 1), Time.deltaTime * speed);
        }
        // If both flags are true, the two rotations cancel each frame.
        if (rotateLeft)
        {
            transform.Rotate(new Vector3(0, 0, -1), Time.deltaTime * speed);
        }
    }

    public virtual void Stretch()
    {
        stretchValue = Random.Range(0.01f, 0.015f);
        // Range(1, 10) yields 1 to 9, so 6 to 9 (four of nine values) turn left and 1 to 5 turn
        // right.
        int num = Random.Range(1, 10);
        if (num > 5)
        {
            rotateLeft = true;
            rotateRight = false;
        }
        else
        {
            rotateRight = true;
            rotateLeft = false;
        }
    }

    public virtual void UnStretch()
    {
        iTween.ScaleFrom(gameObject, iTween.Hash("z", baseVector.z, "time", 0.5f, "delay", 0.5f));
    }
}

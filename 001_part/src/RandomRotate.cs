/*
 * Gives the object one of four yaw headings when it starts, chosen at random; only the Y euler
 * angle changes, so pitch and roll stay as placed.
 */
using UnityEngine;

[System.Serializable]
public class RandomRotate : MonoBehaviour
{
    public int randomInt;

    public virtual void Start()
    {
        // Integer Random.Range excludes the upper bound, so randomInt is 0 to 3; 0 leaves the
        // heading the object was placed with.
        randomInt = Random.Range(0, 4);
        if (randomInt == 0)
        {
            return;
        }
        if (randomInt == 1)
        {
            Vector3 eulerAngles = transform.eulerAngles;
            eulerAngles.y = 90f;
            transform.eulerAngles = eulerAngles;
        }
        else if (randomInt == 2)
        {
            Vector3 eulerAngles = transform.eulerAngles;
            eulerAngles.y = 180f;
            transform.eulerAngles = eulerAngles;
        }
        else if (randomInt == 3)
        {
            Vector3 eulerAngles = transform.eulerAngles;
            eulerAngles.y = 270f;
            transform.eulerAngles = eulerAngles;
        }
    }
}

/*
 * Moves the object in a straight line from its position at Start to fallSpot over time seconds,
 * beginning on the first frame.
 */
using UnityEngine;

[System.Serializable]
public class RockFall : MonoBehaviour
{
    public Vector3 startSpot;

    public Vector3 fallSpot;

    public float time;

    private float moveT;

    public virtual void Start()
    {
        startSpot = transform.position;
    }

    public virtual void Update()
    {
        // Vector3.Lerp clamps t at 1, so the object stays at fallSpot once time has passed; with
        // time 2 it is halfway after 1 s.
        moveT = moveT + Time.deltaTime / time;
        transform.position = Vector3.Lerp(startSpot, fallSpot, moveT);
    }

    public virtual void SetLength(float newTime)
    {
        time = newTime;
    }

    public virtual void Falling(Vector3 newSpot)
    {
        fallSpot = newSpot;
    }
}

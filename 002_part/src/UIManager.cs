/*
 * Holds a reference to a distance label; its constructor, Start and Update do nothing.
 */
using UnityEngine;


public class UIManager : MonoBehaviour
{
    public UILabel distanceLabel;
    public UIManager()
    {

    }
    public void Start()
    {
	}

	void Update ()
	{
	}
}

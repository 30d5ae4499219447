using UnityEngine;

/// <summary>
/// A spot for scenery on a track section. SetAvailable places a decoration of myType (one prefab a
/// type in decorations), varied as the flags ask; RecycleDecoration removes it.
/// </summary>
public class DecorationSpawner : MonoBehaviour
{
	public DecorationTypes myType;
	public GameObject[] decorations;
	public bool randomizeYRotation;
	public bool wiggleXRotation;
	public bool wiggleZRotation;
	public bool varySize;
	[HideInInspector]
	public GameObject myDecoration;

	public void SetAvailable ()
	{
		if (myDecoration != null || decorations == null || (int)myType >= decorations.Length || decorations[(int)myType] == null)
		{
			return;
		}
		Vector3 euler = new Vector3(wiggleXRotation ? Random.Range(-10f, 10f) : 0, randomizeYRotation ? Random.Range(0f, 360f) : 0, wiggleZRotation ? Random.Range(-10f, 10f) : 0);
		myDecoration = Instantiate(decorations[(int)myType], transform.position, transform.rotation * Quaternion.Euler(euler)) as GameObject;
		myDecoration.transform.parent = transform;
		if (varySize)
		{
			myDecoration.transform.localScale = Vector3.one * Random.Range(0.8f, 1.2f);
		}
	}

	public void RecycleDecoration ()
	{
		Destroy(myDecoration);
		myDecoration = null;
	}
}

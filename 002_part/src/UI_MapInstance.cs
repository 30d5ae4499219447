/*
 * Empty component: its Start and Update methods do nothing.
 */
using UnityEngine;

public class UI_MapInstance : MonoBehaviour {


	void Start () {

	}

	void Update () {
	}
}

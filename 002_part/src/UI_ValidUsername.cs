/*
 * Holds a reference to a UIInput and does nothing else.
 */
using UnityEngine;

public class UI_ValidUsername : MonoBehaviour {
	public UIInput UserName;
	void Awake () {
	}
	

}

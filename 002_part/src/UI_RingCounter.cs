/*
 * Shows 15 minus the given count, so a count of 4 displays 11.
 */
using UnityEngine;

public class UI_RingCounter : MonoBehaviour {
	public static UI_RingCounter Instance;
	public UILabel label;
	void Awake () {
		Instance = this;
	}
	

	public void UpdateLabel(int count){
		label.text = (15 - count).ToString();
	}
}

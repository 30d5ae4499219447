/*
 * Switches the visible character among three GameObjects on SwitchL or SwitchR. The chosen one
 * takes the old one's position and facing, the old one is deactivated, and TargetSwitch tells this
 * object's components which transform is now active.
 */
using System;
using UnityEngine;

[Serializable]
public class TikiSwitcher : MonoBehaviour
{
	public GameObject charActive;
	public GameObject charLeft;
	public GameObject charRight;
	public GameObject charTemp;
	private bool switched;
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		if (Input.GetButtonDown("SwitchL"))
		{
			charTemp = charActive;
			charActive = charLeft;
			charActive.transform.position = charTemp.transform.position;
			charLeft = charTemp;
			charLeft.SetActiveRecursively(false);
			charActive.SetActiveRecursively(true);
			// charTemp still refers to the old body, so its forward becomes the new body's
			// direction; the default SendMessage options require a receiver.
			charActive.SendMessage("SetDirection", charTemp.transform.TransformDirection(Vector3.forward));
			gameObject.SendMessage("TargetSwitch", charActive.transform);
			charTemp = null;
		}
		else if (Input.GetButtonDown("SwitchR"))
		{
			charTemp = charActive;
			charActive = charRight;
			charActive.transform.position = charTemp.transform.position;
			charRight = charTemp;
			charRight.SetActiveRecursively(false);
			charActive.SetActiveRecursively(true);
			charActive.SendMessage("SetDirection", charTemp.transform.TransformDirection(Vector3.forward));
			gameObject.SendMessage("TargetSwitch", charActive.transform);
			charTemp = null;
		}
	}
}

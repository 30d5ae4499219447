/*
 * Holds inspector settings for a UI button: the target object, press and release method names, the
 * trigger event and whether to include children. Start only records that the component has
 * started.
 */
using UnityEngine;

public class JumpButton : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}
	
	public GameObject target;
	
	public string functionName;
	
	public string functionRelease;
	
	public Trigger trigger = Trigger.OnClick;
	
	public bool includeChildren = false;

	bool mStarted = false;
	bool mHighlighted = false;
	
	void Start () { mStarted = true; }
	
	void OnPress (bool isPressed)
	{
		if (enabled)
		{
		}
	}
	
	void OnClick ()
	{
	}
	
	void OnDoubleClick ()
	{
	}

}

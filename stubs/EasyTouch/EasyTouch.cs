// Stand-in for the EasyTouch 3 touch-gesture plug-in: its static gesture events, which the host raises with a
// Gesture (no touch screen here), and the EasyJoystick whose axis the host sets.
using UnityEngine;

public class Gesture
{
	public float actionTime;
	public EasyTouch.SwipeType swipe;
	public Vector2 swipeVector;
	public float twoFingerDistance;
}

public class EasyTouch : MonoBehaviour
{
	public enum SwipeType { None, Left, Right, Up, Down, Other }
	public delegate void SwipeHandler(Gesture gesture);
	public delegate void SwipeEndHandler(Gesture gesture);
	public delegate void PinchInHandler(Gesture gesture);
	public delegate void PinchOutHandler(Gesture gesture);
	public delegate void PinchEndHandler(Gesture gesture);
	public static event SwipeHandler On_Swipe;
	public static event SwipeEndHandler On_SwipeEnd;
	public static event PinchInHandler On_PinchIn;
	public static event PinchOutHandler On_PinchOut;
	public static event PinchEndHandler On_PinchEnd;

	/// <summary>The host's swipe: On_Swipe while it moves, then On_SwipeEnd unless the finger stays down.</summary>
	public static void Swipe(SwipeType type, bool end = true)
	{
		var g = new Gesture { swipe = type, actionTime = 0.1f };
		On_Swipe?.Invoke(g);
		if (end) On_SwipeEnd?.Invoke(g);
	}

	/// <summary>The host's pinch: two fingers closing (in) or opening to this distance.</summary>
	public static void Pinch(bool pinchIn, float twoFingerDistance)
	{
		var g = new Gesture { twoFingerDistance = twoFingerDistance };
		if (pinchIn) On_PinchIn?.Invoke(g); else On_PinchOut?.Invoke(g);
	}

	/// <summary>The fingers of a pinch are lifted.</summary>
	public static void PinchEnd() => On_PinchEnd?.Invoke(new Gesture());
}

public class EasyJoystick : MonoBehaviour
{
	public Vector2 JoystickAxis { get; set; }
}

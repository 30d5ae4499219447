// Stand-in for the camera motion-blur image effect: an effect component the camera script holds; nothing is drawn.
using UnityEngine;

public class CameraMotionBlur : MonoBehaviour
{
}

using UnityEngine;

/// <summary>
/// This class attempts to match the clipping of a panel (container) with the size of a widget based on the widget's size,
/// taking into account the internal pixel size of the UIRoot. This is a fancy but important script, useful for stretching
/// panels's clipping.
/// There it is -- all in one script. It will properly stretch clipped panels across all of the various resolutions.
/// </summary>

[RequireComponent(typeof(UIPanel))]
[ExecuteInEditMode]
public class UI_StretchPanelClipping : MonoBehaviour
{
	public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight }

	public Style style = Style.None;
	public Vector2 relativeSize = Vector2.one;
	public Vector2 pixelOffset = Vector2.zero;

	UIPanel panel;
	Camera uiCamera;
	UIRoot uiRoot;

	void Start ()
	{
		panel = GetComponent<UIPanel>();
		uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
	}

	void Update ()
	{
		if (style != Style.None)
		{
			float adjustment = 1f;
			Rect rect;

			if (uiRoot != null) adjustment = uiRoot.pixelSizeAdjustment;

			if (uiCamera != null)
			{
				rect = uiCamera.pixelRect;
			}
			else return;

			// When NGUI scales pixels, the camera rect is converted to virtual units. For example,
			// with activeHeight 720 on a 1440-pixel screen, the rect is scaled by 0.5.
			if (adjustment != 1f && rect.height > 1f)
			{
				float scale = (float)uiRoot.activeHeight / rect.height;
				rect.width *= scale;
				rect.height *= scale;
			}

			Vector4 clipRange = panel.clipRange;

			// BasedOnHeight sizes both axes from the height, so the width keeps its ratio to the
			// height.
			if (style == Style.BasedOnHeight)
			{
				clipRange.z = relativeSize.x * rect.height + pixelOffset.x;
				clipRange.w = relativeSize.y * rect.height + pixelOffset.y;
			}
			else
			{
				if (style == Style.Both || style == Style.Horizontal)
				{
					clipRange.z = relativeSize.x * rect.width + pixelOffset.x;
				}
				if (style == Style.Both || style == Style.Vertical)
				{
					clipRange.w = relativeSize.y * rect.height + pixelOffset.y;
				}
			}

			panel.clipRange = clipRange;
		}
	}
}

// Stand-in for the NGUI user-interface library: widgets hold the text, sprite and colour the game sets;
// UIEventListener delivers the host's click (the OnClick message) to its onClick delegate.
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIAtlas : MonoBehaviour { }

public class UISprite : UIWidget
{
	public string spriteName = "";
	public UIAtlas atlas;
}

public class UITexture : UIWidget { }

public class UIButton : MonoBehaviour { }

public class UIInput : MonoBehaviour
{
	public string value = "";
}

public class UIToggle : MonoBehaviour
{
	public bool value;
}

public class UIForwardEvents : MonoBehaviour
{
	public GameObject target;
	void OnClick() { if (target != null) target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}

public class UIRoot : MonoBehaviour
{
	public int activeHeight = 720;
	public float pixelSizeAdjustment => activeHeight > 0 ? activeHeight / (float)Screen.height : 1f;
}

/// <summary>Lays its active children out in rows: Reposition sets their local positions.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f, cellHeight = 200f;
	public int maxPerLine;
	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			int col = maxPerLine > 0 ? i % maxPerLine : i, row = maxPerLine > 0 ? i / maxPerLine : 0;
			child.localPosition = new Vector3(cellWidth * col, -cellHeight * row, 0);
			i++;
		}
	}
}

/// <summary>Stacks its active children top to bottom in name order.</summary>
public class UITable : MonoBehaviour
{
	public float rowHeight = 100f;
	public void Reposition()
	{
		int i = 0;
		foreach (var child in transform.Cast<Transform>().Where(c => c.gameObject.activeSelf).OrderBy(c => c.name))
			child.localPosition = new Vector3(0, -rowHeight * i++, 0);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go) => go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();

	void OnClick() { if (onClick != null) onClick(gameObject); }
}

public static class NGUITools
{
	public static Camera FindCameraForLayer(int layer) =>
		Object.FindObjectsOfType<Camera>().FirstOrDefault(c => (c.cullingMask & (1 << layer)) != 0);

	public static T FindInParents<T>(GameObject go) where T : Component => go == null ? null : go.GetComponentInParent<T>();
}

/// <summary>Sends functionName to target (or its own object) when clicked, as scenes wire buttons.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	void OnClick() { (target ?? gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver); }
}

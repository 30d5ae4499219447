using UnityEngine;

/// <summary>
/// A tab or toggle button's highlight. Select shows it selected or not; a click selects it and
/// deselects the other selections beside it. A disabled selection ignores clicks.
/// </summary>
public class UI_Selection : MonoBehaviour
{
	public UISprite highlight;
	public Color selectedColor = Color.white;
	public Color unselectedColor = Color.gray;

	public void Select (bool isSelected, bool deselectOthers)
	{
		if (highlight != null)
		{
			highlight.color = isSelected ? selectedColor : unselectedColor;
		}
		if (isSelected && deselectOthers && transform.parent != null)
		{
			foreach (Transform sibling in transform.parent)
			{
				UI_Selection other = sibling.GetComponent<UI_Selection>();
				if (other != null && other != this)
				{
					other.Select(false, false);
				}
			}
		}
	}

	void OnClick ()
	{
		if (enabled)
		{
			Select(true, true);
		}
	}
}

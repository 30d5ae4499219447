using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One per hero: Toggle shows the hero's colour marker for showTime seconds, then hides it again.
/// The controller runs Toggle on itself, so the marker's own object need not be active.
/// </summary>
[Serializable]
public class ColorIndicator : MonoBehaviour
{
	public Renderer marker;
	public float showTime = 0.5f;

	public virtual IEnumerator Toggle()
	{
		marker.enabled = true;
		yield return new WaitForSeconds(showTime);
		marker.enabled = false;
	}
}

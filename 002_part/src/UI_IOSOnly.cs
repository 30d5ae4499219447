/*
 * Removes its object at startup. It detaches first so any parent UITable or UIGrid repositions
 * without it, then destroys the object.
 */
using UnityEngine;

public class UI_IOSOnly : MonoBehaviour {

	// Use this for initialization
	void Awake () 
	{
		UITable table = NGUITools.FindInParents<UITable>(gameObject);
		UIGrid grid = NGUITools.FindInParents<UIGrid>(gameObject);

		transform.parent = null;

		if(table != null)
			table.Reposition();

		if(grid != null)
			grid.Reposition();

		Destroy(gameObject);
	}	
}

/*
 * A pickup that finds the ItemManager by tag in Awake and keeps its first renderer's material for
 * magnet gem copies. On any trigger entry it spawns grabFX and reports itself to Pickup.
 */
using UnityEngine;

public class ItemTrigger : Item
{
	
	public ItemManager itemManager;	
	public ItemType itemtype;	
	private Renderer[] meshes;
	public Material mat;
	public int itemValue = 1;	
	public GameObject grabFX;	
	
	void Awake()
	{		
		meshes = gameObject.GetComponentsInChildren<Renderer>();
		// Throws if no object tagged ItemManager exists when this item awakes.
		itemManager = GameObject.FindWithTag("ItemManager").GetComponent<ItemManager>();
		if (meshes.Length > 0)
		{
			mat = meshes[0].material;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (grabFX)
		{
			Instantiate(grabFX, this.transform.position, this.transform.rotation);
		}
		itemManager.Pickup(this);
	}
}

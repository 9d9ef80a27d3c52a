using UnityEngine;

/// <summary>
/// One inventory row: an icon, a name, and a quantity already formatted as text by the caller.
/// </summary>
public class ScrollListInventoryItem : MonoBehaviour 
{
	SpriteText txtItemName;
	SpriteText txtItemQty;

	SimpleSprite sprItemIcon;

	/// <summary>
	/// Setup the gameobject and initialize the data
	/// </summary>
	/// <param name="icon">Icon.</param>
	/// <param name="name">Name.</param>
	/// <param name="quantity">Quantity.</param>
	public void Init( Texture2D icon, string name, string quantity)
	{
		// A null icon leaves the previous texture in place on a reused row.
		if( null != icon)
			sprItemIcon.SetTexture(icon);
		
		txtItemName.Text = name;
		txtItemQty.Text = quantity;
	}
	
	
	// Use this for initialization
	void Awake()
	{
	    txtItemName = transform.parent.FindChild("txtItemName").GetComponent<SpriteText>();
	    txtItemQty = transform.parent.FindChild("txtItemQty").GetComponent<SpriteText>();	
		txtItemName.Text = string.Empty;
		txtItemQty.Text = string.Empty;

		sprItemIcon = transform.parent.FindChild("sprItemIcon").GetComponent<SimpleSprite>();
	}	
}

/*
 * Pairs an ItemTemplate with a quantity and converts it to and from a JSON object. Two input
 * formats are read, and output always uses the newer one.
 */
using UnityEngine;

public class Item {
	
	private ItemTemplate m_Template;
	private int m_quantity;

	public Item(ItemTemplate template, int quantity){
		m_Template = template;
		m_quantity = quantity;
	}
	
	/// <summary>
	/// With oldMethod true, "id" is read as a template name and the count as "quantity"; otherwise
	/// "id" is a numeric template ID and the count is "no". If the template isn't found it stays
	/// null.
	/// </summary>
	public Item(JSON jSON, bool oldMethod = false)
	{
		bool debug = false;
		if (oldMethod)
		{
			m_Template = ItemTemplateManager.getTemplateFromName(jSON.ToString("id"));
			if (m_Template == null)
						Debug.LogError("could't find item template " + jSON.ToString("id"));
			if (debug) Utils.DebugLog("item id: " + m_Template.Name);
			m_quantity = jSON.ToInt("quantity");
			if (debug) Utils.DebugLog("item quantity: " + m_quantity);
		}
		else
		{
			m_Template = ItemTemplateManager.getTemplate(jSON.ToInt("id"));
			if (debug) Utils.DebugLog("item id: " + m_Template.Name);
			m_quantity = jSON.ToInt("no");
			if (debug) Utils.DebugLog("item quantity: " + m_quantity);
		}
		
		// Templates with availability NULL load with quantity 0, which the inventory loaders then
		// drop.
		if (m_Template != null && m_Template.InitialAvailablilty == eItemState.NULL)
		{
			m_quantity = 0;
		}
	}
	
	#region Accessors
	//-----------------------------------------------------------------------
	public ItemTemplate Template{
		get{ return m_Template; }
		set{ m_Template = value;}
	}
	
	public int Quantity{
		get{ return m_quantity;}
		set{ m_quantity = value;}
	}
	#endregion
	
	/// <summary>
	/// Writes the numeric ID and the count under "no", the layout that the constructor reads when
	/// oldMethod is false.
	/// </summary>
	public JSON toJSON(){
		JSON item = new JSON();
		item["id"] = m_Template.ItemID;
		item["no"] = m_quantity;
		return item;
	}
}

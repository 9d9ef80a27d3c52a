/*
 * Maps an icon ID to a texture file name, parsed from a comma-separated line, and loads the
 * texture from resources. The resource folder depends on the requested texture type and, for
 * clothing and dorm icons, on the item category. GetTypeForCategory picks a texture type from an
 * item category.
 */
using UnityEngine;

public class IconTemplate {
	
	public enum IconTextureType{
		CRAFTING_INVENTORY_POPUP,
		CRAFTING_ITEM_LIST,
		CRAFTING_ITEM_POPUP,
		LEARNING_INVENTORY_POPUP,
		LEARNING_ITEM_LIST,
		LEARNING_ITEM_POPUP,
		CLOTHING,
		DORM
	}
	
	private int m_iconID;
	private string m_filename;

	/// <summary>
	/// Only the first two fields, ID and file name, are read; any further fields are ignored.
	/// </summary>
	public IconTemplate(string definition){
		string[] splitString = definition.Split( ',');
		m_iconID = int.Parse(splitString[0]);
		m_filename = splitString[1];
		
	}
	
	#region Accessors
	//-----------------------------------------------------------------------
	public int IconID { 
		get { return m_iconID; } 
	}
	
	public string Filename { 
		get { return m_filename; } 
	}
	#endregion
	
	/// <summary>
	/// Clothing categories map to CLOTHING, and the four crafting categories map to the crafting
	/// inventory type. Every other category, including NA, falls through to DORM.
	/// </summary>
	internal static IconTemplate.IconTextureType GetTypeForCategory(Category cat){
		switch (cat){
			case Category.Top:
			case Category.Skirt:
			case Category.Trousers:
			case Category.Feet:
			case Category.Hair:
			case Category.Accessory:
			case Category.Skin:
			case Category.Eyes:
			case Category.Face:
				return IconTemplate.IconTextureType.CLOTHING;
			case Category.Herb:
			case Category.Potion:
			case Category.Spell:
			case Category.Artifact:
				return IconTemplate.IconTextureType.CRAFTING_INVENTORY_POPUP;
		}
		return IconTemplate.IconTextureType.DORM;
	}

	/// <summary>
	/// The category is used only for CLOTHING and DORM, where it becomes a subfolder; with the
	/// default NA the folder is named "NA". For example, CLOTHING with Top and file name "x" loads
	/// "Icons/Boutique/Top/x".
	/// </summary>
	public Texture2D GetTexture(IconTemplate.IconTextureType type, Category cat = Category.NA){
		string subDir = string.Empty;
		switch (type){
			case IconTemplate.IconTextureType.CRAFTING_INVENTORY_POPUP:
				subDir = "CraftItems/Inventory";
				break;
			case IconTemplate.IconTextureType.CRAFTING_ITEM_LIST:
				subDir = "CraftItems/ItemList";
				break;
			case IconTemplate.IconTextureType.CRAFTING_ITEM_POPUP:
				subDir = "CraftItems/CraftingPopup";
				break;
			case IconTemplate.IconTextureType.LEARNING_INVENTORY_POPUP:
				subDir = "LearningSkills/Inventory";
				break;
			case IconTemplate.IconTextureType.LEARNING_ITEM_LIST:
				subDir = "LearningSkills/ItemList";
				break;
			case IconTemplate.IconTextureType.LEARNING_ITEM_POPUP:
				subDir = "LearningSkills/LearningPopup";
				break;
			case IconTemplate.IconTextureType.CLOTHING:
				subDir = "Icons/Boutique/" + cat.ToString();
				break;
			case IconTemplate.IconTextureType.DORM:				
				subDir = "Icons/Dorm/" + cat.ToString();
				break;
		}
		string path = subDir + "/" + m_filename;
		Texture2D t = Resources.Load(path, typeof(Texture2D)) as Texture2D;
		// A missing texture is logged and null is still returned, so callers must handle null.
		if (t == null){
			Debug.LogError("Failed to load texture: " + path);
		}
		return t;
	}
}

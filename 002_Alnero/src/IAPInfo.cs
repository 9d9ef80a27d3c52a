/*
 * Builds in-app purchase identifiers from a product category and a size. The inventory ID joins a
 * category word with the size name in lower case, and the SKU puts a fixed prefix before it.
 */
using UnityEngine;

public class IAPInfo {
	
	public enum Category{
		HEARTS,
		SAPPHIRES,
		UNLOCK
	}
	
	public enum Size{
		PURSE,
		HANDBAG,
		MESSENGERBAG,
		SUITCASE,
		VAULT,
		NONE
	}
	
	public static string Sku(IAPInfo.Category cat, IAPInfo.Size size){
		string prefix = "com.alnero.";
		return prefix + InventoryID(cat, size);
	}
	
	public static string InventoryID(IAPInfo.Category cat, IAPInfo.Size size){
		switch (cat){
			case IAPInfo.Category.HEARTS:
				// For example, HEARTS with PURSE gives "heartpurse".
				return "heart" + size.ToString().ToLower();
			case IAPInfo.Category.SAPPHIRES:
				return "sapphire" + size.ToString().ToLower();
			// UNLOCK falls here and gives an empty ID, so its SKU is just the prefix.
			default:
				return string.Empty;
		}
	}
}

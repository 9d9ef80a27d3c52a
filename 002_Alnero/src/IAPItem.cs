/*
 * Serializable purchasable item whose inventory ID and SKU are computed on every read by IAPInfo
 * from Category and Size; the other fields hold the item's type, quantity and display text.
 */
using UnityEngine;

[System.Serializable]
public class IAPItem
{
    public enum eIAPType
    {
        CONSUMABLE,
        NON_CONSUMABLE,
    }

    #region Public properties
    public string InventoryID
    {
        get
        {
            return IAPInfo.InventoryID(Category, Size);
        }
    }

    public string Sku
    {
        get
        {
            return IAPInfo.Sku(Category, Size);
        }
    }
    #endregion

    #region Public Vars
    public IAPInfo.Category Category;
    public IAPInfo.Size Size;
    public eIAPType Type;
    public bool bReadQuantityFromTitle;
    public int Quantity;
    public string ItemTitle;
    public string ItemDescription;
    public string ItemPrice;
    #endregion
}

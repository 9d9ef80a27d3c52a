/*
 * One cell of the bag grid. It shows an inventory item's category-coloured background, its
 * localized name in upper case, its icon and its quantity, and it forwards a sell press to the
 * owning UI_MenuBag. The item can arrive before or after Unity's Start. Whichever of SetData and
 * Start happens second fills the widgets, since SetUpGameObjects needs both the item and the Start
 * setup.
 */
using System;
using UnityEngine;

public partial class UI_BagItem : MonoBehaviour
{
    public UISprite m_imgBackground;
    public UISprite m_imgIconBackground;
    public UILabel m_lblQuantity;

    public UILabel m_lblItemName;
    public UITexture m_imgItemImage;

    private int m_itemID = -1;
    private Item m_baseItem;

    public UIButton m_btnSell;
    public UIButton m_btnGift;

    /// <summary>
    /// Stays false until Start has run, so SetData before Start only stores the item.
    /// </summary>
    private bool m_startComplete = false;

    private UI_MenuBag m_bagRoot = null;

    void Start()
    {
        m_btnGift.isEnabled = false;        
        m_startComplete = true;

        if (m_baseItem != null) { 
            SetUpGameObjects();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
    
    internal Item BaseItem
    {
        get { return m_baseItem; }
    }

    internal void SetData(Item baseItem) {
        m_baseItem = baseItem;

        if(m_startComplete)
            SetUpGameObjects();
    }

    internal UI_MenuBag BagRoot
    {
        get { return m_bagRoot; }
        set { m_bagRoot = value; }
    }

    private void SetUpGameObjects()
    {
        String colString = String.Empty;
        Color textCol = Color.black;

        // The category gives both the sprite name and the text colour. The same colour is used for
        // both gradient ends, so the name is drawn in one flat colour.
        GetSetUpInfoForType(m_baseItem.Template.ItemCategory, ref colString, ref textCol);
        m_imgBackground.spriteName = colString;
        m_imgBackground.MarkAsChanged();

        m_imgIconBackground.spriteName = colString;
        m_imgIconBackground.MarkAsChanged();

        m_lblItemName.gradientBottom = textCol;
        m_lblItemName.gradientTop = textCol;
        m_lblItemName.text = TextManager.GetText(m_baseItem.Template.NameLocalisationKey).ToUpper();

        m_imgItemImage.mainTexture = m_baseItem.Template.IconTemplate.GetTexture(IconTemplate.IconTextureType.CRAFTING_ITEM_LIST,Category.NA);
        m_imgItemImage.MarkAsChanged();
        
        m_lblQuantity.text = m_baseItem.Quantity.ToString();
    }

    /// <summary>
    /// Entries sit two to a row. With w and h as the background size, index 5 gives row 2 and
    /// column 1, so x is -w/2 + w and y is -2h. The half width uses integer division.
    /// </summary>
    internal void PositionForIndex(int inventoryIndex)
    {
        int rowIndex = Mathf.FloorToInt(inventoryIndex/2.0f);
        int columnIndex = inventoryIndex % 2;

        this.gameObject.transform.localPosition = new Vector3((-m_imgBackground.width / 2) + (columnIndex * m_imgBackground.width),(-rowIndex * m_imgBackground.height));
    }

    internal void Destroy()
    {
        UnityEngine.Object.Destroy(this.gameObject);
    }
    
    public void SellPressed()
    {
        // BagRoot has to be assigned before a sell press, because the request goes straight to it.
        m_bagRoot.RequestSellItem(this,m_baseItem);
    }
}

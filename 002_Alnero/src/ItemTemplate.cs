/*
 * Turns one comma-separated text row into an item description: identity and localisation keys,
 * category and slot, icon and hand appearances, shop and level data, room-placement sizes, outline
 * and collision flags, and a list of material slots. The constructor reads fixed column positions
 * 0 to 28 and resolves the icon and both appearances through their managers straight away, so
 * those managers must be able to answer while the item list is being loaded. After construction
 * the values are read through properties; only HideOutline, Outline and Impenetrable can be
 * changed later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ItemTemplate
{
    int m_itemID;
    string m_name;
    string m_nameLocalisationKey;
    string m_descriptionLocalisationKey;
    Slot m_slot;
    Category m_category;
	
    IconTemplate m_iconTemplate;

	AppearanceTemplate m_appearanceRightHanded;
	AppearanceTemplate m_appearanceLeftHanded;
		
    int m_colour_id;

    bool m_tradeable;
    bool m_longItem;
	int m_cost;
    int m_levelRequired;
    eItemState m_initialAvailablilty;
    int m_packID;

    string m_prefabName;
    UI_CustomisePanel.ShopType m_itemShopType;
    int m_shopOrder;

    int m_dormLength;
    int m_dormDepth;
    int m_dormHeight;
    int m_dormLevel;
    bool m_dormWallAttach;
    float m_dormHeightOffset;

    LevelObjectType m_objectType;

    bool m_hideOutline;
    /// <summary>
    /// Not filled by the constructor, so this stays null until something assigns Outline.
    /// </summary>
    LevelObjectOutline m_outline;

    bool m_impenetrable;
    /// <summary>
    /// Created with the object, so MaterialSlots is an empty list rather than null when the row has
    /// no material data.
    /// </summary>
    List<ItemMaterialSlot> m_materialSlots = new List<ItemMaterialSlot>();

    /// <summary>
    /// Expects at least 29 comma-separated terms; a shorter row throws IndexOutOfRangeException,
    /// and a non-numeric or non-boolean term makes the matching Parse call throw FormatException.
    /// No term can contain a comma, because commas only ever separate columns.
    /// </summary>
    public ItemTemplate(string definition)
    {
        string [] terms = definition.Split(new char []{','});
        
        m_itemID = System.Int32.Parse(terms[0]);
        m_name = terms[1];
        m_nameLocalisationKey = terms[2];
        m_descriptionLocalisationKey = terms[3];
        
        // Enum casts do not check their range, so a number with no named value is still stored as
        // it stands.
        m_category = (Category)(System.Int32.Parse(terms[4]));
		m_slot = (Slot)(System.Int32.Parse(terms[5]));
        // Resolved here rather than on first use, so the icon manager and ResourceManager.Instance
        // must already be usable when the row is parsed.
        m_iconTemplate = IconTemplateManager.getTemplate(System.Int32.Parse(terms[6]));
		m_appearanceRightHanded = ResourceManager.Instance.GetAppearanceForID(System.Int32.Parse(terms[7]));
		m_appearanceLeftHanded = ResourceManager.Instance.GetAppearanceForID(System.Int32.Parse(terms[8]));

		m_colour_id = System.Int32.Parse(terms[9]);

        m_tradeable = bool.Parse(terms[10]);
        m_longItem = bool.Parse(terms[11]);

        m_cost = System.Int32.Parse(terms[12]);
        m_levelRequired = System.Int32.Parse(terms[13]);
        m_initialAvailablilty = (eItemState)(System.Int32.Parse(terms[14]));
        m_packID = System.Int32.Parse(terms[15]);

        m_prefabName = terms[16];
        m_itemShopType = (UI_CustomisePanel.ShopType)(System.Int32.Parse(terms[17]));
        m_shopOrder = System.Int32.Parse(terms[18]);

        m_dormLength = System.Int32.Parse(terms[19]);
        m_dormDepth = System.Int32.Parse(terms[20]);
        m_dormHeight = System.Int32.Parse(terms[21]);
        m_dormLevel = System.Int32.Parse(terms[22]);
        m_dormWallAttach = bool.Parse(terms[23]);
        // Invariant culture makes "0.5" parse the same way on every device locale, whatever
        // decimal separator the locale uses.
        m_dormHeightOffset = float.Parse(terms[24], System.Globalization.CultureInfo.InvariantCulture);

        m_objectType = (LevelObjectType)(System.Int32.Parse(terms[25]));

        m_hideOutline = bool.Parse(terms[26]);
        m_impenetrable = bool.Parse(terms[27]);

        
        // An empty 29th column means no material slots. Otherwise each ';'-separated piece becomes
        // one slot, so "a;b" produces two ItemMaterialSlot entries in that order.
        if (!String.IsNullOrEmpty(terms[28]))
        {
            string[] materialSlotTerms = terms[28].Split(new char[] { ';' });
            for (int i = 0; i < materialSlotTerms.Length; i++)
            {
                m_materialSlots.Add(new ItemMaterialSlot(materialSlotTerms[i]));
            }
        }
    }

    public int ItemID { get { return m_itemID; } }
    public string Name { get { return m_name; } }
    public string NameLocalisationKey { get { return m_nameLocalisationKey; } }
    public string DescriptionLocalisationKey { get { return m_descriptionLocalisationKey; } }
	public Slot ItemSlot { get { return m_slot; } }
	public Category ItemCategory { get { return this.m_category; } }

    public IconTemplate IconTemplate { get { return m_iconTemplate; } }
	internal AppearanceTemplate AppearanceRightHanded { get { return m_appearanceRightHanded; } }
	internal AppearanceTemplate AppearanceLeftHanded { get { return m_appearanceLeftHanded; } }
		
    public int Colour_id { get { return m_colour_id; } }

    public bool Tradeable { get { return m_tradeable; } }
    public bool LongItem { get { return m_longItem; } }
    
	public int Cost { get { return m_cost; } }
    public int LevelRequired { get { return m_levelRequired; } }
    public eItemState InitialAvailablilty { get { return m_initialAvailablilty; } }
    public int PackID { get { return m_packID; } }

    public string PrefabName { get { return m_prefabName; } }
    public UI_CustomisePanel.ShopType ItemShopType { get { return m_itemShopType; } }
    public int ShopOrder { get { return m_shopOrder; } }

    public int DormLength { get { return m_dormLength; } }
    public int DormDepth { get { return m_dormDepth; } }
    public int DormHeight { get { return m_dormHeight; } }
    public int DormLevel { get { return m_dormLevel; } }
    public bool DormWallAttach { get { return m_dormWallAttach; } }
    public float DormHeightOffset { get { return m_dormHeightOffset; } }

    public LevelObjectType ObjectType { get { return m_objectType; } }

    /// <summary>
    /// Changed at runtime by callers; ItemTemplateManager.getOutlinedObjects reads the current
    /// value each time it runs.
    /// </summary>
    public bool HideOutline { get { return m_hideOutline; } set { m_hideOutline = value; }}

    public LevelObjectOutline Outline { get { return m_outline; } set { m_outline = value; } }

    public bool Impenetrable { get { return m_impenetrable; } set { m_impenetrable = value; } }

    /// <summary>
    /// Hands out the template's own list, so anything a caller adds or removes changes this
    /// template for every other user.
    /// </summary>
    public List<ItemMaterialSlot> MaterialSlots { get { return m_materialSlots; } }
}

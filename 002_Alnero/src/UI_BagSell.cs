/*
 * Sell panel for one bag item: the player sets a count with the more and less buttons, sees its
 * value, then sells or backs out. SetData and Start may arrive in either order, and whichever runs
 * second calls SetUpGameObjects, which styles the panel from the item's category. UpdateQuantity
 * keeps the count within the item's stock, and both exits hand control back to the owning
 * UI_MenuBag.
 */
using UnityEngine;
using System;

public partial class UI_BagSell : MonoBehaviour {
	public UISprite		m_imgBackground;
	public UISprite		m_imgLine1;
	public UISprite		m_imgLine2;
	public UILabel		m_lblQuantity;
	public UILabel		m_lblItemName;
	public UILabel		m_lblItemValue;
	
	public UIButton m_btnSell;
	public UIButton		m_btnBack;
	public UIButton		m_btnMore;
	public UIButton		m_btnLess;

	private Item 		m_baseItem;
	private int			m_quantity = 1;
	private bool		m_startComplete = false;

	public UI_MenuBag	m_bagRoot;

	internal UI_MenuBag BagRoot
	{
		get
		{
			return this.m_bagRoot;
		}
		set
		{
			this.m_bagRoot = value;
		}
	}

	void Start() {
		m_startComplete = true;
		if(m_baseItem != null)
		{
			SetUpGameObjects();
		}
	}
	
	/// <summary>
	/// Either SetData or Start can come first; whichever runs second builds the visuals, so the
	/// panel is set up once both the data and the Unity start have happened. Each item starts at a
	/// quantity of one.
	/// </summary>
	internal void SetData(Item baseItem)
	{
		m_baseItem = baseItem;
		m_quantity = 1;
		if(m_startComplete)
		{
			SetUpGameObjects();
		}
	}
	
	void SetUpGameObjects()
	{
		if(m_baseItem != null)
		{
			string imgBackground	= string.Empty;
			string imgLine			= string.Empty;
			string imgArrow			= string.Empty;
			Color lblColour			= Color.black;
			
			GetSetUpInfoForType(m_baseItem.Template.ItemCategory, out imgBackground, out imgLine, out imgArrow, out lblColour);
			
			m_imgBackground.spriteName = imgBackground;
			m_imgBackground.MarkAsChanged();
			
			// The arrow replaces all four button state sprites as well as the sprite currently
			// drawn, so each button looks the same idle, hovered, pressed or disabled.
			m_btnLess.normalSprite		= imgArrow;
			m_btnLess.disabledSprite	= imgArrow;
			m_btnLess.pressedSprite		= imgArrow;
			m_btnLess.hoverSprite		= imgArrow;
			UISprite lessSprite			= m_btnLess.gameObject.GetComponent<UISprite>(); 
			lessSprite.spriteName		= imgArrow;
			lessSprite.MarkAsChanged();
			
			m_btnMore.normalSprite		= imgArrow;
			m_btnMore.disabledSprite	= imgArrow;
			m_btnMore.pressedSprite		= imgArrow;
			m_btnMore.hoverSprite		= imgArrow;
			UISprite moreSprite			= m_btnMore.gameObject.GetComponent<UISprite>(); 
			moreSprite.spriteName		= imgArrow;
			moreSprite.MarkAsChanged();

			m_lblItemName.gradientBottom = lblColour;
			m_lblItemName.gradientTop    = lblColour;
			m_lblItemName.text			 = TextManager.GetText(m_baseItem.Template.NameLocalisationKey).ToUpper();

			m_imgLine1.spriteName		= imgLine;
			m_imgLine1.MarkAsChanged();
			
			m_imgLine2.spriteName		= imgLine;
			m_imgLine2.MarkAsChanged();

			m_lblQuantity.text 			= m_quantity.ToString();
			m_lblQuantity.gradientBottom = lblColour;
			m_lblQuantity.gradientTop    = lblColour;
			
			// The value is the quantity times a tenth of the template cost; for a cost of 50 and a
			// count of 3 that is 3 * 5 = 15.
			m_lblItemValue.text			= (m_quantity * (m_baseItem.Template.Cost/10)).ToString();
		}
	}
	
	void Update () {
	}

	void UpdateQuantity(int newQuantity)
	{
		// Clamps to at least one, then to the stock. The stock clamp runs second, so a stock below
		// 1 would win. With a stock of 4, pressing more at 4 asks for 5 and is clamped back to 4.
		if(newQuantity < 1)
		{
			newQuantity = 1;
		}
		
		if(newQuantity > m_baseItem.Quantity)
		{
			newQuantity = m_baseItem.Quantity;
		}
		
		m_quantity = newQuantity;
		m_lblQuantity.text = m_quantity.ToString();
		
		m_lblItemValue.text = (m_quantity * (m_baseItem.Template.Cost/10)).ToString();
	}
	
	public void MoreItemsPressed()
	{
		UpdateQuantity(m_quantity + 1);
	}
	
	public void LessItemsPressed()
	{
		UpdateQuantity(m_quantity - 1);
	}
	
	/// <summary>
	/// Sells the chosen quantity for the value shown, paid in hearts, then closes the panel and
	/// rebuilds the bag.
	/// </summary>
	public void SellPressed()
	{
		// Currency is only paid and saved when the inventory removal succeeds. The panel closes
		// and the bag is rebuilt either way.
		if (PlayerManager.UseInventoryItem(m_baseItem.Template.Name, m_quantity, false))
		{
			PlayerManager.AddInGameCurrency(m_quantity * (m_baseItem.Template.Cost/10), false);
			PlayerManager.SavePlayerData();
		}
		m_bagRoot.CloseSellItem();
		m_bagRoot.BuildBagItems();
	}

	public void BacksPressed()
	{
		m_bagRoot.CloseSellItem();
	}
}

using UnityEngine;

/// <summary>
/// The EZ GUI popup offering to finish a craft or a lesson at once for sapphires. The Setup
/// methods show the item and return its price; RoomEditor polls WasButtonPressed, then
/// GetButtonPressed gives 0 cancel, 1 confirm. Confirm is offered only when the player can pay.
/// </summary>
public class PopupManagerCraftBuyItem : MonoBehaviour
{
	public static PopupManagerCraftBuyItem instance = null;

	public GameObject m_Panel;
	public SpriteText txtItemName;
	public SpriteText txtPrice;
	public SimpleSprite sprIcon;
	public GameObject btnConfirm;

	private int m_ButtonPressed = -1;

	public void SetPanelActive(bool bActive)
	{
		m_ButtonPressed = -1;
		m_Panel.SetActive(bActive);
	}

	public int SetupInventoryItem(CraftTemplate Item)
	{
		sprIcon.SetTexture(Item.Item.IconTemplate.GetTexture(IconTemplate.IconTextureType.CRAFTING_ITEM_POPUP, Category.NA));
		return SetupPrice(TextManager.GetText(Item.Item.NameLocalisationKey), CraftTemplate.GetItemCraftCost(Item));
	}

	public int SetupSkillItem(SkillTemplate Item)
	{
		sprIcon.SetTexture(Item.Icon.GetTexture(IconTemplate.IconTextureType.LEARNING_ITEM_POPUP, Category.NA));
		return SetupPrice(TextManager.GetText(Item.NameKey), SkillTemplate.GetSkillLearnCost(Item));
	}

	public bool WasButtonPressed()
	{
		return m_ButtonPressed >= 0;
	}

	public int GetButtonPressed()
	{
		return m_ButtonPressed;
	}

	private int SetupPrice(string Name, int Price)
	{
		bool bCanPay = Price <= PlayerManager.CurrencyPremium;
		txtItemName.Text = bCanPay ? Name : TextManager.GetText("CRAFT_NOT_ENOUGH_CURRENCY");
		txtPrice.Text = Price.ToString();
		btnConfirm.SetActive(bCanPay);
		return Price;
	}

	private void OnCancelEvent()
	{
		m_ButtonPressed = 0;
	}

	private void OnConfirmEvent()
	{
		m_ButtonPressed = 1;
	}

	void Awake()
	{
		instance = this;
		m_Panel.SetActive(false);
	}
}

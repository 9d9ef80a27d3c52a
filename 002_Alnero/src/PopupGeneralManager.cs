using UnityEngine;

/// <summary>
/// The EZ GUI popup of the craft and learning rooms asking to start the item or skill picked.
/// RoomEditor polls it: WasButtonPressed, then GetButtonPressed gives 0 buy (finish at once with
/// sapphires), 1 craft or learn, 2 cancel. A pressed button also hides the popup.
/// </summary>
public class PopupGeneralManager : MonoBehaviour
{
	public static PopupGeneralManager instance = null;

	public GameObject m_Panel;
	public SpriteText txtMessage;
	public SpriteText txtRequired;
	public SimpleSprite sprIcon;
	public GameObject btnBuy;
	public GameObject btnCraft;

	private int m_ButtonPressed = -1;

	public void SetPanelActive(bool bActive, string Text)
	{
		m_ButtonPressed = -1;
		txtMessage.Text = Text;
		m_Panel.SetActive(bActive);
	}

	public void SetupInventoryItem(CraftTemplate Item, bool bNotEnoughUps, int LevelRequired)
	{
		sprIcon.SetTexture(Item.Item.IconTemplate.GetTexture(IconTemplate.IconTextureType.CRAFTING_ITEM_POPUP, Category.NA));
		SetupButtons(bNotEnoughUps, UI_CraftInfoPanel.RequirementsForItemMet(Item), LevelRequired, "POPUP_CRAFTING_NEED_ITEMS");
	}

	public void SetupSkillItem(SkillTemplate Item, bool bNotEnoughUps, int LevelRequired)
	{
		sprIcon.SetTexture(Item.Icon.GetTexture(IconTemplate.IconTextureType.LEARNING_ITEM_POPUP, Category.NA));
		SetupButtons(bNotEnoughUps, UI_CraftInfoPanel.RequirementsForSkillMet(Item), LevelRequired, "POPUP_LEARNING_NEED_ITEMS");
	}

	public bool WasButtonPressed()
	{
		return m_ButtonPressed >= 0;
	}

	public int GetButtonPressed()
	{
		return m_ButtonPressed;
	}

	// Below the fairy level needed only cancel is offered, with the level shown. Without the skills
	// and items needed (the craft panel's rule), craft or learn is not offered: buy (the items with
	// the task, in sapphires) or cancel.
	private void SetupButtons(bool bNotEnoughUps, bool bHasItems, int LevelRequired, string NeedItemsKey)
	{
		btnBuy.SetActive(!bNotEnoughUps);
		btnCraft.SetActive(!bNotEnoughUps && bHasItems);
		txtRequired.Text = bNotEnoughUps ? TextManager.GetText("POPUP_LEVEL") + " " + LevelRequired : bHasItems ? string.Empty : TextManager.GetText(NeedItemsKey);
	}

	private void ButtonPressed(int Button)
	{
		m_ButtonPressed = Button;
		m_Panel.SetActive(false);
	}

	private void OnBuyEvent()
	{
		ButtonPressed(0);
	}

	private void OnCraftEvent()
	{
		ButtonPressed(1);
	}

	private void OnCancelEvent()
	{
		ButtonPressed(2);
	}

	void Awake()
	{
		instance = this;
		m_Panel.SetActive(false);
	}
}

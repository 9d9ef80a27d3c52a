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
	public SpriteText txtLevelRequired;
	public SimpleSprite sprIcon;
	public GameObject btnBuy;
	public GameObject btnCraft;

	private bool m_bButtonPressed = false;
	private int m_ButtonPressed = -1;

	public void SetPanelActive(bool bActive, string Text)
	{
		m_bButtonPressed = false;
		txtMessage.Text = Text;
		m_Panel.SetActive(bActive);
	}

	public void SetupInventoryItem(CraftTemplate Item, bool bNotEnoughUps, int LevelRequired)
	{
		sprIcon.SetTexture(Item.Item.IconTemplate.GetTexture(IconTemplate.IconTextureType.CRAFTING_ITEM_POPUP, Category.NA));
		SetupButtons(bNotEnoughUps, LevelRequired);
	}

	public void SetupSkillItem(SkillTemplate Item, bool bNotEnoughUps, int LevelRequired)
	{
		sprIcon.SetTexture(Item.Icon.GetTexture(IconTemplate.IconTextureType.LEARNING_ITEM_POPUP, Category.NA));
		SetupButtons(bNotEnoughUps, LevelRequired);
	}

	public bool WasButtonPressed()
	{
		return m_bButtonPressed;
	}

	public int GetButtonPressed()
	{
		return m_ButtonPressed;
	}

	// Below the fairy level needed only cancel is offered, with the level shown.
	private void SetupButtons(bool bNotEnoughUps, int LevelRequired)
	{
		btnBuy.SetActive(!bNotEnoughUps);
		btnCraft.SetActive(!bNotEnoughUps);
		txtLevelRequired.Text = bNotEnoughUps ? TextManager.GetText("POPUP_LEVEL") + " " + LevelRequired : string.Empty;
	}

	private void ButtonPressed(int Button)
	{
		m_ButtonPressed = Button;
		m_bButtonPressed = true;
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

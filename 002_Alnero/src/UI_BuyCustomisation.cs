/*
 * Builds one shop tile for an item template in the customise panel. SetData stores the owning
 * panel and template, then SetUpGameObjects fills the icon, price, owned count, level lock and
 * long-item clash state. PositionForIndex places the tile in a single row, and the buy and try
 * buttons call back into the panel to buy or wear the item.
 */
using UnityEngine;

public class UI_BuyCustomisation : MonoBehaviour
{
	public UILabel m_lblCost;

	public UILabel m_lblLockedLevel;

	public UITexture m_iconTexture;

	public UISprite m_imgLocked;

	private UIWidget m_baseWidget;

	private UI_CustomisePanel m_customiseRoot;

	private float spacerVal = 180f;

	public UIWidget m_objIconHolder;

	public UIButton m_btnBuy;

	public UIButton m_btnTry;

	public UIWidget m_objItemCount;

	public UILabel m_lblItemCount;

	public UISprite m_imgCurrencyType;

	private bool updated;

	private ItemTemplate m_baseItem;

	internal ItemTemplate BaseItem
	{
		get
		{
			return m_baseItem;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (!updated && m_baseItem != null)
		{
			updated = true;
		}
	}

	/// <summary>
	/// Must be called before the tile is used; BaseItem, WearItem and BuyItem all read the template
	/// stored here.
	/// </summary>
	internal void SetData(UI_CustomisePanel customiseRoot, ItemTemplate baseItem)
	{
		m_customiseRoot = customiseRoot;
		m_baseItem = baseItem;
		SetUpGameObjects(m_baseItem);
	}

	private void SetUpGameObjects(ItemTemplate baseItem)
	{
		IconTemplate.IconTextureType typeForCategory = IconTemplate.GetTypeForCategory(m_baseItem.ItemCategory);
		m_iconTexture.mainTexture = baseItem.IconTemplate.GetTexture(typeForCategory, m_baseItem.ItemCategory);
		m_iconTexture.MarkAsChanged();
		// AVAILABLE (free) items have no price; the buy button is shown as already purchased and BuyItem
		// wears the item instead.
		if (baseItem.InitialAvailablilty == eItemState.AVAILABLE)
		{
			m_lblCost.enabled = false;
			m_btnBuy.enabled = true;
			m_btnBuy.GetComponent<UISprite>().spriteName = "btn_shopPurchased";
			m_btnBuy.GetComponent<UIButton>().normalSprite = "btn_shopPurchased";
			m_btnBuy.transform.FindChild("imgCurrencyType").gameObject.SetActive(false);
		}
		else
		{
			m_lblCost.text = baseItem.Cost.ToString();
		}
		// The currency sprite depends on the total quantity owned, before dorm placements are
		// subtracted; the count label uses the remainder. Example: 3 owned with 1 placed shows
		// "dec_buyAgain" and a count of 2; 1 owned with 1 placed shows "dec_buyAgain" and no
		// count.
		Item item = PlayerManager.PlayerInventory.findItemByTemplate(m_baseItem);
		int availableCount = 0;
		PlayerManager.PlacedDormItemData placedDormItemData = null;
		if (item != null)
		{
			placedDormItemData = PlayerManager.GetPlacedInfoForTemplate(item.Template);
			availableCount = item.Quantity;
		}
		if (m_imgCurrencyType != null)
		{
			if (availableCount > 0)
			{
				m_imgCurrencyType.spriteName = "dec_buyAgain";
			}
			else
			{
				m_imgCurrencyType.spriteName = "dec_heart";
			}
		}
		if (placedDormItemData != null)
		{
			availableCount = item.Quantity - placedDormItemData.QuantityPlaced;
		}
		if (item != null && availableCount > 0)
		{
			m_lblItemCount.text = availableCount.ToString();
			m_objItemCount.gameObject.SetActive(true);
		}
		else
		{
			m_objItemCount.gameObject.SetActive(false);
		}
		// A player below the required level sees the level and lock, cannot buy or try, and gets a
		// dimmed icon.
		if (baseItem.LevelRequired > PlayerManager.FairyLevel)
		{
			m_lblLockedLevel.text = baseItem.LevelRequired.ToString();
			m_lblLockedLevel.gameObject.SetActive(true);
			m_imgLocked.gameObject.SetActive(true);
			m_btnBuy.isEnabled = false;
			m_btnTry.isEnabled = false;
			m_objIconHolder.alpha = 0.7f;
		}
		else
		{
			m_lblLockedLevel.gameObject.SetActive(false);
			m_imgLocked.gameObject.SetActive(false);
			m_btnBuy.isEnabled = true;
			m_btnTry.isEnabled = true;
			m_objIconHolder.alpha = 1f;
		}
		// A long legs or feet item clashes with a long item worn in the other of those two slots.
		// A clash disables both buttons; otherwise they are re-enabled, so the level lock is
		// applied again to keep a locked item locked. With nothing worn in the other slot the
		// earlier state stands.
		if (baseItem.LongItem && AvatarManager.instance != null)
		{
			EquipmentItem equipmentItem = null;
			if (baseItem.ItemSlot == Slot.Legs)
			{
				equipmentItem = AvatarManager.instance.currentFairyAvatar.GetItemForSlot(Slot.Feet);
			}
			else if (baseItem.ItemSlot == Slot.Feet)
			{
				equipmentItem = AvatarManager.instance.currentFairyAvatar.GetItemForSlot(Slot.Legs);
			}
			if (equipmentItem != null)
			{
				if (equipmentItem.Template.LongItem)
				{
					SetButtonsDisabled(true);
				}
				else
				{
					SetButtonsDisabled(false);
					if (baseItem.LevelRequired > PlayerManager.FairyLevel)
					{
						m_btnBuy.isEnabled = false;
						m_btnTry.isEnabled = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Dims the whole tile widget to half alpha when disabled, separate from the icon dimming used
	/// for the level lock.
	/// </summary>
	private void SetButtonsDisabled(bool isDisabled)
	{
		if (m_baseWidget == null)
		{
			m_baseWidget = gameObject.GetComponent<UIWidget>();
		}
		if (isDisabled)
		{
			m_btnBuy.isEnabled = false;
			m_btnTry.isEnabled = false;
			m_baseWidget.alpha = 0.5f;
		}
		else
		{
			m_btnBuy.isEnabled = true;
			m_btnTry.isEnabled = true;
			m_baseWidget.alpha = 1f;
		}
	}

	/// <summary>
	/// Tiles sit 180 units apart on one row at y -220; reversed runs the row leftwards. Example:
	/// index 2 gives x 360, or -360 reversed.
	/// </summary>
	internal void PositionForIndex(int listIndex, bool reversed)
	{
		if (m_baseWidget == null)
		{
			m_baseWidget = gameObject.GetComponent<UIWidget>();
		}
		float spacing = spacerVal;
		if (reversed)
		{
			spacing = 0f - spacing;
		}
		gameObject.transform.localPosition = new Vector3(listIndex * spacing, -220f, 0f);
	}

	public void WearItem()
	{
		m_customiseRoot.WearItem(m_baseItem, Slot.NA);
	}

	/// <summary>
	/// Free templates have nothing to buy, so the buy button wears them instead.
	/// </summary>
	public void BuyItem()
	{
		if (m_baseItem.InitialAvailablilty == eItemState.AVAILABLE)
		{
			m_customiseRoot.WearItem(m_baseItem, Slot.NA);
		}
		else
		{
			m_customiseRoot.BuyItem(m_baseItem);
		}
	}

	internal void Destroy()
	{
		if (gameObject != null)
		{
			Object.Destroy(gameObject);
		}
		else
		{
			Utils.DebugLog("gameObject == null");
		}
	}
}

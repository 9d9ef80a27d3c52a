/*
 * Shows one owned item as a tile in the customise panel. SetData stores the panel and item and
 * fills the icon, the count left after dorm placements, and the long-item clash state.
 * PositionForIndex lays tiles out in two rows, and pressing the tile wears the item through the
 * panel.
 */
using UnityEngine;

public class UI_CustomisationItem : MonoBehaviour
{
	private UIWidget m_baseWidget;

	public UITexture m_iconTexture;

	public UIWidget m_objItemCount;

	public UILabel m_lblItemCount;

	private UI_CustomisePanel m_customiseRoot;

	private float spacerVal = 150f;

	private Item m_baseItem;

	internal Item BaseItem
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
	}

	internal void SetData(UI_CustomisePanel customiseRoot, Item baseItem)
	{
		m_customiseRoot = customiseRoot;
		m_baseItem = baseItem;
		SetUpGameObjects(m_baseItem);
	}

	private void SetUpGameObjects(Item baseItem)
	{
		IconTemplate.IconTextureType typeForCategory = IconTemplate.GetTypeForCategory(m_baseItem.Template.ItemCategory);
		m_iconTexture.mainTexture = baseItem.Template.IconTemplate.GetTexture(typeForCategory, m_baseItem.Template.ItemCategory);
		m_iconTexture.MarkAsChanged();
		int availableCount = baseItem.Quantity;
		PlayerManager.PlacedDormItemData placedInfoForTemplate = PlayerManager.GetPlacedInfoForTemplate(baseItem.Template);
		if (placedInfoForTemplate != null)
		{
			availableCount = baseItem.Quantity - placedInfoForTemplate.QuantityPlaced;
		}
		// The count badge appears only above one, unlike the shop tile, which shows it from one.
		// Example: 4 owned with 2 placed shows 2; 2 owned with 1 placed shows nothing.
		if (availableCount > 1)
		{
			m_lblItemCount.text = availableCount.ToString();
			m_objItemCount.gameObject.SetActive(true);
		}
		else
		{
			m_objItemCount.gameObject.SetActive(false);
		}
		// Only a long legs or feet item can clash; a long item worn in the other of those slots
		// disables the tile and dims it to 0.7.
		if (!baseItem.Template.LongItem || !(AvatarManager.instance != null))
		{
			return;
		}
		EquipmentItem equipmentItem = null;
		if (baseItem.Template.ItemSlot == Slot.Legs)
		{
			equipmentItem = AvatarManager.instance.currentFairyAvatar.GetItemForSlot(Slot.Feet);
		}
		else if (baseItem.Template.ItemSlot == Slot.Feet)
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
			}
		}
	}

	private void SetButtonsDisabled(bool isDisabled)
	{
		if (m_baseWidget == null)
		{
			m_baseWidget = gameObject.GetComponent<UIWidget>();
		}
		UIButton button = gameObject.GetComponent<UIButton>();
		if (isDisabled)
		{
			button.isEnabled = false;
			m_baseWidget.alpha = 0.7f;
		}
		else
		{
			button.isEnabled = true;
			m_baseWidget.alpha = 1f;
		}
	}

	/// <summary>
	/// Fills column by column, two tiles per column, 150 units apart. Example: index 3 is row 1,
	/// column 1, so x 150 (or -150 reversed) and y -330.
	/// </summary>
	internal void PositionForIndex(int listIndex, bool reversed)
	{
		int row = listIndex % 2;
		int column = Mathf.FloorToInt(listIndex / 2f);
		if (m_baseWidget == null)
		{
			m_baseWidget = gameObject.GetComponent<UIWidget>();
		}
		float spacing = spacerVal;
		if (reversed)
		{
			spacing = 0f - spacing;
		}
		gameObject.transform.localPosition = new Vector3(column * spacing, -180f - row * spacerVal, 0f);
	}

	public void WearItem()
	{
		m_customiseRoot.WearItem(m_baseItem.Template, Slot.NA);
	}

	internal void Destroy()
	{
		Object.Destroy(gameObject);
	}
}

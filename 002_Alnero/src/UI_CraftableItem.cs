/*
 * A single tile in the crafting list that shows either a skill or a craftable item. SetData stores
 * the template and the owning list, then fills the tile's name, icon, category-coloured bag
 * background and locked look. Pressing the tile asks the owning list to open the info panel for
 * it.
 */
using System;
using UnityEngine;

public class UI_CraftableItem : MonoBehaviour 
{
	public UILabel m_lblItemName = null;

	public UISprite m_itemBackground = null;
	public UITexture m_itemIcon = null;

	public UIWidget m_currentValContainer = null;
	public UISprite m_imgcurrentVal = null;
	public UILabel m_lblcurrentVal = null;

	public UIWidget m_fadeWidget;
	public UISprite m_lockedSprite;
	public UILabel m_lblUnlockNum;

	public UIButton m_itemButton;


	private SkillTemplate m_baseSkill = null;
	private CraftTemplate m_baseItem = null;
	private UI_CraftingList m_rootList = null;

	
	#region Properties
	internal SkillTemplate BaseSkillTemplate {
		get { return m_baseSkill; }
    }

	internal CraftTemplate BaseItemTemplate {
		get { return m_baseItem; }
    }
	#endregion
	
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	internal void SetData(SkillTemplate baseSkill, UI_CraftingList rootList )
	{
		m_baseSkill = baseSkill;
		m_rootList = rootList;
		
		this.SetUpGameObjects();
		
	}

	internal void SetData(CraftTemplate baseItem, UI_CraftingList rootList )
	{
		m_baseItem = baseItem;
		m_rootList = rootList;
		
		this.SetUpGameObjects();
	}
	
	/// <summary>
	/// Tiles sit in a row spaced by the background sprite's width at a fixed y of 14. A width of
	/// 120 at index 3 gives x 360.
	/// </summary>
	internal void PositionForIndex(int newIndex)
	{
		this.gameObject.transform.localPosition = new Vector3(newIndex*m_itemBackground.width, 14.0f, 0.0f);
		
	}

	/// <summary>
	/// Destroys the tile's whole game object, not only this component.
	/// </summary>
	internal void Destroy()
	{
		UnityEngine.Object.Destroy(this.gameObject);
	}

	/// <summary>
	/// A skill is checked first and shows the player's current level, with an unlock level of 0. An
	/// item hides that level box and uses its LevelRequired, so for a non-negative fairy level only
	/// items can appear locked.
	/// </summary>
	private void SetUpGameObjects()
	{
		int unlockLevel = 0;
		Category skillCategory = Category.NA;

		if (m_baseSkill != null)
		{
			this.m_lblItemName.text = TextManager.GetText(m_baseSkill.NameKey);
			
			string skillLevel = (PlayerManager.GetSkillLevel(m_baseSkill)).ToString();
			
			m_lblcurrentVal.text = PlayerManager.GetSkillLevel(m_baseSkill).ToString();
			
			unlockLevel = 0;
		
			m_itemIcon.mainTexture = m_baseSkill.Icon.GetTexture(IconTemplate.IconTextureType.LEARNING_ITEM_LIST, Category.NA);
			skillCategory = m_baseSkill.SkillCategory;

		}else
		if (m_baseItem != null)
		{
			this.m_lblItemName.text = TextManager.GetText(m_baseItem.Item.NameLocalisationKey);


			this.m_currentValContainer.gameObject.SetActive(false);
			unlockLevel = m_baseItem.LevelRequired;
			
			m_itemIcon.mainTexture = m_baseItem.Item.IconTemplate.GetTexture(IconTemplate.IconTextureType.CRAFTING_ITEM_LIST, Category.NA);
			
			skillCategory = m_baseItem.Item.ItemCategory;
		}



		string bagSprite = string.Empty;

		Color fontCol;
		string bagColor = GetColourForCategory(skillCategory, out fontCol);


		// For example, Herb gives dec_greenBagBG.
		bagSprite = "dec_" + bagColor + "BagBG";


		this.m_itemBackground.spriteName = bagSprite;
		this.m_itemBackground.MarkAsChanged();

		m_lblItemName.color = fontCol;


		//SetUI elements
		if (unlockLevel > PlayerManager.FairyLevel)
		{
			// Locked when the unlock level is above the fairy level: half alpha, the unlock level
			// shown, the lock sprite on and the button disabled. Equal levels count as unlocked.
			m_fadeWidget.alpha = 0.5f;
		
			this.m_lblUnlockNum.text = unlockLevel.ToString();
		
			m_lockedSprite.gameObject.SetActive(true);
		
			m_itemButton.enabled = false;
		}else
		{
			m_fadeWidget.alpha = 1.0f;
				
			m_lockedSprite.gameObject.SetActive(false);
			
			m_itemButton.enabled = true;
		}
	}

	/// <summary>
	/// The colour name of a crafting category's sprites and its text colour. Categories not listed
	/// give an empty name, which gives the sprite name "dec_BagBG", along with black text.
	/// </summary>
	internal static string GetColourForCategory(Category skillCategory, out Color fontCol)
	{
		string bagColor = string.Empty;
		fontCol = Color.black;

		switch(skillCategory)
		{
			case(Category.Herb):
			{
				fontCol = new Color(49.0f/255.0f, 131.0f/255.0f, 23.0f/255.0f);
				bagColor = "green";
			}
			break;

			case(Category.Spell):
			{
				fontCol = new Color(155.0f/255.0f, 52.0f/255.0f, 16.0f/255.0f);
				bagColor = "yellow";
			}
			break;

			case(Category.Potion):
			{
				fontCol = new Color(0.0f/255.0f, 97.0f/255.0f, 152.0f/255.0f);// 0,97,152
				bagColor = "blue";
			}
			break;
			case(Category.Artifact):
			{
				fontCol = new Color(147.0f/255.0f, 13.0f/255.0f, 74.0f/255.0f);
				bagColor = "pink";
			}
			break;



		}

		return bagColor;
	}
	
	public void ItemPressed()
	{
		m_rootList.OpenCraftInfoFor(this);
	}
}

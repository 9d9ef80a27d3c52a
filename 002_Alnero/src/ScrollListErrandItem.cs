/*
 * Fills one errand row of a scroll list from an ErrandData record. Awake looks up the row's
 * sprites and texts among the siblings under the parent transform and blanks the texts. Init needs
 * every one of those fields, so it must run after Awake. Init picks an icon by category and goal
 * through one of the Set*Icon helpers, falls back to the messenger's character frame when no
 * texture loads, and then fills the title, description, reward and state widgets. The id that Init
 * stores is what OnErrandSelectedEvent sends to the errands popup.
 */
using UnityEngine;

public class ScrollListErrandItem : MonoBehaviour 
{
	// all the children invar gameobjects
	private GameObject bgPanelBlueLearning = null;
	private GameObject bgPanelGreenCrafting  = null;
	private GameObject bgPanelPinkFashion = null;
	private GameObject bgPanelYellowNarrative = null;

	private SpriteText txtErrandTitle = null;
	private SpriteText txtErrandDescription = null;
	private SpriteText txtRewardCurrency= null;
	private SpriteText txtRewardExperience = null;
	private SpriteText txtState = null;

	private SimpleSprite sprIconItemOrSkill = null;
	private PackedSprite sprIconCharacter = null;
	private PackedSprite sprIconCharacterBg = null;
	private PackedSprite sprIconCurrency = null;
	private PackedSprite sprErrandState = null;

	/// <summary>
	/// Id of the errand last passed to Init. It stays empty until Init runs, and
	/// OnErrandSelectedEvent sends it.
	/// </summary>
	private string errandId = string.Empty;

	/// <summary>
	/// Setup the gameobject and initialize the data
	/// </summary>
	public void Init( ErrandData errandData)
	{
	    errandId = errandData.id;

		// Set only when a texture really loads. A missing record or a missing file leaves it
		// false, so the character icon is shown instead.
		bool foundIcon = false;

		sprIconCharacter.PlayAnim(0);

		// Only CRAFTING, LEARNING and FASHION can get a texture icon, and only for the goal
		// categories tested below. Every other combination reaches the character fallback. Each
		// success shows the item sprite and hides the character sprite; both sit under
		// sprIconCharacterBg.
		if( errandData.category == eErrandCategory.CRAFTING)
		{			
			if( errandData.goal01Category == eErrandGoalCategory.INVENTORY_ITEM)
			{
				// goal01Id is looked up as an inventory item, and the item's texture2D name, not
				// the id, becomes the resource file name.
				InventoryDataItem item = InventoryManager.GetInventoryItem(errandData.goal01Id);

				if( item != null)
				{
					if( SetCraftingIcon( item.texture2D ) == true)
					{
						foundIcon = true;
						sprIconItemOrSkill.gameObject.SetActive(true);
						sprIconCharacter.gameObject.SetActive(false);
					}
				}
				else
				{
					// A missing item only logs a warning. The row is still filled, with the
					// character icon.
					Debug.LogWarning( "Item is null on errands spreadsheet! " + errandId);
				}
			}
			else if( errandData.goal01Category == eErrandGoalCategory.DORM_CATEGORY)
			{
				if( SetDormCategoryIcon(errandData.goal01Id))
				{
					foundIcon = true;
					sprIconItemOrSkill.gameObject.SetActive(true);
					sprIconCharacter.gameObject.SetActive(false);
				}
			}				
		}
		else if( errandData.category == eErrandCategory.LEARNING)
		{            
			if( errandData.goal01Category == eErrandGoalCategory.SCHOOL_SKILL)
			{
				// Here goal01Id is a skill template name, and the icon file name comes from that
				// template.
				SkillTemplate skill = SkillTemplateManager.GetTemplateByName(errandData.goal01Id);

				if( skill != null)
				{
					if( SetLearningIcon( skill.Icon.Filename) == true)
					{
						foundIcon = true;
						sprIconItemOrSkill.gameObject.SetActive(true);
						sprIconCharacter.gameObject.SetActive(false);
					}
				}
				else
				{
					Debug.LogWarning( "Skill is null on errands spreadsheet! " + errandId);
				}
			}			 			
		}
		else if( errandData.category == eErrandCategory.FASHION)
		{            
			if( errandData.goal01Category == eErrandGoalCategory.FASHION_TASK)
			{
				// Here goal01Id itself is the file name under the Fashion resource folder.
				if( SetFashionCategoryIcon(errandData.goal01Id) == true)
				{
					foundIcon = true;
					sprIconItemOrSkill.gameObject.SetActive(true);
					sprIconCharacter.gameObject.SetActive(false);
				}
			}
			else if( errandData.goal01Category == eErrandGoalCategory.DORM_CATEGORY)
			{
				if( SetDormCategoryIcon(errandData.goal01Id))
				{
					foundIcon = true;
					sprIconItemOrSkill.gameObject.SetActive(true);
					sprIconCharacter.gameObject.SetActive(false);
				}
			}	
		}

		// if none of the above, just draw the charater's icon for this errand
		if( foundIcon == false)
		{
			SetCharacterIcon(errandData.messenger);
			sprIconCharacter.gameObject.SetActive(true);
			sprIconItemOrSkill.gameObject.SetActive(false);
		}                      


		txtErrandTitle.Text = TextManager.GetText (errandData.title);

		string text = TextManager.GetText (errandData.textOpening);
		// Every '(Player)' marker in the localized opening text is replaced with the player's
		// name. For example, 'Hi (Player)!' becomes 'Hi ' plus the name plus '!'.
		text = text.Replace ("(Player)", PlayerManager.Name); 

		txtErrandDescription.Text = text;

		// Frame 0 goes with the in-game amount and frame 1 with the premium amount. The in-game
		// amount wins when both are positive: 50 in-game and 10 premium shows '50' on frame 0.
		// When both are zero, the currency text is not written and keeps what Awake or an earlier
		// Init left.
		sprIconCurrency.PlayAnim(0);
		if( errandData.rewardInGameCurrency > 0)
		{			
			txtRewardCurrency.Text = errandData.rewardInGameCurrency.ToString();
		}
		else if( errandData.rewardPremiumCurrency > 0)
		{
			txtRewardCurrency.Text = errandData.rewardPremiumCurrency.ToString();
			sprIconCurrency.PlayAnim(1);
		}

		txtRewardExperience.Text = errandData.rewardExperience.ToString();


		// CRACKITS and TREASURE get the yellow panel. Other categories turn all four panels off
		// and then turn on at most one, so a category outside LEARNING, CRAFTING, FASHION and
		// SOCIAL shows no panel.
		if( errandData.category == eErrandCategory.CRACKITS || errandData.category == eErrandCategory.TREASURE )
		{
			// set the bg panel
			bgPanelBlueLearning.SetActive(false);
			bgPanelGreenCrafting.SetActive(false);
			bgPanelPinkFashion.SetActive(false);
			bgPanelYellowNarrative.SetActive(true);

			// set the state text
			if( errandData.category == eErrandCategory.CRACKITS )
			{
				txtState.Text = TextManager.GetText("POPUP_MORE");
			}
			else
			{
				txtState.Text = TextManager.GetText("POPUP_GO");
			}
		}
		else
		{
			// set the bg panel
			bgPanelBlueLearning.SetActive(false);
			bgPanelGreenCrafting.SetActive(false);
			bgPanelPinkFashion.SetActive(false);
			bgPanelYellowNarrative.SetActive(false);
			if( errandData.category == eErrandCategory.LEARNING) bgPanelBlueLearning.SetActive(true);
			else if( errandData.category == eErrandCategory.CRAFTING) bgPanelGreenCrafting.SetActive(true);
			else if( errandData.category == eErrandCategory.FASHION || errandData.category == eErrandCategory.SOCIAL) bgPanelPinkFashion.SetActive(true);

			// set the state text
			txtState.Text = TextManager.GetText("POPUP_GO");
	    }

		// This must come after the panel block. READY_TO_COLLECT clears the state text set above
		// and shows the collect frame, while AVAILABLE and any other state keep the text and show
		// the go frame.
		switch( errandData.state)
		{
		case Errand.eState.AVAILABLE:
		default:
			sprErrandState.PlayAnim((int)ErrandState.AnimFrame.ERRAND_STATE_GO);
		    break;

		case Errand.eState.READY_TO_COLLECT:			
		    sprErrandState.PlayAnim((int)ErrandState.AnimFrame.ERRAND_STATE_COLLECT);
			txtState.Text = string.Empty;
		    break;
		}
	}                

	// Use this for initialization
	void Awake () 
	{
		// Widgets are found among the siblings under the parent transform, not under this object,
		// so the row prefab must keep these exact names. A missing name throws when .gameObject or
		// GetComponent is called on the null result.
		bgPanelBlueLearning = transform.parent.FindChild("bgPanelBlueLearning").gameObject;
		bgPanelGreenCrafting = transform.parent.FindChild("bgPanelGreenCrafting").gameObject;
		bgPanelPinkFashion = transform.parent.FindChild("bgPanelPinkFashion").gameObject;
		bgPanelYellowNarrative = transform.parent.FindChild("bgPanelYellowNarrative").gameObject;
	  	sprIconCharacterBg = transform.parent.FindChild("sprIconCharacterBg").GetComponent<PackedSprite>();
		// The character and item icons sit under the character background, and the state text sits
		// under the state icon, so those lookups go through those transforms.
		sprIconCharacter = sprIconCharacterBg.transform.FindChild("sprIconCharacter").GetComponent<PackedSprite>();
		sprIconItemOrSkill = sprIconCharacterBg.transform.FindChild("sprIconItem").GetComponent<SimpleSprite>();
		sprIconCurrency = transform.parent.FindChild("sprIconCurrency").GetComponent<PackedSprite>();
		sprErrandState = transform.parent.FindChild("sprStateIcon").GetComponent<PackedSprite>();

		sprIconCharacter.PlayAnim(0);

		txtErrandTitle = transform.parent.FindChild("txtErrandTitle").GetComponent<SpriteText>();
		txtErrandDescription = transform.parent.FindChild("txtErrandDescription").GetComponent<SpriteText>();
		txtRewardCurrency = transform.parent.FindChild("txtRewardCurrency").GetComponent<SpriteText>();
		txtRewardExperience = transform.parent.FindChild("txtRewardExperience").GetComponent<SpriteText>();
		txtState = sprErrandState.transform.FindChild("txtState").GetComponent<SpriteText>();

		txtErrandTitle.Text = string.Empty;
		txtErrandDescription.Text = string.Empty;
		txtRewardCurrency.Text = string.Empty;
		txtRewardExperience.Text = string.Empty;
	}

	private void OnErrandSelectedEvent()
	{
		// Sends the id stored by the last Init, or an empty string if Init has not run.
		PopupErrands.instance.OnErrandSelectedEvent(errandId);
	}

	/// <summary>
	/// Find the sprite that matches the item and assign it for the icon
	/// </summary>
	private bool SetCraftingIcon( string itemArtId)
	{
		// Loads 'CraftItems/Inventory/<id>' from Resources as a Texture2D. A failed load gives
		// null and returns false without touching the sprite. The other three Set*Icon helpers
		// follow the same pattern with their own folders.
		string path = "CraftItems/Inventory";
		string spriteName = path + "/" + itemArtId ;
		Texture2D texture = Resources.Load(spriteName, typeof(Texture2D)) as Texture2D;

		if (null != texture)
		{
			sprIconItemOrSkill.SetTexture(texture);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Find the sprite that matches the item and assign it for the icon
	/// </summary>
	private bool SetLearningIcon( string skillArtId)
	{
		string path = "LearningSkills/Inventory";
		string spriteName = path + "/" + skillArtId;
		Texture2D texture = Resources.Load(spriteName, typeof(Texture2D)) as Texture2D;

		if (null != texture)
		{
			sprIconItemOrSkill.SetTexture(texture);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Find the sprite that matches the item and assign it for the icon
	/// </summary>
	private bool SetDormCategoryIcon( string dormArtId)
	{
		// Both CRAFTING and FASHION errands with a DORM_CATEGORY goal reach this folder.
		string path = "Dorm";
		string spriteName = path + "/" +  dormArtId;
		Texture2D texture = Resources.Load(spriteName, typeof(Texture2D)) as Texture2D;

		if (null != texture)
		{
			sprIconItemOrSkill.SetTexture(texture);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Find the sprite that matches the item and assign it for the icon
	/// </summary>
	private bool SetFashionCategoryIcon( string skillArtId)
	{
		string path = "Fashion";
		string spriteName = path + "/" +  skillArtId;
		Texture2D texture = Resources.Load(spriteName, typeof(Texture2D)) as Texture2D;

		if (null != texture)
		{
			sprIconItemOrSkill.SetTexture(texture);
			return true;
		}

		return false;
	}

	private void SetCharacterIcon(eAlfeaCharacter character)
	{
		// Each listed value maps to its APPEARANCE frame. NULL and any value without its own case
		// fall back to the first case's frame.
		switch( character)		
		{
		case eAlfeaCharacter.FARAGONDA: 
		case eAlfeaCharacter.NULL: 
		default:
			sprIconCharacter.PlayAnim( (int)TraitsCrewMember.APPEARANCE.FARAGONDA);
			break;
		case eAlfeaCharacter.GRISELDA: sprIconCharacter.PlayAnim( (int)TraitsCrewMember.APPEARANCE.GRISELDA); break;
		case eAlfeaCharacter.BLOOM: sprIconCharacter.PlayAnim( (int)TraitsCrewMember.APPEARANCE.BLOOM); break;
		case eAlfeaCharacter.STELLA: sprIconCharacter.PlayAnim( (int)TraitsCrewMember.APPEARANCE.STELLA); break;
		case eAlfeaCharacter.FLORA: sprIconCharacter.PlayAnim( (int)TraitsCrewMember.APPEARANCE.FLORA); break;
		case eAlfeaCharacter.AISHA: sprIconCharacter.PlayAnim( (int)TraitsCrewMember.APPEARANCE.AISHA); break;
		case eAlfeaCharacter.MUSA: sprIconCharacter.PlayAnim( (int)TraitsCrewMember.APPEARANCE.MUSA); break;
		case eAlfeaCharacter.TECHNA: sprIconCharacter.PlayAnim( (int)TraitsCrewMember.APPEARANCE.TECHNA); break;
		case eAlfeaCharacter.DAFNE: sprIconCharacter.PlayAnim( (int)TraitsCrewMember.APPEARANCE.DAPHNE); break;
		case eAlfeaCharacter.PALLADIUM: sprIconCharacter.PlayAnim( (int)TraitsCrewMember.APPEARANCE.PALLADIUM); break;
		case eAlfeaCharacter.ELDORA: sprIconCharacter.PlayAnim( (int)TraitsCrewMember.APPEARANCE.ELDORA); break;
		case eAlfeaCharacter.WIZGIZ: sprIconCharacter.PlayAnim( (int)TraitsCrewMember.APPEARANCE.WIZGIZ); break;
		}
	}

}

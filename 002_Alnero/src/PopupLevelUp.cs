/*
 * Runs a multi-page level-up popup: page 0 shows the level's heart and sapphire rewards and grants
 * them, then the page buttons step through costume previews, unlocked style packs, and unlocked
 * rooms or a larger dorm before the popup closes. Show blocks input through the static event and
 * opens page 0. SetCurrentPage switches the visible page object and fills it, and the three button
 * handlers choose the next page and set the sub-page counters it reads. The fairy level comes from
 * the player, or from a value stored in PlayerPrefs when the replay flag is set; during a replay
 * no currency or location is granted.
 */
#define DEBUG_LEVEL_LOG       // <-- This needs to be first line
#undef DEBUG_LEVEL_WARNING    // <-- This needs to be second line
#undef DEBUG_LEVEL_ERROR      // <-- This needs to be third line

using UnityEngine;
using System.Collections.Generic;


public class PopupLevelUp : MonoBehaviour
{
	//-------------------------------------------------------
	// Vars
	//-------------------------------------------------------
	public SpriteText	txtCostumeInfo;
	public UILabel		txtInfoRemaining;
	public UILabel		txtInfoFairyLevel;
	public UILabel		txtUnlock;
	public SpriteText	txtYouUnlocked;
	public UILabel		txtRewardHearts;
	public UILabel		txtRewardSapphires;
	public UITexture	sprLocation;
	public GameObject	objLocation;
	public UITexture	sprPack;
	public UITexture	sprCostume1;
	public GameObject	objPage1;
	public GameObject	objPage2;
	public GameObject	objPage3;
	
	private GameObject	guiElements = null;
	
	/// <summary>
	/// Costume sub-page cursor (1-based) and count; page 1 loads costume index m_costumeSubPage -
	/// 1, so sub-page 1 shows Costume1.
	/// </summary>
	private int			m_costumeSubPage;
	private int			m_costumeMaxSubPages;
	
	/// <summary>
	/// Location sub-page cursor and count; on page 2, sub-page 1 shows the first room of the
	/// unlocked pair and any other value shows the second.
	/// </summary>
	private int			m_locationSubPage;
	private int			m_locationMaxSubPages;
	
	public static PopupLevelUp	instance = null;

	//-------------------------------------------------------
	// Events
	//-------------------------------------------------------
	//This is used to block input
	public static event System.Action<bool> BlockInputEvent;
	
	public void Show()
	{
		// Subscribers get true here and false in Hide; with no subscribers the popup still opens.
		if (BlockInputEvent != null)
		{
			BlockInputEvent(true);
		}
		
		gameObject.SetActive(true);
		guiElements.SetActive(true);
		
		// Every Show starts again at the reward page, which grants the rewards each time it is
		// shown outside a replay.
		SetCurrentPage(0);
	}
	
	/// <summary>
	/// Reverses Show: input is unblocked, both objects are deactivated and the close sound plays if
	/// a sound manager exists.
	/// </summary>
	public void Hide()
	{
		if (BlockInputEvent != null)
		{
			BlockInputEvent(false);
		}
		
		gameObject.SetActive(false);
		guiElements.SetActive(false);

		if (null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("ClosePanel", 1.0f);
		}
	}

	//-------------------------------------------------------
	// Methods
	//-------------------------------------------------------
	void Awake()
	{
		instance = this;
		// The GUI child starts hidden; Show turns it on again.
		guiElements = transform.FindChild("GuiElements").gameObject;
		if (null != guiElements)
		{
			guiElements.SetActive(false);
		}
	}
	
	//-------------------------------------------------------
	// Methods
	//-------------------------------------------------------
	void SetCurrentPage(int Page)
	{
		// All page objects are switched off first. Pages 3 and 4 reuse objPage2 and objPage3, so
		// five page numbers share three objects.
		objPage1.SetActive(false);
		objPage2.SetActive(false);
		objPage3.SetActive(false);
		if (null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("OpenDiaryShop", 1.0f);
		}
	
		// Read once per page change, so in a replay every page uses the same clamped stored level.
		int FairyLevel = GetCurrentFairyLevel();
	
		Utils.DebugLog("page=" + Page);
		
		switch(Page)
		{
		case 0:
			objPage1.SetActive(true);
			
			txtInfoFairyLevel.text = FairyLevel.ToString();
		
			// Below level 11 the text counts down to 11, and from 11 on it counts down to 20.
			// Level 8 gives Remaining 3 with INFO2, level 10 gives 1 with INFO3, level 15 gives 5
			// with INFO4, and at level 20 or above the line is hidden.
			if (FairyLevel < 11)
			{
				int Remaining = 11 - FairyLevel;
				
				string sRemaining = TextManager.GetText("POPUP_LEVELUP_INFO2");
				if (Remaining == 1)
				{
					sRemaining = TextManager.GetText("POPUP_LEVELUP_INFO3");		// "level" vs. "levels"
				}
				sRemaining = sRemaining.Replace("(Remaining)", Remaining.ToString());
		
				txtInfoRemaining.text = sRemaining;
				txtInfoRemaining.gameObject.SetActive(true);
			}
			else
			{
				int Remaining = 20 - FairyLevel;
				
				string sRemaining = TextManager.GetText("POPUP_LEVELUP_INFO4");
				if (Remaining == 1)
				{
					sRemaining = TextManager.GetText("POPUP_LEVELUP_INFO5");	// "level" vs "levels"
				}
				sRemaining = sRemaining.Replace("(Remaining)", Remaining.ToString());
		
				if (FairyLevel < 20)
				{
					txtInfoRemaining.text = sRemaining;
					txtInfoRemaining.gameObject.SetActive(true);
				}
				else
				{
					txtInfoRemaining.gameObject.SetActive(false);
				}
			}
			
			// Reward amounts are looked up for this level; an empty or null setting counts as zero
			// before parsing.
			string heartsStr = SettingsManager.GetSettingsItem("LEVELUP_HEARTS_AWARDED", FairyLevel);
			string sapphiresStr = SettingsManager.GetSettingsItem("LEVELUP_SAPPHIRES_AWARDED", FairyLevel);
			
			if (string.IsNullOrEmpty(heartsStr))
			{
				heartsStr = "0";
			}
			
			if (string.IsNullOrEmpty(sapphiresStr))
			{
				sapphiresStr = "0";
			}
			
			var heartsInt = int.Parse(heartsStr ?? "0");
			var sapphiresInt = int.Parse(sapphiresStr ?? "0");
			
			// A replay only displays the amounts; a normal run credits both currencies and saves
			// at once.
			if (!IsReplayingScene())
			{
				PlayerManager.AddInGameCurrency(heartsInt, false);
				PlayerManager.AddPremiumCurrency(sapphiresInt, false);
				PlayerManager.SavePlayerData();
			}
			
			txtRewardHearts.text = heartsInt.ToString();
			txtRewardSapphires.text = sapphiresInt.ToString();

			break;
			
		case 1:
			objPage2.SetActive(true);
			// At level 3, sub-page 2 loads Costume2_Level3; for levels outside 1 to 9 the texture
			// is null.
			Texture2D CostumeImg = GetCostumeTexture(m_costumeSubPage - 1, FairyLevel);
			sprCostume1.mainTexture = CostumeImg;
			break;

		case 2:
			objPage3.SetActive(true);
			objLocation.SetActive(true);
			// The page 3 object serves both room unlocks (location shown, pack sprite off) and
			// dorm packs on page 4 (the reverse).
			sprPack.enabled = false;
			
			bool	unlockedLocation = false;
			bool	unlockedDorm = false;
			
			eAlfeaLocation unlock1 = eAlfeaLocation.NULL;
			eAlfeaLocation unlock2 = eAlfeaLocation.NULL;

			//-------------------------------------------
			// Check for locations that need unlocking...
			//-------------------------------------------
			string unlock01Str = SettingsManager.GetSettingsItem("UNLOCK_HERB_ROOMS");
			string unlock02Str = SettingsManager.GetSettingsItem("UNLOCK_POTIONS_ROOMS");
			string unlock03Str = SettingsManager.GetSettingsItem("UNLOCK_SPELLS_ROOMS");
			string unlock04Str = SettingsManager.GetSettingsItem("UNLOCK_ARTIFACTS_ROOMS");
			
			// Each room pair unlocks at the level in its setting; an empty setting falls back to
			// levels 1 to 4 in order.
			int unlock01 = int.Parse(unlock01Str != string.Empty ? unlock01Str : "1");
			int unlock02 = int.Parse(unlock02Str != string.Empty ? unlock02Str : "2");
			int unlock03 = int.Parse(unlock03Str != string.Empty ? unlock03Str : "3");
			int unlock04 = int.Parse(unlock04Str != string.Empty ? unlock04Str : "4");
			
			// These checks are separate ifs, so if two settings hold the same level, the pair
			// checked later wins.
			if (FairyLevel == unlock01)
			{
				unlock1 = eAlfeaLocation.GREENHOUSE;
				unlock2 = eAlfeaLocation.HERBOLOGY;
				unlockedLocation = true;
			}
			if (FairyLevel == unlock02)
			{
				unlock1 = eAlfeaLocation.POTIONS_LAB;
				unlock2 = eAlfeaLocation.PALLADIUM_LAB;
				unlockedLocation = true;
			}
			if (FairyLevel == unlock03)
			{
				unlock1 = eAlfeaLocation.ELEMENTAL_SPELLS;
				unlock2 = eAlfeaLocation.MAGIC_ARCHIVE;
				unlockedLocation = true;
			}
			if (FairyLevel == unlock04)
			{
				unlock1 = eAlfeaLocation.TECNA_LAB;
				unlock2 = eAlfeaLocation.HISTORY_OF_MAGIC;
				unlockedLocation = true;
			}
			
			if (unlockedLocation)
			{
				// This runs on every visit to page 2, including its second sub-page.
				if (!IsReplayingScene())
				{
					PlayerManager.UnlockLocation(unlock1);
					PlayerManager.UnlockLocation(unlock2);
				}

				Texture2D ico;
				// Sub-page 1 names and shows the first room of the pair; any other sub-page shows
				// the second.
				if (m_locationSubPage == 1)
				{
					ico = GetLocationTexture(unlock1);
					txtUnlock.text = TextManager.GetText("POPUP_LEVELUP_ROOMS_UNLOCKED") + " " + Helpers.GetAlfeaLocationName(unlock1);
				}
				else
				{
					ico = GetLocationTexture(unlock2);
					txtUnlock.text = TextManager.GetText("POPUP_LEVELUP_ROOMS_UNLOCKED") + " " + Helpers.GetAlfeaLocationName(unlock2);
				}
				sprLocation.mainTexture = ico;
			}
			
			//-------------------------------------------
			// Check for levels that unlock a larger dorm
			//-------------------------------------------

			string dormLevelStr01 = SettingsManager.GetSettingsItem("UNLOCK_LARGER_DORM_1");
			string dormLevelStr02 = SettingsManager.GetSettingsItem("UNLOCK_LARGER_DORM_2");
			
			int dormLevel01 = int.Parse(dormLevelStr01 != string.Empty ? dormLevelStr01 : "1");
			int dormLevel02 = int.Parse(dormLevelStr02 != string.Empty ? dormLevelStr02 : "2");
			
			// The dorm check runs after the room check, so when both match, the dorm text and
			// image replace the room ones.
			if (FairyLevel == dormLevel01 || FairyLevel == dormLevel02)
			{
				unlockedDorm = true;
				txtUnlock.text = TextManager.GetText("POPUP_LEVELUP_DORM_LARGER");
				Texture2D dormImg = null;
				if (FairyLevel == dormLevel01)
				{
					dormImg = GetDormTexture(0);
				}
				if (FairyLevel == dormLevel02)
				{
					dormImg = GetDormTexture(1);
				}
				sprLocation.mainTexture = dormImg;
			}
			//-----------------------------
			// Not unlocking anything new?
			//-----------------------------
			
			if (!unlockedDorm && !unlockedLocation)
			{
				// With nothing unlocked, the popup closes instead of showing an empty page.
				Hide();
			}
			break;

		case 3:
			objPage2.SetActive(true);
			// The avatar pack reuses the costume page and its sprite, with its own caption.
			Texture2D PackImg = GetPackTexture(FairyLevel, "avatar");
			sprCostume1.mainTexture = PackImg;
			txtCostumeInfo.Text = TextManager.GetText("POPUP_LEVELUP_NEW_PACK_AVATAR");
			break;
			
		case 4:
			objPage3.SetActive(true);
			objLocation.SetActive(false);
			sprPack.enabled = true;
			
			Texture2D PackTexture = null;
			PackTexture = GetPackTexture(FairyLevel, "dorm");
			sprPack.mainTexture = PackTexture;
			txtUnlock.text = TextManager.GetText("POPUP_LEVELUP_NEW_PACK_DORM");
			break;
		}
	}
	
	
	private Texture2D GetLocationTexture(eAlfeaLocation Location)
	{
		// Locations not listed below, like the default case, load the Greenhouse image;
		// MAGIC_ARCHIVE, for example, loads Levelup/Locations/Location_MagicArchive from
		// Resources.
		string LocationName = "HistoryOfMagic";
		
		switch (Location)
		{
		case eAlfeaLocation.GREENHOUSE:            
		case eAlfeaLocation.BLOOMS_DORMITORY:
		case eAlfeaLocation.BOUTIQUE:				
		default: LocationName = "Greenhouse"; break;
		
		
		case eAlfeaLocation.HERBOLOGY:					LocationName = "Herbology"; break;
		case eAlfeaLocation.HISTORY_OF_MAGIC:			LocationName = "HistoryOfMagic"; break;
		case eAlfeaLocation.MAGIC_ARCHIVE:				LocationName = "MagicArchive"; break;
		case eAlfeaLocation.TECNA_LAB:					LocationName = "TecnaLab"; break;
		case eAlfeaLocation.ELEMENTAL_SPELLS:			LocationName = "ElementalSpells"; break;
		case eAlfeaLocation.POTIONS_LAB:				LocationName = "PotionsLab"; break;
		case eAlfeaLocation.PALLADIUM_LAB:				LocationName = "PalladiumLab"; break;
		}
		
		string folderPath = "Levelup/Locations";
		string textureName = folderPath + "/Location_" + LocationName;
		
		// The as-cast gives null when no Texture2D exists at the path, and callers assign that
		// null as it is.
		Texture2D texture = Resources.Load(textureName, typeof(Texture2D)) as Texture2D;
		
		return texture;
	}
	
	
	private Texture2D GetDormTexture(int DormIndex)
	{
		string folderPath = "Levelup/Locations";
		// Index 0 loads Location_Dorm01 and index 1 loads Location_Dorm02.
		string textureName = folderPath + "/Location_Dorm0" + (DormIndex+1);
		
		Texture2D texture = Resources.Load(textureName, typeof(Texture2D)) as Texture2D;
	
		return texture;
	}
	
	
	private Texture2D GetCostumeTexture(int Index, int FairyLevel)
	{
		// Costume previews exist only for levels 1 to 9; other levels return null without touching
		// Resources.
		if (0 >= FairyLevel)
		{
			return null;
		}
		
		if (9 < FairyLevel)
		{
			return null;
		}
		
		string CostumeName = "Costume" + (Index + 1) + "_Level" + FairyLevel;
		
		string folderPath = "Levelup/Costumes";
		string textureName = folderPath + "/" + CostumeName;
		
		Texture2D texture = Resources.Load(textureName, typeof(Texture2D)) as Texture2D;
		
		return texture;
	}
	
	
	private Texture2D GetPackTexture(int FairyLevel, string Category)
	{
		string PackName = string.Empty;
		
		// The texture name is the pack id itself; when no pack matches, null is returned.
		if (GetUnlockedPack(FairyLevel, Category, ref PackName))
		{
			string PackTextureName = PackName;
			
			string folderPath = "Levelup/Packs";
			string textureName = folderPath + "/" + PackTextureName;
			
			Texture2D texture = Resources.Load(textureName, typeof(Texture2D)) as Texture2D;
		
			return texture;
		}
		return null;
	}
	
	
	void OnItemSelectedEvent()
	{
		Utils.DebugLog( "Item Tap ..." );
	}
	
	void OnTapOutsidePanelEvent()
	{
	}
	
	
	/// <summary>
	/// Leaves the reward page; levels up to 9 go to costumes, higher levels go to packs or unlocks.
	/// </summary>
	public void OnPage1ButtonPressed()
	{
		int FairyLevel = GetCurrentFairyLevel();
		
		// Levels up to 9 go to the costume page, starting at sub-page 1. Only levels up to 3 set
		// two sub-pages; for 4 to 9 the count keeps its earlier value.
		if (FairyLevel <= 9)
		{
			if (FairyLevel <= 3)
			{
				m_costumeMaxSubPages = 2;
			}
			m_costumeSubPage = 1;
			
			SetCurrentPage(1);
		}
		else
		{
			// Above level 9 the order is avatar pack, then dorm pack, then the room or dorm unlock
			// page.
			string packTempID = string.Empty;
			
			if (GetUnlockedPack(FairyLevel, "avatar", ref packTempID))
			{
				SetCurrentPage(3);
			}
			else if (GetUnlockedPack(FairyLevel, "dorm", ref packTempID))
			{
				// Page 4 doesn't read the location counters, so setting them after the call is
				// enough; with one sub-page, the next OnPage3ButtonPressed closes the popup.
				SetCurrentPage(4);
				m_locationMaxSubPages = 1;
				m_locationSubPage = 1;
			}
			else
			{
				string unlock01Str = SettingsManager.GetSettingsItem("UNLOCK_HERB_ROOMS");
				string unlock02Str = SettingsManager.GetSettingsItem("UNLOCK_POTIONS_ROOMS");
				string unlock03Str = SettingsManager.GetSettingsItem("UNLOCK_SPELLS_ROOMS");
				string unlock04Str = SettingsManager.GetSettingsItem("UNLOCK_ARTIFACTS_ROOMS");
				
				int unlock01 = int.Parse(unlock01Str != string.Empty ? unlock01Str : "1");
				int unlock02 = int.Parse(unlock02Str != string.Empty ? unlock02Str : "2");
				int unlock03 = int.Parse(unlock03Str != string.Empty ? unlock03Str : "3");
				int unlock04 = int.Parse(unlock04Str != string.Empty ? unlock04Str : "4");
								
				m_locationSubPage = 1;
				
				// Two sub-pages only when the level unlocks a room pair; otherwise the single
				// sub-page shows a dorm, or SetCurrentPage(2) closes the popup itself.
				if (FairyLevel == unlock01 || FairyLevel == unlock02 || FairyLevel == unlock03 || FairyLevel == unlock04)
				{
					m_locationMaxSubPages = 2;
				}
				else
				{
					m_locationMaxSubPages = 1;
				}
				
				SetCurrentPage(2);
			}
		}
	}
	
	
	public void OnPage2ButtonPressed()
	{
		int FairyLevel = GetCurrentFairyLevel();
		
		// Steps through the costume sub-pages; after the last one it skips the avatar pack check
		// and goes to a dorm pack or the unlock page, with the same counter setup as
		// OnPage1ButtonPressed.
		if (m_costumeSubPage < m_costumeMaxSubPages)
		{
			m_costumeSubPage++;
			SetCurrentPage(1);
		}
		else
		{
			string packTempID = string.Empty;
			
			if (GetUnlockedPack(FairyLevel, "dorm", ref packTempID))
			{
				SetCurrentPage(4);
				m_locationMaxSubPages = 1;
				m_locationSubPage = 1;
			}
			else
			{
				string unlock01Str = SettingsManager.GetSettingsItem("UNLOCK_HERB_ROOMS");
				string unlock02Str = SettingsManager.GetSettingsItem("UNLOCK_POTIONS_ROOMS");
				string unlock03Str = SettingsManager.GetSettingsItem("UNLOCK_SPELLS_ROOMS");
				string unlock04Str = SettingsManager.GetSettingsItem("UNLOCK_ARTIFACTS_ROOMS");
				
				int unlock01 = int.Parse(unlock01Str != string.Empty ? unlock01Str : "1");
				int unlock02 = int.Parse(unlock02Str != string.Empty ? unlock02Str : "2");
				int unlock03 = int.Parse(unlock03Str != string.Empty ? unlock03Str : "3");
				int unlock04 = int.Parse(unlock04Str != string.Empty ? unlock04Str : "4");
				
				m_locationSubPage = 1;
				
				if (FairyLevel == unlock01 || FairyLevel == unlock02 || FairyLevel == unlock03 || FairyLevel == unlock04)
				{
					m_locationMaxSubPages = 2;
				}
				else
				{
					m_locationMaxSubPages = 1;
				}
				
				SetCurrentPage(2);
			}
		}
	}
	

	public void OnPage3ButtonPressed()
	{
		// On page 2 with two sub-pages, the first press shows the second room and the next press
		// closes; with one sub-page, the first press closes.
		if (m_locationSubPage < m_locationMaxSubPages)
		{
			m_locationSubPage++;
			SetCurrentPage(2);
		}
		else
		{
			Hide();
		}
	}


	/// <summary>
	/// Returns the first UNLOCKABLE pack whose level and category both match; packID stays
	/// unchanged when false is returned.
	/// </summary>
	private bool GetUnlockedPack(int FairyLevel, string Category, ref string packID)
	{
		List<StylePackData> packs = StylePacksManager.GetStylePacks();
		
		foreach (StylePackData pack in packs)
		{
			if (pack.type != ePackType.UNLOCKABLE)
			{
				continue;
			}
			
			if (pack.fairyLevel == FairyLevel && pack.category == Category)
			{
				packID = pack.id;
				return true;
			}
		}
	
		return false;
	}
	
	private int GetCurrentFairyLevel()
	{
		if (!IsReplayingScene())
		{
			return PlayerManager.FairyLevel;
		}

		// A missing key reads as 0 and becomes level 1; a stored 4 becomes level 5, and the result
		// is clamped to 0 through MaxFairyLevel.
		int level = PlayerPrefs.GetInt("ReplayLevelUpFairyLevel");
		//-1 = Fairy level 0
		level++;

		if (level < 0)
		{
			level = 0;
		}
		if (level > PlayerManager.MaxFairyLevel())
		{
			level = PlayerManager.MaxFairyLevel();
		}
		return level;
	}
	

	private bool IsReplayingScene()
	{
		// Only a stored 1 means replay; a missing key reads as 0.
		return PlayerPrefs.GetInt("ReplayLevelUp", 0) == 1;
	}
}

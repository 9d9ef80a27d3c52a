/*
 * Describes one errand as defined in the errands spreadsheet: its starting state, room, messenger,
 * display texts, background texture, three goal slots (category, id and amount), rewards, the
 * errands it unlocks or reveals, the fairy level it needs, and a story clip. ErrandDataManager
 * creates one per spreadsheet row and fills it field by field. Copy gives callers a separate
 * instance, and WriteToConsole logs every field.
 */
using UnityEngine;
using System.IO;				// file loading

[System.Serializable]
public class ErrandData
{
	/// <summary>
	/// Compared by plain string equality in the manager's lookups, for example "ERND_0193".
	/// </summary>
	public string id;
	public eErrandCategory category;
	/// <summary>
	/// Parsed by enum name from the sheet. A name that is not recognised gives NULL, and
	/// GetErrandsAvailable checks this field for AVAILABLE.
	/// </summary>
	public Errand.eState state;

	public string roomId;
	public eAlfeaCharacter messenger; // who messages the player to request help with this errand
	public string title;
	public string textOpening;
	public string textMiddle;
	public string textClosing;
	public string textToastMessage;
	/// <summary>
	/// File name under Errands/Textures that GetTexture loads through Resources.
	/// </summary>
	public string texBackground;

	/// <summary>
	/// A category that cannot be parsed becomes NULL. The amounts are parsed with int.Parse, so a
	/// non-numeric amount cell throws during loading.
	/// </summary>
	public eErrandGoalCategory goal01Category;
	public string goal01Id;
	public int goal01Amount;
	
	public eErrandGoalCategory goal02Category;
	public string goal02Id;
	public int goal02Amount;
	
	public eErrandGoalCategory goal03Category;
	public string goal03Id;
	public int goal03Amount;
	
	public int rewardInGameCurrency;
	public int rewardPremiumCurrency;
	public int rewardExperience;
	/// <summary>
	/// These hold errand ids in the same form as id, and stay empty when the sheet gives none.
	/// </summary>
	public string unlock01ErrandId;
	public string unlock02ErrandId;

	public string visible01ErrandId;
	public string visible02ErrandId;

	/// <summary>
	/// GetErrandsAvailable lists an errand once the player's fairy level reaches this value, either
	/// when the state is AVAILABLE or when this value is above zero whatever the state.
	/// </summary>
	public int fairyLevelRequired;

	public string storyClipId;

	// default constructor
	public ErrandData()
	{
		// Strings start empty, enums NULL and numbers zero, so any field whose sheet line the
		// loader skips keeps these values.
		id = string.Empty;
		category = eErrandCategory.NULL;
		state = Errand.eState.NULL;

		roomId = string.Empty;
		messenger = eAlfeaCharacter.NULL;
		title = string.Empty;
		textOpening = string.Empty;
		textMiddle = string.Empty;
		textClosing = string.Empty;
		textToastMessage = string.Empty;
		texBackground = string.Empty;
		
		goal01Category = eErrandGoalCategory.NULL;
		goal01Id = string.Empty;
		goal01Amount = 0;
		
		goal02Category = eErrandGoalCategory.NULL;
		goal02Id = string.Empty;
		goal02Amount = 0;
		
		goal03Category = eErrandGoalCategory.NULL;
		goal03Id = string.Empty;
		goal03Amount = 0;
		
		rewardInGameCurrency = 0;
		rewardPremiumCurrency = 0;
		rewardExperience = 0;
		unlock01ErrandId = string.Empty;
		unlock02ErrandId = string.Empty;
		visible01ErrandId = string.Empty;
		visible02ErrandId = string.Empty;

		fairyLevelRequired = 0;

		storyClipId = string.Empty;
	}
		
	// class member-wise copy (deep copy)
	public ErrandData Copy()
	{
		// Every field is a string, enum or int. Copying each one gives an instance whose later
		// edits do not reach the original entry in the manager's list. A field added to the class
		// must also be added here, or the copy keeps its default.
		ErrandData obj = new ErrandData();
		
		obj.id = this.id;
		obj.category = this.category;
		obj.state = this.state;

		obj.roomId = this.roomId;
		obj.messenger = this.messenger;
		obj.title = this.title;
		obj.textOpening = this.textOpening;
		obj.textMiddle = this.textMiddle;
		obj.textClosing = this.textClosing;
		obj.textToastMessage = this.textToastMessage;
		obj.texBackground = this.texBackground;	
	
		obj.goal01Category = this.goal01Category;
		obj.goal01Id = this.goal01Id;
		obj.goal01Amount = this.goal01Amount;
		
		obj.goal02Category = this.goal02Category;
		obj.goal02Id = this.goal02Id;
		obj.goal02Amount = this.goal02Amount;
		
		obj.goal03Category = this.goal03Category;
		obj.goal03Id = this.goal03Id;
		obj.goal03Amount = this.goal03Amount;
		
		obj.rewardInGameCurrency = this.rewardInGameCurrency;
		obj.rewardPremiumCurrency = this.rewardPremiumCurrency;
		obj.rewardExperience = this.rewardExperience;
		obj.unlock01ErrandId = this.unlock01ErrandId;
		obj.unlock02ErrandId = this.unlock02ErrandId;
		obj.visible01ErrandId = this.visible01ErrandId;
		obj.visible02ErrandId = this.visible02ErrandId;

		obj.fairyLevelRequired = this.fairyLevelRequired;

		obj.storyClipId = this.storyClipId;
		
		return obj;
	}
	
	public void WriteToConsole()
	{
		// Logs one line per field, in the order the fields are declared.
		Utils.DebugLog("id: " + id);
		Utils.DebugLog("category: " + category);
		Utils.DebugLog("state: " + state);

		Utils.DebugLog("roomId: " + roomId);
		Utils.DebugLog("messenger: " + messenger);
		Utils.DebugLog("title: " + title);		
		Utils.DebugLog("textOpening: " + textOpening);		
		Utils.DebugLog("textMiddle: " + textMiddle);		
		Utils.DebugLog("textClosing: " + textClosing);		
		Utils.DebugLog("textToastMessage: " + textToastMessage);		
		Utils.DebugLog("texBackground: " + texBackground);	
		
		Utils.DebugLog("goal01Category: " + goal01Category);
		Utils.DebugLog("goal01Id: " + goal01Id);
		Utils.DebugLog("goal01Amount: " + goal01Amount);
		
		Utils.DebugLog("goal02Category: " + goal02Category);
		Utils.DebugLog("goal02Id: " + goal02Id);
		Utils.DebugLog("goal02Amount: " + goal02Amount);
		
		Utils.DebugLog("goal03Category: " + goal03Category);
		Utils.DebugLog("goal03Id: " + goal03Id);
		Utils.DebugLog("goal03Amount: " + goal03Amount);
		
		Utils.DebugLog("rewardInGameCurrency: " + rewardInGameCurrency);
		Utils.DebugLog("rewardPremiumCurrency: " + rewardPremiumCurrency);
		Utils.DebugLog("rewardExperience: " + rewardExperience);
		Utils.DebugLog("unlock01ErrandId: " + unlock01ErrandId);
		Utils.DebugLog("unlock02ErrandId: " + unlock02ErrandId);
		Utils.DebugLog("visible01ErrandId: " + visible01ErrandId);
		Utils.DebugLog("visible02ErrandId: " + visible02ErrandId);

		Utils.DebugLog("fairyLevelRequired: " + fairyLevelRequired);

		Utils.DebugLog("storyClipId" + storyClipId);
	}
}

/// <summary>
/// Castle locations. 0-16 are the castle rooms kept as bits in the save ("plv", "lu") and looped
/// over by CastleManager; a new profile unlocks 0, 1, 2 and 5 (welcome, office, dorm, boutique).
/// Saves also hold the treasure location and task locations as these numbers.
/// </summary>
public enum eAlfeaLocation
{
	WELCOME,
	FARAGONDAS_OFFICE,
	DORMITORY,
	GREENHOUSE,
	BLOOMS_DORMITORY,
	BOUTIQUE,
	MAGIC_ARCHIVE,
	HISTORY_OF_MAGIC,
	HERBOLOGY,
	TECNA_LAB,
	ELEMENTAL_SPELLS,
	POTIONS_LAB,
	PALLADIUM_LAB,
	FRIENDS_DORMITORY,
	ALFEA_CASTLE,
	LEVEL_UP,
	SIMULATOR_ROOM,
	NUM_LOCATIONS,
	NON_LOCALE_OPEN_MY_CLUB,
	WATCH_GRAD_CEREMONY,
	PAGEANT_LOBBY,
	NULL
}

/// <summary>
/// Errand messengers and toast portraits: the value is the toast sprite's animation index. A
/// liked-room toast shows UMBRIXHUMAN1 + 0..19, so the 19 values after it are kept free.
/// </summary>
public enum eAlfeaCharacter
{
	FARAGONDA,
	GRISELDA,
	BLOOM,
	STELLA,
	FLORA,
	AISHA,
	MUSA,
	TECHNA,
	DAFNE,
	PALLADIUM,
	ELDORA,
	WIZGIZ,
	KIKO1,
	UMBRIXHUMAN1,
	NULL = UMBRIXHUMAN1 + 20
}

/// <summary>
/// Avatar clothing categories. 0-12 are the category button numbers of SlidingMenuAvatar (7 has
/// no button); the pack categories follow, PACK_LEVEL_12 + n being the level 12 + n pack. Saved
/// avatar items keep these numbers.
/// </summary>
public enum eBodyCategory
{
	SKIN,
	TOP,
	LEGS,
	FEET,
	FACE,
	EYES,
	HAIR,
	BRACELET = 8,
	WATCH,
	NECKLACE,
	GLASSES,
	SKIRT,
	PACK_VALENTINES,
	PACK_ZENVATO,
	PACK_LEVEL_12,
	PACK_LEVEL_13,
	PACK_LEVEL_14,
	PACK_LEVEL_15,
	PACK_LEVEL_16,
	PACK_LEVEL_17,
	NULL
}

/// <summary>
/// Item category, column 4 of textfiles/items (column 2 of skills). Clothing stays below 13 (it
/// indexes PlayerManager's clothing flags); dorm furniture is 20-39, which gets an outline.
/// </summary>
public enum Category
{
	NA,
	Top,
	Skirt,
	Trousers,
	Feet,
	Hair,
	Accessory,
	Skin,
	Eyes,
	Face,
	Herb,
	Potion,
	Spell,
	Artifact,
	Beds = 20,
	Chairs,
	Desks,
	Wardrobes,
	Rugs,
	Shelves,
	Entertainment,
	Misc,
	DecorationFlooring,
	DecorationWallpaper,
	Editor
}

/// <summary>
/// Equipment slot, column 5 of textfiles/items and "sl" in the saved avatar.
/// </summary>
public enum Slot
{
	NA,
	Skin,
	Eyes,
	Legs,
	Feet,
	Necklace,
	Glasses,
	Wrist,
	LeftWrist,
	RightWrist,
	Top,
	Hair,
	Face
}

/// <summary>
/// State of avatar items and style packs, and an item template's initial availability (column 14
/// of textfiles/items: NULL never held, AVAILABLE free to use, PURCHASEABLE sold). Saved as
/// numbers, read from the Packs sheet by name.
/// </summary>
public enum eItemState
{
	UNDEFINED,
	NULL,
	HIDDEN,
	LOCKED,
	AVAILABLE,
	PURCHASEABLE,
	OWNED
}

/// <summary>
/// Task state of a castle location; the value is the ring sprite's animation index.
/// </summary>
public enum eLocationTaskState
{
	RED,
	AMBER,
	GREEN,
	NONE,
	NULL
}

public enum eLocationState
{
	LOCKED,
	UNLOCKED,
	ACTIVE
}

/// <summary>
/// Saved as a number in the task list ("ty").
/// </summary>
public enum eTaskType
{
	CRAFT_ITEM,
	STUDY_SKILL,
	NULL
}

public enum eInventoryItemType
{
	HERB,
	POTION,
	SPELL,
	ARTIFACT,
	NULL
}

public enum eGuiState
{
	INIT,
	HIDDEN,
	INTRO_FARAGONDAS,
	NORMAL,
	HELP,
	ZOOMED,
	EXITING_NORMAL,
	EXITING_ZOOMED
}

/// <summary>
/// Saved as a number with each player message ("ty").
/// </summary>
public enum eMessageType
{
	NULL,
	UNKNOWN,
	SYSTEM,
	FRIEND,
	FRIEND_ADDED,
	ADDED_AS_FRIEND,
	FACEBOOKPOST_NEWLOOK,
	FACEBOOKPOST_LEVELUP,
	FACEBOOKPOST_SIM_SCORE,
	TWITTERPOST_NEWLOOK,
	TWITTERPOST_LEVELUP,
	TWITTERPOST_SIM_SCORE
}

public enum eToastFXType
{
	NEWQUEST,
	QUESTREADY,
	ITEMREADY,
	ROOMLIKED,
	MESSAGE
}

public enum eToastAction
{
	NONE,
	OPEN_DIARY,
	GO_TO_LOCATION,
	OPEN_MESSAGES
}

public enum eScreenLocation
{
	TOP_LEFT,
	TOP,
	TOP_RIGHT,
	BOTTOM_LEFT,
	BOTTOM,
	BOTTOM_RIGHT,
	ABSOLUTE
}

public enum eCurrencyType
{
	IN_GAME,
	PREMIUM
}

/// <summary>
/// Column 6 of the Packs sheet, by name.
/// </summary>
public enum ePackType
{
	COSMETIC,
	FAIRY_LEVEL,
	UNLOCKABLE,
	NULL
}

public enum eIAPReturnCode
{
	SUCCESS,
	FAILED,
	PRODUCT_NOT_FOUND,
}

public enum eGameVendor
{
	GOOGLE
}

public enum eGameSKU
{
}

public enum eGamePlatform
{
	IOS
}

public enum eGameIAPSystem
{
	APPLE
}

/// <summary>
/// Progress through the welcome part of the game, in order (RoomInfo and GuiSkipIntro compare
/// with >=). Saved as a number ("cgs"); INVALID is the unset value.
/// </summary>
public enum eGameStageWelcome
{
	INVALID,
	NULL,
	FIRST_LAUNCH,
	NEW_PLAYER,
	REGISTERED_PLAYER,
	VISITED_MS_FARAGONDA,
	VISITED_DORM_1,
	VISITED_DORM_2,
	VISITED_WARDROBE,
	VISITED_BLOOM,
	VISITED_DORM_4
}

/// <summary>
/// Column 25 of textfiles/items; 0 is a plain object (rendered and colliding).
/// </summary>
public enum LevelObjectType
{
	CollisionOnly = 1,
	RenderOnly
}

public enum LevelObjectCategory
{
}

public enum LevelObjectCatalogueSource
{
	None,
	BuiltInObjects,
	InventoryList,
	SkillsList,
	StickerCollection
}

/// <summary>
/// Unity layer numbers: castle rooms are hit-tested on 18, the castle body on 20.
/// </summary>
public enum eLayerMask
{
	CastleLocation = 18,
	Character = 20
}

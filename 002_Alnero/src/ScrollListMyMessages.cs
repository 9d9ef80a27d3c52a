/// <summary>
/// Only its enums are used: animations of the sprites of a message row (ScrollListMyMessagesItem).
/// </summary>
public class ScrollListMyMessages
{
	// Sticker background.
	public enum AnimState
	{
		PINK,
		RED
	}

	// Social and heart/sapphire stickers.
	public enum StickerState
	{
		DEFAULT,
		LEVEL_UP,
		LOOK,
		SAPPHIRE
	}

	// Action icon.
	public enum ActionState
	{
		DEFAULT,
		MESSAGE,
		ADD_FRIEND,
		VIEW
	}
}

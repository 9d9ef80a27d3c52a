/// <summary>
/// Only its enum is used.
/// </summary>
public class KikuManagerController
{
	/// <summary>
	/// Frames of a friend's badge sprite, from badge 1 (ScrollListMyFriendsItem clamps to this range).
	/// </summary>
	public enum Level
	{
		LVL1,
		LVL2,
		LVL3,
		LVL4,
		LVL5,
		LVL6,
		LVL7_8_UNLOCKED
	}
}

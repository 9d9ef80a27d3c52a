/// <summary>
/// Only its enum is used.
/// </summary>
public class TraitsCrewMember
{
	/// <summary>
	/// Frames of the character portrait sprite (ScrollListErrandItem), in the sprite's order.
	/// </summary>
	public enum APPEARANCE
	{
		FARAGONDA,
		GRISELDA,
		BLOOM,
		STELLA,
		FLORA,
		AISHA,
		MUSA,
		TECHNA,
		DAPHNE,
		PALLADIUM,
		ELDORA,
		WIZGIZ
	}
}

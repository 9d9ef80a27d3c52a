/// <summary>
/// Only its enum is used.
/// </summary>
public class ErrandState
{
	/// <summary>
	/// Animations of an errand row's state sprite (ScrollListErrandItem).
	/// </summary>
	public enum AnimFrame
	{
		ERRAND_STATE_GO,
		ERRAND_STATE_COLLECT
	}
}

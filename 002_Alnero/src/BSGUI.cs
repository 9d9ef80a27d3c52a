/// <summary>
/// Only its enum is used.
/// </summary>
public class BSGUI
{
	/// <summary>
	/// Which layer the first GUI camera shows (LevelUpManager.SetUIMask).
	/// </summary>
	public enum eCAMERAMASK
	{
		CAM_PREGAME_GUI,
		CAM_LEVELUP_GUI
	}
}

namespace Alnero
{
	/// <summary>
	/// Only its enum is used.
	/// </summary>
	public class ThemeManager
	{
		/// <summary>
		/// Saved as EncryptedPlayerPrefs "CurrentTheme". 5 means never set (PlayerManager), so no
		/// value may be 5.
		/// </summary>
		public enum eThemes
		{
			DEFAULT,
			WINTER
		}
	}
}

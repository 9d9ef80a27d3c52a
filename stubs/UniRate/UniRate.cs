// Stand-in for UniRate (the rating prompt): made on first use; the rate page is the app's store page,
// opened through Application.OpenURL (which prints the address).
using UnityEngine;

public class UniRate : MonoBehaviour
{
	static UniRate instance;

	public static UniRate Instance
	{
		get
		{
			if (instance == null)
				instance = Engine.Resident<UniRate>("UniRate");
			return instance;
		}
	}

	// The app's package name is a placeholder, as the game's own links use.
	public void OpenRatePage()
	{
		Application.OpenURL("market://details?id=example.game");
	}
}

/*
 * A treasure tile that shows its icon when the player's fairy level is above m_treasureID. On
 * press it replays that level's ceremony by saving replay details in PlayerPrefs and loading the
 * ceremony scene.
 */
using UnityEngine;

public class UI_TreasureButton : MonoBehaviour
{
	public UISprite m_imgBackground;

	public UISprite m_imgTreasureIcon;

	public UISprite m_imgNoTreasure;

	public int m_treasureID;

	private void Start()
	{
		m_imgTreasureIcon.spriteName = "dec_treasure_0" + m_treasureID;
		// Example: with m_treasureID 3, level 4 shows the icon, while level 3 shows only the
		// no-treasure image.
		if (PlayerManager.FairyLevel > m_treasureID)
		{
			m_imgNoTreasure.gameObject.SetActive(false);
		}
		else
		{
			m_imgBackground.gameObject.SetActive(false);
			m_imgTreasureIcon.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
	}

	public void ButtonPressed()
	{
		// Only an earned trophy (as Start shows it) replays its ceremony.
		if (PlayerManager.FairyLevel > m_treasureID)
		{
			OnReplayCeremony(m_treasureID);
		}
	}

	private static void OnReplayCeremony(int ReplayFairyLevel)
	{
		// No replay from the friends dormitory at or above the maximum level. Unknown ceremony
		// types fall back to Room_LevelUp, and the PlayerPrefs keys are written before the scene
		// load.
		if (ReplayFairyLevel >= PlayerManager.MaxFairyLevel() && Helpers.GetCurrentAlfeaLocation() == eAlfeaLocation.FRIENDS_DORMITORY)
		{
			return;
		}
		gizmomoverotate.instance.Reset();
		PlayerPrefs.SetInt("ReplayLevelUp", 1);
		PlayerPrefs.SetString("ReplayLevelUpReturnScene", Application.loadedLevelName);
		PlayerPrefs.SetInt("ReplayLevelUpFairyLevel", ReplayFairyLevel);
		string location = "Room_LevelUp";
		switch (PlayerManager.GetLevelUpCeremonyType(ReplayFairyLevel))
		{
		case "Standard":
			location = "Room_LevelUp";
			break;
		case "BelievixWings":
			location = "Room_BelievixCeremony";
			break;
		case "BloomixWings":
			location = "Room_BloomixCeremony";
			break;
		}
		CastleManager.instance.OnGoToScene(location);
	}
}

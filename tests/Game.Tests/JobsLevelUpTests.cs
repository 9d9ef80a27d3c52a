using Xunit;

// Level up, treasure and ceremony replays, each from a save the test prepares: Ann of
// the Light house past the intro, 50 sapphires and 100 hearts, at the level and XP given, with
// the "pd" members given (a leading comma each).
public class JobsLevelUpTests : JobTest
{
	void Save(int level, int xp, string pd = "", params object[] more)
	{
		SetPrefs("playermanager16", "{\"pd\":{\"na\":\"Ann\",\"ho\":3,\"fl\":" + level + ",\"xp\":" + xp + ",\"cp\":50,\"cg\":100,\"lu\":39,\"cgs\":10,\"plv\":16382" + pd + "}}");
		SetPrefs(more);
	}

	// The level's errands done, so the level-up is ready (levels with no such errands need only the XP).
	const string Ready = ",\"inec\":1,\"itec\":1";
	// Faragonda's and the house fairy's words, then the popup.
	static readonly string[] Speeches = { "tap Bubble1", "wait 3", "tap Bubble2", "wait 3" };

	[Fact]
	public void LevellingUpGivesTheRewardsAndRoomsThenBackToTheCastle()
	{
		Save(1, 1000, Ready);
		string[] shows = Shows(PlayFrom("MainMenu", Cmds("wait 2", "show", "tap btnLevelUp", "wait 6", Speeches,
			"show", "tap btnPage1", "tap btnPage2", "tap btnPage2", "show", "tap btnPage3", "show", "tap btnPage3", "wait 2", "tap Bubble3",
			"wait 3", "tap btnShareClose", "wait 5", "show")));
		Assert.Contains("btnLevelUp", shows[1]);
		Assert.StartsWith("Room_LevelUp", shows[2]);
		Assert.Contains("txtInfoFairyLevel: \"2\"", shows[2]);
		Assert.Contains("txtRewardHearts: \"100\"", shows[2]);
		Assert.Contains("txtUnlock: \"New room open: Potions Lab\"", shows[3]);
		Assert.Contains("txtUnlock: \"New room open: Palladium's Lab\"", shows[4]);
		Assert.StartsWith("MainMenu", shows[5]);
		Assert.Contains("m_lblLvlText: \"2\"", shows[5]);
		Assert.Contains("m_lblHearts: \"200\"", shows[5]);
		Assert.Contains("guiPotionsLab", shows[5]);
		Assert.DoesNotContain("btnLevelUp", shows[5]);
	}

	// Level 5 brings the larger dorm (UNLOCK_LARGER_DORM_1), level 12 a dorm pack.
	[Fact]
	public void LargerDormAndNewPackPagesFollowTheRewards()
	{
		Save(4, 1000);
		string[] shows = Shows(PlayFrom("Room_LevelUp", Cmds("wait 5", Speeches, "tap btnPage1", "show", "tap btnPage2", "show")));
		Assert.Contains("sprCostume1: texture Costume1_Level5", shows[1]);
		Assert.Contains("txtUnlock: \"Your dorm room is bigger!\"", shows[2]);
		Assert.Contains("sprLocation: texture Location_Dorm01", shows[2]);
		Save(11, 1000);
		shows = Shows(PlayFrom("Room_LevelUp", Cmds("wait 5", Speeches, "tap btnPage1", "show")));
		Assert.Contains("txtUnlock: \"A new dorm pack is ready for you!\"", shows[1]);
		Assert.Contains("sprPack: texture Pack04", shows[1]);
	}

	// LEVELUP_CEREMONY_TYPE (BloomixWings at 19) names the scene, whose ceremony ends at the top
	// level in Faragonda's room; here the old HUD's level-up button starts it.
	[Fact]
	public void TheCeremonyTypeNamesTheSceneAndTheTopLevelEndsAtFaragonda()
	{
		Save(19, 1000);
		string[] shows = Shows(PlayFrom("AvatarCreator", "wait 3", "tap GuiConstantsCurrency/btnLevelUp", "wait 6", "show", "tap Bubble1", "wait 5", "tap Bubble2",
			"wait 3", "tap Bubble3", "wait 8", "touch 500 300", "wait 1", "tap btnShareClose", "wait 5", "show"));
		Assert.StartsWith("Room_BloomixCeremony", shows[1]);
		Assert.Contains("lblBubble: \"This is the greatest day of all, Ann.\"", shows[1]);
		Assert.StartsWith("Room_Faragonda", shows[2]);
		Assert.Contains("m_lblLvlText: \"20\"", shows[2]);
	}

	// Version 1.5 stops at level 20; a fairy at 1.3's top level (14) goes on from 0 XP, sent to Faragonda.
	[Fact]
	public void TheLevelCapComesFromTheVersionSettings()
	{
		Save(20, 1000);
		string[] shows = Shows(PlayFrom("MainMenu", "wait 2", "show"));
		Assert.Contains("m_lblLvlText: \"20\"", shows[1]);
		Assert.DoesNotContain("btnLevelUp", shows[1]);
		Save(14, 1000, "", "CurrentVersion", 1.3f);
		shows = Shows(Play("wait 1", "touch 500 300", "wait 1", "touch 500 300", "wait 5", "show"));
		Assert.StartsWith("Room_Faragonda", shows[1]);
		Assert.Contains("earn 1000 more experience", shows[1]);
	}

	// Level 1's treasure, on the castle map (location 14) and in the greenhouse (3).
	[Fact]
	public void TheTreasureIsFoundAndCollectedOnTheMapAndInARoom()
	{
		Save(1, 0, ",\"inec\":1,\"ita\":1,\"ctl\":14");
		string[] shows = Shows(PlayFrom("MainMenu", "wait 3", "show", "tap Treasure", "wait 1", "show"));
		Assert.Contains("pfbTreasureAlfea(Clone)/Chest: mesh", shows[1]);
		Assert.Contains("Treasure collected", shows[1]);
		Assert.DoesNotContain("Chest", shows[2]);
		Save(1, 0, ",\"inec\":1,\"ita\":1,\"ctl\":3");
		shows = Shows(PlayFrom("Room_Greenhouse", "wait 3", "show", "tap Chest", "show", "wait 1", "show"));
		Assert.Contains("Treasure/Chest: mesh", shows[1]);
		Assert.Contains("txtRising: \"Treasure!\"", shows[2]);
		Assert.Contains("Treasure collected", shows[2]);
		Assert.DoesNotContain("Chest", shows[3]);
		Assert.Contains("lblInfo: \"An errand is ready to collect!\"", shows[3]);
	}

	// From level 2 the treasure waits for the device check (CurrentTheme unset); past it in a save
	// of the test's own, it is there in the Potions Lab (11). The narrative errand collected in the
	// room where the new spot falls asks the same: none in Palladium's lab (12) at level 2, but at
	// level 1 in Herbology (8).
	[Fact]
	public void FromLevelTwoTheTreasureIsBehindTheDeviceCheck()
	{
		Save(2, 0, ",\"inec\":1,\"ita\":1,\"ctl\":11");
		Assert.DoesNotContain("Chest", Shows(PlayFrom("Room_PotionsLab", "wait 3", "show"))[1]);
		SetPrefs("CurrentTheme", 0);
		Assert.Contains("Treasure/Chest: mesh", Shows(PlayFrom("Room_PotionsLab", "wait 3", "show"))[1]);

		string[] collect = { "wait 2", "tap btnMenu", "wait 1", "tap btnQuestAction", "wait 1", "tap btnCollect", "wait 3", "show" };
		SetPrefs("CurrentTheme", 5, "playermanager16", "{\"inv\":[{\"id\":103,\"no\":1}],\"pd\":{\"na\":\"Ann\",\"ho\":1,\"fl\":2,\"plv\":6,\"lu\":16423,\"sk\":[]}}",
			"errandmanager16", ErrandsDone("13", "14"));
		Assert.DoesNotContain("Chest", Shows(PlayFrom("Room_PalladiumLab", collect))[1]);
		Assert.Contains("ctl\\u0022:12", Prefs());
		SetPrefs("playermanager16", "{\"inv\":[{\"id\":101,\"no\":1}],\"psl\":[{\"id\":1,\"lvl\":1}],\"pd\":{\"na\":\"Ann\",\"ho\":1,\"fl\":1,\"plv\":6,\"lu\":16423,\"sk\":[]}}",
			"errandmanager16", ErrandsDone("5", "6"));
		Assert.Contains("Treasure/Chest: mesh", Shows(PlayFrom("Room_Herbology", collect))[1]);
		Assert.Contains("ctl\\u0022:8", Prefs());
	}

	// Level 3's first trophy replays the ceremony of level 2 (the unearned fifth replays nothing): no
	// popup or rewards, back to the castle. The old diary's first treasure does the same; at level 11
	// the dorm's wings replay the Believix ceremony once their hint bubble has gone.
	[Fact]
	public void APastGraduationIsReplayedWithoutRewards()
	{
		Save(3, 200);
		string[] shows = Shows(PlayFrom("MainMenu", Cmds("wait 3", "tap btnTreasure", "wait 1", "tap btnTreasure5", "wait 6", "tap btnTreasure1", "wait 6", "show", Speeches,
			"wait 2", "show", "tap Bubble3", "wait 3", "tap btnShareClose", "wait 5", "show")));
		Assert.StartsWith("Room_LevelUp", shows[1]);
		Assert.Contains("lblBubble: \"Congratulations, Ann! You are now a level 2 fairy.\"", shows[1]);
		Assert.DoesNotContain("btnPage1", shows[2]);
		Assert.StartsWith("MainMenu", shows[3]);
		Assert.Contains("m_lblLvlText: \"3\"", shows[3]);
		Assert.Contains("m_lblHearts: \"100\"", shows[3]);
		shows = Shows(PlayFrom("MainMenu", "wait 1", "tap btnDiary", "wait 1", "tap rBtnTreasure", "tap sprTreasure1/btnReplay", "wait 6", "show"));
		Assert.Contains("lblBubble: \"Congratulations, Ann! You are now a level 2 fairy.\"", shows[1]);
		Save(11, 0);
		Assert.Contains("scene: Room_BelievixCeremony", PlayFrom("Room_Dorm", "wait 18", "tap Wings", "wait 3", "show"));
	}
}

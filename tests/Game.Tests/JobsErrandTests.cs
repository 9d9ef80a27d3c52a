using System.Linq;
using UnityEngine;
using Xunit;

// The errand jobs in both menus, the NGUI one (menu, quests page) and the old GUI's
// diary in the castle, and the rooms' cutscenes; each from a save the test prepares.
public class JobsErrandTests : JobTest
{
	// Ann at the level, her other player data (JSON members ending in a comma, "pd" members
	// starting with one) and her errands "id:state" (1 pending, 2 available, 3 ready, 4 completed;
	// the first of an id counts).
	void Save(int level, string parts, string pd, string errands, params object[] more)
	{
		SetPrefs("playermanager16", "{" + parts + "\"pd\":{\"na\":\"Ann\",\"ho\":1,\"fl\":" + level + ",\"plv\":6,\"lu\":16423,\"sk\":[]" + pd + "}}",
			"errandmanager16", "{\"pel\":[" + string.Join(",", errands.Split(',').DistinctBy(e => e.Split(':')[0]).Select(e => "{\"id\":" + e.Replace(":", ",\"st\":") + "}")) + "]}");
		SetPrefs(more);
	}

	const string Done = "1:4,2:4,3:4,4:4,5:4,6:4,7:4,8:4";

	// The errand of the NGUI list titled so, up to its action button's sprite.
	static string Entry(string shown, string title)
	{
		int i = shown.IndexOf("m_lblTitle: \"" + title + "\"");
		Assert.True(i >= 0, title);
		return shown.Substring(i, shown.IndexOf("m_imgActionType", i) - i + 40);
	}

	// A pending errand becomes available once the fairy has its level: in the menu's quests page
	// and in the diary; one of a higher level stays away.
	[Fact]
	public void ErrandListShowsPendingErrandsAtTheirLevel()
	{
		Save(1, "", "", "3:1,9:1," + Done);
		string log = PlayFrom("MainMenu", "wait 1", "tap btnMenu", "wait 3", "show", "tap btnDiary", "wait 1", "show");
		string[] shows = log.Split("scene: ");
		Assert.Contains("btn_go", Entry(shows[1], "Moonpetals for Flora"));
		Assert.Contains("lblInfo: \"New errand: Moonpetals for Flora\"", shows[1]);
		Assert.Contains("txtErrandTitle: \"Moonpetals for Flora\"", shows[2]);
		Assert.DoesNotContain("New Walls", log);
		Assert.DoesNotContain("Exception", log);
	}

	// An available errand's button, in the menu or the diary, sends the fairy where it is done:
	// the greenhouse for herbs.
	[Fact]
	public void GoToWhereAnErrandIsDone()
	{
		Save(1, "", "", "3:2," + Done);
		Assert.Contains("scene: Room_Greenhouse", PlayFrom("Room_Dorm", "wait 1", "tap btnMenu", "wait 1", "tap btnQuestAction", "wait 4", "show"));
		Assert.Contains("scene: Room_Greenhouse", PlayFrom("Room_Dorm", "wait 1", "tap btnDiary", "wait 1", "tap btnErrand", "wait 4", "show"));
	}

	// A narrative errand opens its story and plays the chapter's video; in the diary (level 3's
	// narrative task) the picture, then the story, then the goals.
	[Fact]
	public void ReadANarrativeErrandAndPlayItsVideo()
	{
		Save(3, "", "", "5:2,26:4," + Done);
		string log = PlayFrom("MainMenu", "wait 1", "tap btnMenu", "wait 1", "tap btnQuestAction", "wait 1", "show", "tap btnPlayVideo", "wait 1");
		Assert.Contains("pgNarrative/m_lblTitle: \"The First Lesson\"", log);
		Assert.Contains("pgNarrative/m_lblMainText: \"Welcome to Alfea, Ann. Show me what you have learned in the greenhouse.\"", log);
		Assert.Contains("YouTube video: http://videos.example/alfea/intro01", log);

		Save(3, "", "", "26:2,5:4");
		log = PlayFrom("MainMenu", "wait 1", "tap btnDiary", "wait 1", "tap btnErrand", "wait 1", "show", "tap btnPlayVideo", "tap btnGo", "wait 1", "show", "tap btnGo", "wait 1", "show");
		string[] shows = log.Split("scene: ");
		Assert.Contains("sprNarrativeBg: texture Errand0026", shows[1]);
		Assert.Contains("YouTube video: http://videos.example/alfea/intro03", log);
		Assert.Contains("txtDescription: \"Ann, the old door in my office will not open. Could you make me a key?\"", shows[2]);
		Assert.Contains("txtTitle: \"A Key for Faragonda\"", shows[3]);
		Assert.Contains("txtCondition01: \"Crystal Key\"", shows[3]);
		Assert.DoesNotContain("Exception", log);
	}

	// Each goal category met in the save (bed and desk placed, avatar item owned, herbs, skill,
	// clothes changed, friend added, treasure found) turns its errand ready to collect; so does the
	// avatar item bought in the boutique's clothes panel.
	[Fact]
	public void ErrandsOfEveryGoalCategoryBecomeReadyToCollect()
	{
		Save(2, "\"inv\":[{\"id\":101,\"no\":2}],\"pdil\":[{\"id\":301,\"no\":1},{\"id\":303,\"no\":1}],\"pail\":[{\"id\":\"FemaleTop11Style01\",\"type\":1,\"state\":6}],\"psl\":[{\"id\":1,\"lvl\":1}],",
			",\"ncc\":1,\"nfatfl\":1,\"itc\":1", "1:2,2:2,3:2,4:2,5:4,6:2,7:2,8:2,10:2");
		string log = PlayFrom("MainMenu", "wait 1", "tap btnMenu", "wait 1", "show");
		foreach (string title in new[] { "A Bed of Your Own", "A Place to Study", "Star Jacket", "Moonpetals for Flora", "Plant Lore", "New Look", "Make a Friend", "Hidden Treasure" })
			Assert.Contains("btn_collect", Entry(log, title));
		Assert.Contains("btn_go", Entry(log, "New Walls"));

		Save(2, "", ",\"cg\":300", "7:2," + Done);
		log = PlayFrom("AvatarCreator", "wait 4", "tap btnOpenCustomisation", "tap shopItemFemaleTop11Style01/btnBuyItem", "tap btnBuyConfirm", "wait 1",
			"tap btnMenu", "wait 1", "show");
		Assert.Contains("m_lblHearts: \"180\"", log);
		Assert.Contains("btn_collect", Entry(log, "Star Jacket"));
	}

	// A ready errand is collected in the menu (the complete popup) and in the diary (the reward
	// panel): the rewards are paid and the errands leave the list.
	[Fact]
	public void CompleteAnErrandAndTakeItsRewardsInBothMenus()
	{
		Save(1, "\"inv\":[{\"id\":101,\"no\":2}],\"psl\":[{\"id\":1,\"lvl\":1}],", "", "3:2,4:2,2:2," + Done);
		string log = PlayFrom("MainMenu", "wait 1", "tap btnMenu", "wait 1", "tap btnQuestAction", "wait 1", "show", "tap btnCollect", "wait 2",
			"tap btnDiary", "wait 1", "tap btnErrand", "wait 1", "show", "tap btnCollectReward", "wait 2", "show", "tap btnMenu", "wait 1", "show");
		string[] shows = log.Split("scene: ");
		Assert.Contains("pnlQuestComplete/m_lblQuestName: \"Moonpetals for Flora\"", shows[1]);
		Assert.Contains("containerErrandReward/txtErrandMsg: \"Well done, you learn fast!\"", shows[2]);
		Assert.Contains("m_lblHearts: \"60\"", shows[3]);
		Assert.Contains("m_lblTitle: \"New Look\"", shows[4]);
		Assert.DoesNotContain("Plant Lore", shows[4]);
		Assert.DoesNotContain("Exception", log);
	}

	// The last current errand collected in the menu: its entry leaves the quests page.
	[Fact]
	public void TheLastErrandCollectedLeavesTheQuestsPage()
	{
		Save(1, "\"inv\":[{\"id\":101,\"no\":2}],", "", "3:2," + Done);
		string log = PlayFrom("MainMenu", "wait 1", "tap btnMenu", "wait 1", "show", "tap btnQuestAction", "wait 1", "tap btnCollect", "wait 2", "tap btnMenu", "wait 1", "show");
		string[] shows = log.Split("scene: ");
		Assert.Contains("m_lblTitle: \"Moonpetals for Flora\"", shows[1]);
		Assert.DoesNotContain("Moonpetals for Flora", shows[2]);
	}

	// Completing a narrative errand, in the menu and in the diary, stores the errands on the server
	// (that one completed) under the name the game downloads them by.
	[Fact]
	public void NarrativeRewardsStoreTheErrandsOnTheServer()
	{
		Save(3, "\"inv\":[{\"id\":101,\"no\":1},{\"id\":107,\"no\":1}],\"psl\":[{\"id\":1,\"lvl\":1}],", "", "5:2,26:2," + Done);
		SignIn(Register("Ann"), "Ann");
		string log = PlayFrom("MainMenu", "wait 1", "tap btnMenu", "wait 1", "tap btnQuestAction", "wait 1", "show", "tap btnCollect", "wait 2");
		Assert.Contains("NarrativeRoot/pnlNarrative/lblNarrativeText: \"A fine start. A treasure is hidden in the castle for you to find.\"", log);
		string state = ServerFile();
		Assert.Contains("\"errandManager16\"", state);
		Assert.DoesNotContain("\"errandManager\"", state);
		Assert.Contains("\"id\":5,\"st\":4", state.Replace(" ", "").Replace("\n", ""));

		log = PlayFrom("MainMenu", "wait 1", "tap btnDiary", "wait 1", "tap btnErrand", "wait 1", "show", "tap btnCollectStory", "wait 2");
		Assert.Contains("containerNarrativeReward/txtTitle: \"Chapter 3 completed!\"", log);
		state = ServerFile().Replace(" ", "").Replace("\n", "");
		Assert.Contains("\"id\":26,\"st\":4", state);
		Assert.DoesNotContain("Exception", log);
	}

	// Faragonda's first welcome (cutscene): bubbles that wait for a tap, her errands added, the
	// dorm, boutique and castle unlocked, the HUD shown, then a loop (register, GoTo) waiting for
	// the quests page to open.
	[Fact]
	public void FaragondasWelcomeAddsErrandsAndUnlocksRooms()
	{
		// A new fairy (level 0, no room visited, the first rooms open) whose first errands are hidden.
		SetPrefs("playermanager16", "{\"pd\":{\"na\":\"Ann\",\"ho\":1,\"fl\":0,\"lu\":3,\"sk\":[]}}", "errandmanager16", "{\"pel\":[{\"id\":1,\"st\":0},{\"id\":2,\"st\":0}]}");
		string log = PlayFrom("Room_Faragonda", "wait 1", "show", "tap Talk", "wait 1", "tap Talk", "wait 1", "tap btnMenu", "wait 3", "show");
		string[] shows = log.Split("scene: ");
		Assert.Contains("Talk/lblBubble: \"Welcome to my office, Ann. From today Alfea is your home.\"", shows[1]);
		Assert.DoesNotContain("UI_Hud/btnMenu", shows[1]);
		Assert.Contains("lblInfo: \"New errand: A Bed of Your Own\"", shows[2]);
		Assert.Contains("m_lblTitle: \"New Look\"", shows[2]);
		Assert.Contains("Talk/lblBubble: \"Well done! Finish errands to earn hearts, sapphires and experience.\"", shows[2]);
		Assert.Contains("lu\\u0022:16423", Prefs());
	}

	// Bloom's dorm (cutscene): the like button it creates takes a tap; her thanks replace the
	// welcome and the button is gone.
	[Fact]
	public void BloomsDormLikeButtonIsCreatedTappedAndGone()
	{
		Save(1, "", "", Done);
		string log = PlayFrom("Room_Bloom", "wait 2", "show", "tap LikeRoom", "wait 2", "show", "tap LikeRoom");
		string[] shows = log.Split("scene: ");
		Assert.Contains("Talk/lblBubble: \"Welcome to my room, Ann! Tap the heart if you like it.\"", shows[1]);
		Assert.Contains("Talk/lblBubble: \"Thank you! I'm so glad you like it.\"", shows[2]);
		Assert.EndsWith("tap: no active object or button named LikeRoom", log.TrimEnd());
	}
}

// In-process: the cutscene language, where the room's characters can be watched, and the errand
// rules under the jobs.
public class JobsErrandCutsceneTests : GameTest
{
	// Bloom's walk runs in a thread of its own (Label, GoTo, Wait) while the main thread waits for
	// the room to be liked. A fairy past the intro keeps her later stage.
	[Fact]
	public void AThreadWalksBloomWhileTheMainThreadWaits()
	{
		Load("Room_Bloom", "{\"pd\":{\"na\":\"Ann\",\"ho\":1,\"fl\":1,\"cgs\":10,\"plv\":6,\"lu\":16423,\"sk\":[]}}");
		Assert.Equal(eGameStageWelcome.VISITED_DORM_4, PlayerManager.CurrentGameStage);
		Host.Run(3f);
		Transform bloom = GameObject.Find("Bloom").transform;
		Assert.True(Vector3.Distance(bloom.position, new Vector3(1f, 0.25f, -1f)) < 0.1f);
		Assert.Equal("Welcome to my room, Ann! Tap the heart if you like it.", GameObject.Find("Talk/lblBubble").GetComponent<UILabel>().text);
		Host.Run(6f);
		Assert.True(Vector3.Distance(bloom.position, new Vector3(3f, 0.25f, -3f)) < 0.1f);
		// The welcome's 6 seconds are over.
		Assert.Null(GameObject.Find("Talk"));
	}

	// The rules under the jobs: a ready errand falls back when its goal is lost; a completed one
	// pays, and the errand it unlocks waits (pending) until the fairy reaches its level.
	[Fact]
	public void ErrandsFallBackPayAndUnlockByLevel()
	{
		PlayerPrefs.SetString("playermanager16", "{\"inv\":[{\"id\":101,\"no\":2}],\"pd\":{\"na\":\"Ann\",\"fl\":0,\"sk\":[]}}");
		PlayerPrefs.SetString("errandmanager16", "{\"pel\":[{\"id\":1,\"st\":2},{\"id\":3,\"st\":2}]}");
		PlayerManager.LoadPlayerData();
		ErrandManager.LoadPlayerData();
		Assert.Equal(Errand.eState.READY_TO_COLLECT, ErrandManager.GetErrandState("ERND_0003"));
		PlayerManager.UseInventoryItem("Herb01", 1, false);
		Assert.Equal(Errand.eState.AVAILABLE, ErrandManager.GetErrandState("ERND_0003"));

		ErrandManager.OnErrandCompletedEvent("ERND_0001");
		Assert.Equal(20, PlayerManager.CurrencyInGame);
		Assert.Equal(Errand.eState.COMPLETED, ErrandManager.GetErrandState("ERND_0001"));
		Assert.Equal(Errand.eState.PENDING, ErrandManager.GetErrandState("ERND_0003"));
		Assert.DoesNotContain(ErrandManager.GetCurrentErrandDataList(), e => e.id == "ERND_0003");
		PlayerManager.UpdateFairyLevel(1, false);
		Assert.Contains(ErrandManager.GetCurrentErrandDataList(), e => e.id == "ERND_0003" && e.state == Errand.eState.AVAILABLE);
	}
}

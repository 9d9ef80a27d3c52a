using System.Collections.Generic;
using System.Text.Json;
using Xunit;

// The story, diary, bag and profile jobs in the castle, through the NGUI menu and the
// old GUI's diary and club, from a save the test prepares.
public class JobsStoryTests : JobTest
{
	// Ann at level 3 with 50 hearts, three Moonpetals (cost 20) and a Crystal Key (cost 80), her
	// skills, and the story chapters read so far: prologue, Faragonda, Bloom, chapter 1 start and
	// end, chapter 4 (listed in that order after the prologue; chapter 4 has no video).
	void Save(string skills = "")
	{
		SetPrefs("playermanager16", "{\"inv\":[{\"id\":101,\"no\":3},{\"id\":107,\"no\":1}],\"psl\":[" + skills + "],\"pd\":{\"na\":\"Ann\",\"ho\":1,\"fl\":3,\"cg\":50,\"plv\":6,\"lu\":16423,\"sk\":[1,2,3,7,8,13]}}");
	}

	// The menu's story page opens a chapter and goes back; the diary's story tab opens one and
	// steps to the next and back.
	[Fact]
	public void ReadStoryChaptersInBothMenus()
	{
		Save();
		string[] shows = PlayFrom("MainMenu", "wait 1", "tap btnMenu", "wait 1", "tap tabStory", "wait 1", "tap btnReadStory#3", "wait 1", "show",
			"tap btnStoryBack", "wait 1", "show", "tap imgMenuUnderlay", "wait 1",
			"tap btnDiary", "wait 1", "tap rBtnStory", "show", "tap btnStoryClip#3", "show", "tap btnNextClip", "show", "tap btnPreviousClip", "show").Split("scene: ");
		Assert.Contains("pgStoryDetail/m_lblStoryTitle: \"Chapter 1\"", shows[1]);
		Assert.Contains("pgStoryDetail/m_lblStoryText: \"Chapter 1 begins.\"", shows[1]);
		Assert.Contains("pgStory/pnlStoryList/pfbStoryEntry(Clone)/m_lblTitle: \"Meeting Bloom\"", shows[2]);
		Assert.DoesNotContain("pgStoryDetail", shows[2]);
		Assert.Contains("StoryListElements/scrollListStoryClips/pfbStoryListClip(Clone)/txtTitle: \"Chapter 1 ends\"", shows[3]);
		Assert.Contains("txtIntro: \"Dear diary, my name is Ann and it is ", shows[3]);
		Assert.Contains("StoryClipElements/txtTitleClip: \"Chapter 1\"", shows[4]);
		Assert.Contains("pfbStoryClipText(Clone)/txtClip: \"Chapter 1 begins.", shows[4]);
		Assert.Contains("txtTitleClip: \"Chapter 1 ends\"", shows[5]);
		Assert.Contains("txtTitleClip: \"Chapter 1\"", shows[6]);
		Assert.DoesNotContain("Exception", shows[6]);
	}

	// A chapter's video plays (two '#' in its title: the level's intro, three: its outro) in both
	// menus; one without a video shows the menu's message or the diary's video-failed panel.
	[Fact]
	public void WatchAChapterVideoOrSeeItFail()
	{
		Save();
		string log = PlayFrom("MainMenu", "wait 1", "tap btnMenu", "wait 1", "tap tabStory", "wait 1", "tap btnPlayMovie#1", "wait 1", "tap btnPlayMovie#3", "wait 1", "show",
			"tap btnOk", "tap imgMenuUnderlay", "wait 1", "tap btnDiary", "wait 1", "tap rBtnStory", "tap btnStoryClip#4", "tap StoryClipElements/btnPlayVideo", "wait 1",
			"tap btnNextClip", "tap StoryClipElements/btnPlayVideo", "wait 1", "show", "tap btnCloseVideoFail", "show");
		string[] shows = log.Split("scene: ");
		Assert.Contains("YouTube video: http://videos.example/alfea/intro01 (medium)", log);
		Assert.Contains("pgStory/pfbPopupMessage(Clone)/lblText: \"The video could not be played.\"", shows[1]);
		Assert.Contains("YouTube video: http://videos.example/alfea/outro01 (medium)", log);
		Assert.DoesNotContain("alfea/intro04", log);
		Assert.Contains("txtTitleClip: \"Chapter 4\"", shows[2]);
		Assert.Contains("PopupDiary/containerVideoFail/btnCloseVideoFail", shows[2]);
		Assert.DoesNotContain("containerVideoFail", shows[3]);
	}

	// The diary opens on its errands tab with badges for the new errands and story chapters
	// (arrived at this level); opening the story tab clears them, and the diary opened again
	// shows none. The treasure tab shows the treasures found (one fewer than the level).
	[Fact]
	public void DiaryTabsAndTheirBadgesClearAsTheyAreSeen()
	{
		Save();
		string[] shows = PlayFrom("MainMenu", "wait 1", "tap btnDiary", "wait 1", "show", "tap rBtnStory", "show", "tap rBtnTreasure", "show",
			"tap btnCloseDiary", "wait 1", "tap btnDiary", "wait 1", "show").Split("scene: ");
		Assert.Contains("RadioButtons/rBtnErrands: radio on", shows[1]);
		Assert.Contains("rBtnErrands/guiIconNewErrand", shows[1]);
		Assert.Contains("rBtnStory/guiIconNewStory", shows[1]);
		Assert.Contains("txtErrandTitle: \"The First Lesson\"", shows[1]);
		Assert.DoesNotContain("guiIcon", shows[2]);
		Assert.Contains("guiMyStory/StoryListElements", shows[2]);
		Assert.DoesNotContain("guiErrands", shows[2]);
		Assert.Contains("guiTreasure/sprTreasure2: anim 2", shows[3]);
		Assert.Contains("guiTreasure/sprTreasure3: anim 0", shows[3]);
		Assert.DoesNotContain("guiIcon", shows[4]);
		Assert.Contains("guiErrands", shows[4]);
	}

	// The bag in the menu, and the diary's inventory tab: all the kinds, then one kind.
	[Fact]
	public void SeeTheBagInBothMenus()
	{
		Save();
		string[] shows = PlayFrom("MainMenu", "wait 1", "tap btnMenu", "wait 1", "tap tabBag", "wait 1", "show", "tap imgMenuUnderlay", "wait 1",
			"tap btnDiary", "wait 1", "tap rBtnInventory", "show", "tap rBtnArtifact", "show").Split("scene: ");
		Assert.Contains("pgBag/pnlBagView/pfbBagItem(Clone)/m_lblItemName: \"MOONPETAL\"", shows[1]);
		Assert.Contains("pgBag/pnlBagView/pfbBagItem(Clone)/m_lblQuantity: \"3\"", shows[1]);
		Assert.Contains("pgBag/pnlBagView/pfbBagItem(Clone)/m_lblItemName: \"CRYSTAL KEY\"", shows[1]);
		Assert.Contains("scrollListItems/pfbInventoryItem(Clone)/txtItemName: \"Moonpetal\"", shows[2]);
		Assert.Contains("scrollListItems/pfbInventoryItem(Clone)/txtItemQty: \"3\"", shows[2]);
		Assert.Contains("scrollListItems/pfbInventoryItem(Clone)/txtItemName: \"Crystal Key\"", shows[2]);
		Assert.DoesNotContain("guiInventory/txtDescription: \"Everything", shows[2]);
		Assert.DoesNotContain("Moonpetal", shows[3]);
		Assert.Contains("txtItemName: \"Crystal Key\"", shows[3]);
	}

	// Selling takes the items from the bag and pays a tenth of their cost each in hearts, kept in
	// the save; the quantity chosen for one item is not carried to the next (one Crystal Key is
	// sold, not three).
	[Fact]
	public void SellItemsForHearts()
	{
		Save();
		string[] shows = PlayFrom("MainMenu", "wait 1", "tap btnMenu", "wait 1", "tap tabBag", "wait 1", "tap btnSell#1", "wait 1",
			"tap btnSellMore", "tap btnSellMore", "tap btnSellMore", "show", "tap btnSellBack", "tap btnSell#2", "tap btnSellConfirm", "wait 1", "show",
			"tap btnSell#1", "tap btnSellMore", "tap btnSellMore", "tap btnSellConfirm", "wait 1", "show").Split("scene: ");
		Assert.Contains("pnlSellItem/m_lblQuantity: \"3\"", shows[1]);
		Assert.Contains("pnlSellItem/m_lblItemValue: \"6\"", shows[1]);
		Assert.Contains("m_lblHearts: \"58\"", shows[2]);
		Assert.Contains("pfbBagItem(Clone)/m_lblQuantity: \"3\"", shows[2]);
		Assert.DoesNotContain("CRYSTAL KEY", shows[2]);
		Assert.DoesNotContain("pnlSellItem", shows[2]);
		Assert.Contains("m_lblHearts: \"64\"", shows[3]);
		Assert.DoesNotContain("pfbBagItem", shows[3]);
		string saved = JsonSerializer.Deserialize<Dictionary<string, string[]>>(Prefs())["playermanager16"][1];
		Assert.Contains("\"inv\":[]", saved);
		Assert.Contains("\"cg\":64,", saved);
	}

	// The club opens on the fairy's own profile: her name, level and the share of skills learnt.
	[Fact]
	public void SeeTheOwnProfile()
	{
		Save("{\"id\":1,\"lvl\":4},{\"id\":3,\"lvl\":4}");
		string shown = PlayFrom("MainMenu", "wait 1", "tap btnMenuRollout", "wait 1", "tap btnMyClub", "wait 2", "show");
		Assert.Contains("guiMyProfile/txtPlayerName: \"Ann\"", shown);
		Assert.Contains("guiMyProfile/txtFairyLevel: \"Level 3 fairy\"", shown);
		Assert.Contains("guiMyProfile/txtSkillsPercent: \"10%\"", shown);
		Assert.Contains("guiMyProfile/btnGoToDorm", shown);
	}
}

// The start's scene table: the old GUI diary's tabs (errands, treasure, story, inventory) with their
// new-item badges, the treasure page (a treasure replays its ceremony), the story and inventory
// pages, and the video-failed panel's close button.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The order fixes each tab's index: CategorySelected gets it as its parameter, and the badges
	/// below pick their tabs by it (0 Errands, 1 Treasure, 2 Story, 3 Inventory), so reordering
	/// this array moves badges onto other tabs.
	/// </summary>
	static readonly string[] DiaryTabs = { "Errands", "Treasure", "Story", "Inventory" };
	/// <summary>
	/// Each entry's index is what ItemTypeSelected receives, e.g. "All" passes 4.
	/// </summary>
	static readonly string[] InventoryTabs = { "Herb", "Potion", "Spell", "Artifact", "All" };

	// Each page wakes when the diary first shows it.
	static void DiaryPages(PopupDiary diary, GameObject c)
	{
		GameObject tabs = Go("RadioButtons", c);
		GameObject[] tab = new GameObject[DiaryTabs.Length];
		for (int i = 0; i < DiaryTabs.Length; i++)
			tab[i] = EzRadio(tabs, "rBtn" + DiaryTabs[i], 9, diary, "CategorySelected", i).gameObject;
		diary.guiIconNewErrand = Badge(tab[0], "guiIconNewErrand");
		diary.guiIconCompletedErrand = Badge(tab[0], "guiIconCompletedErrand");
		diary.guiIconNewTreasure = Badge(tab[1], "guiIconNewTreasure");
		diary.guiIconNewStory = Badge(tab[2], "guiIconNewStory");
		diary.guiIconNewInventory = Badge(tab[3], "guiIconNewInventory");

		// Each page starts inactive.
		diary.guiTreasure = Go("guiTreasure", c, false);
		diary.popupTreasure = diary.guiTreasure.AddComponent<PopupTreasure>();
		diary.popupTreasure.treasures = new PackedSprite[9];
		for (int i = 0; i < 9; i++)
		{
			diary.popupTreasure.treasures[i] = Add<PackedSprite>("sprTreasure" + (i + 1), diary.guiTreasure);
			// Treasures count from 1: slot i is named sprTreasure(i + 1) and its replay button
			// passes i + 1, so slot 0 replays treasure 1.
			EzBtn(diary.popupTreasure.treasures[i].gameObject, "btnReplay", diary.popupTreasure, "OnTreasurePressed", i + 1);
		}

		diary.guiMyStory = Go("guiMyStory", c, false);
		PopupMyStory story = diary.popupMyStory = diary.guiMyStory.AddComponent<PopupMyStory>();
		// Row registers a factory under "Scenes/pfbStoryListClipDiary" that builds the row on the
		// Diary layer, then loads it through that path.
		story.pfbStoryListClip = Row("pfbStoryListClip", "Diary", r =>
		{
			ScrollListMyStoryItem m = Add<ScrollListMyStoryItem>("Manager", r);
			Add<SpriteText>("txtTitle", r);
			Add<SimpleSprite>("sprImage", r);
			EzBtn(r, "btnStoryClip", m, "OnSelectedEvent");
		});
		// The trailing true makes this a text row, built as a UIListItem.
		story.pfbStoryClipTitle = Row("pfbStoryClipText", "Diary", r => Add<SpriteText>("txtClip", r), true);
		GameObject list = Go("StoryListElements", diary.guiMyStory);
		Add<EMS_UIScrollList>("scrollListStoryClips", list);
		Add<SpriteText>("txtIntro", list);
		GameObject clip = Go("StoryClipElements", diary.guiMyStory);
		Add<EMS_UIScrollList>("scrollListClipText", clip);
		Add<SpriteText>("txtTitleClip", clip);
		Add<SimpleSprite>("sprImageClip", clip);
		// With no target and no method, this button calls nothing itself; PopupBtnPlayVideo gets a
		// reference to it.
		UIEZButton play = EzBtn(clip, "btnPlayVideo", null, null);
		play.gameObject.AddComponent<PopupBtnPlayVideo>().btnPlayVideo = play;
		EzBtn(clip, "btnPreviousClip", story, "OnPreviousClipEvent");
		EzBtn(clip, "btnNextClip", story, "OnNextClipEvent");
		EzBtn(clip, "btnStoryList", story, "OnShowListViewEvent");

		diary.guiInventory = Go("guiInventory", c, false);
		PopupInventory inv = diary.popupInventory = diary.guiInventory.AddComponent<PopupInventory>();
		inv.pfbInventoryItem = Row("pfbInventoryItem", "Diary", r =>
		{
			Add<ScrollListInventoryItem>("Manager", r);
			Add<SpriteText>("txtItemName", r);
			Add<SpriteText>("txtItemQty", r);
			Add<SimpleSprite>("sprItemIcon", r);
		});
		Add<EMS_UIScrollList>("scrollListItems", diary.guiInventory);
		GameObject kinds = Go("RadioButtons", diary.guiInventory);
		for (int i = 0; i < InventoryTabs.Length; i++)
			EzRadio(kinds, "rBtn" + InventoryTabs[i], 10, inv, "ItemTypeSelected", i);
		Add<SpriteText>("txtDescription", diary.guiInventory);

		// containerVideoFail and popupVideoFail are read from the diary here and not set, so they
		// must be assigned before this runs.
		EzBtn(diary.containerVideoFail, "btnCloseVideoFail", diary.popupVideoFail, "OnTapOutsidePanelEvent");
	}

	// A badge on a tab, hidden until there is something new behind it (the first frame of its sprite).
	static GameObject Badge(GameObject tab, string name)
	{
		// Created inactive, so the badge shows only once something turns it on.
		PackedSprite s = Add<PackedSprite>(name, tab, false);
		s.curAnim = 0;
		return s.gameObject;
	}
}

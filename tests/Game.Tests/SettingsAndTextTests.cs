/*
 * Calls the static settings, text, profanity, avatar item, dorm item and Utils lookups directly
 * and pins down their fallbacks. A setting for a level comes from that level's row, else from the
 * all-levels value, else from the given default, with a null or missing default giving "". Text
 * lookups return the key when no text exists. The Utils checks cover Find's depth-first order and
 * its handling of inactive objects, and the round trip between inventory types and categories.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The settings, text, profanity and item managers that read their data.
public class SettingsAndTextTests : GameTest
{
	[Fact]
	public void SettingsTakeTheLevelsValueElseTheAllLevelsValueElseTheDefault()
	{
		Assert.Equal("Standard", SettingsManager.GetSettingsItem("LEVELUP_CEREMONY_TYPE"));
		Assert.Equal("BelievixWings", SettingsManager.GetSettingsItem("LEVELUP_CEREMONY_TYPE", 10));
		// Level 11 has no value of its own, so the all-levels value wins over the default "x".
		Assert.Equal("Standard", SettingsManager.GetSettingsItem("LEVELUP_CEREMONY_TYPE", 11, "x"));
		Assert.Equal("http://videos.example/alfea/intro00", SettingsManager.GetSettingsItem("CHAPTER_INTRO", 0));
		// A value spread over several lines keeps its newline separators.
		Assert.Equal("1.3=14\n1.4=17\n1.5=20", SettingsManager.GetSettingsItem("VERSION_MAX_FAIRYLEVELS"));
		Assert.Equal("7", SettingsManager.GetSettingsItem("NO_SUCH_SETTING", 3, "7"));
		Assert.Equal("", SettingsManager.GetSettingsItem("NO_SUCH_SETTING", 3, null));
		Assert.Equal("", SettingsManager.GetSettingsItem("NO_SUCH_SETTING", 3));
	}

	[Fact]
	public void TextsAnswerTheKeyWhenMissingAndListFriendMessagesInOrder()
	{
		Assert.Equal("Welcome to Alfea, the school for fairies!", TextManager.GetText("ALFEA_INTRO_1"));
		Assert.StartsWith("Dear diary, my name is (Player)", TextManager.GetText("MST_PROL_TEXT"));
		Assert.Equal("NO_SUCH_KEY", TextManager.GetText("NO_SUCH_KEY"));
		// A null key returns null rather than itself.
		Assert.Null(TextManager.GetText(null));

		List<string> keys = TextManager.GetFriendMessageKeys();
		// Friend message keys come back in their numbered order.
		Assert.Equal("MSG_FRIEND_01", keys[0]);
		Assert.Equal("MSG_FRIEND_02", keys[1]);
		Assert.All(keys, k => Assert.StartsWith("MSG_FRIEND_", k));
	}

	[Fact]
	public void ProfanityMatchesAListedWordAnywhereInAnyCase()
	{
		// Matches a listed word inside a longer string, whatever its case.
		Assert.True(ProfanityFilter.DoesStringContainBadWords("xxShItxx"));
		Assert.True(ProfanityFilter.DoesStringContainBadWords("WANK"));
		Assert.False(ProfanityFilter.DoesStringContainBadWords("Bloom Fairy"));
	}

	[Fact]
	public void ItemLookupsFollowTheSheets()
	{
		List<AvatarItemData> owned = AvatarItemsManager.GetItemsOwned();
		Assert.Contains(owned, i => i.id == "FemaleSkinStyle01");
		// Every item returned by GetItemsOwned has the OWNED state.
		Assert.All(owned, i => Assert.Equal(eItemState.OWNED, i.state));
		AvatarItemData top = Assert.Single(AvatarItemsManager.GetItemsByStylePackId("Pack01"));
		Assert.Equal("FemaleTop12Style01", top.id);
		Assert.Equal(eBodyCategory.HAIR, AvatarItemsManager.GetItemCategory("FemaleHair11Style01"));
		// An unknown item id gives the NULL category instead of throwing.
		Assert.Equal(eBodyCategory.NULL, AvatarItemsManager.GetItemCategory("NoSuchItem"));
		AvatarItemData watch = AvatarItemsManager.GetAvatarItemByIconName("IconWatchRightStyle01");
		Assert.Equal(new object[] { "WatchStyle01R", eBodyCategory.WATCH, 60, 0, 1 }, new object[] { watch.id, watch.type, watch.costInGame, watch.costPremium, watch.fairyLevelRequired });
		Assert.Null(AvatarItemsManager.GetAvatarItemByIconName("NoSuchIcon"));

		Assert.Equal("DORM_CATEGORY_Rugs", DormItemsManager.GetItemCategory("Rug02"));
		// Both an item name and the category name itself resolve to the same category key.
		Assert.Equal("DORM_CATEGORY_Rugs", DormItemsManager.GetItemCategory("Rugs"));
	}

	[Fact]
	public void FindSearchesDepthFirstAndSkipsInactiveUnlessAsked()
	{
		GameObject root = new GameObject("root"), a = new GameObject("a"), deep = new GameObject("T"), near = new GameObject("T"), hidden = new GameObject("H");
		a.transform.parent = root.transform;
		deep.transform.parent = a.transform;
		near.transform.parent = root.transform;
		hidden.transform.parent = deep.transform;
		// The search descends into a's subtree before it reaches near, a later child of root, so
		// the deeper "T" is found first.
		Assert.Same(deep, Utils.Find(root, "T"));

		deep.SetActive(false);
		Assert.Same(near, Utils.Find(root, "T"));
		Assert.Null(Utils.Find(root, "H"));
		// Without the flag, the inactive deep is passed over, and so is hidden beneath it. With
		// true, both are searched.
		Assert.Same(hidden, Utils.Find(root, "H", true));

		foreach (eInventoryItemType t in new[] { eInventoryItemType.HERB, eInventoryItemType.POTION, eInventoryItemType.SPELL, eInventoryItemType.ARTIFACT, eInventoryItemType.NULL })
			Assert.Equal(t, Utils.getInventoryItemTypeFromCategory(Utils.getCategoryFromInventoryItemType(t)));
		Assert.Equal(Category.Spell, Utils.getCategoryFromInventoryItemType(eInventoryItemType.SPELL));
	}
}

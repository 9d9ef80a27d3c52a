using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Step 5: the sheet reader and the settings, text, profanity and item managers that read their data.
public class SettingsAndTextTests : GameTest
{
	const string Head = "<?xml version=\"1.0\"?>\n<Workbook>\n<Worksheet ss:Name=\"T\">\n<Table>\n<Row/>\n<Row/>\n<Row/>\n<Row/>\n"
		+ "<Row><Cell><Data ss:Type=\"String\">HEAD</Data></Cell><Cell><Data ss:Type=\"String\">a</Data></Cell></Row>\n";

	static string Row(params string[] cells)
	{
		string s = "<Row>\n";
		foreach (string c in cells)
			s += (c == null ? "<Cell/>" : "<Cell><Data ss:Type=\"String\">" + c + "</Data></Cell>") + "\n";
		return s + "</Row>\n";
	}

	// SheetReader is internal to Game.dll and the managers keep what they read, so a fresh read goes to it directly.
	static List<string[]> Read(string name, string resourcePath, int numCells)
	{
		MethodInfo m = typeof(SettingsManager).Assembly.GetType("SheetReader").GetMethod("ReadRows", BindingFlags.NonPublic | BindingFlags.Static);
		return (List<string[]>)m.Invoke(null, new object[] { name, resourcePath, numCells });
	}

	[Fact]
	public void SheetReaderSkipsHeadersKeepsEmptyCellsDecodesAndStopsAtTableEnd()
	{
		File.WriteAllText(Path.Combine(DataDir, "Sheet.txt"), Head
			+ Row("K1", null, "x &amp;lt; y&#10;&quot;z&quot; &apos;&gt;")
			+ Row(null, "SKIPPED", "SKIPPED")
			+ Row("K2", "2", "3")
			+ "</Table>\n" + Row("AFTER", "1", "2"));
		PlayerPrefs.SetInt("UseLocalSpreadsheets", 1);

		List<string[]> rows = Read("Sheet", "Settings/Settings", 3);
		Assert.Equal(2, rows.Count);
		Assert.Equal(new[] { "K1", "", "x &lt; y\n\"z\" '>" }, rows[0]);
		Assert.Equal(new[] { "K2", "2", "3" }, rows[1]);
	}

	[Fact]
	public void SheetReaderTakesTheLocalFileOnlyWhileAskedAndFallsBackToResources()
	{
		File.WriteAllText(Path.Combine(DataDir, "Sheet.txt"), Head + Row("LOCAL", "1"));
		Assert.Equal("CURRENT_VERSION", Read("Sheet", "Settings/Settings", 2)[0][0]);

		PlayerPrefs.SetInt("UseLocalSpreadsheets", 1);
		Assert.Equal("LOCAL", Read("Sheet", "Settings/Settings", 2)[0][0]);

		File.Delete(Path.Combine(DataDir, "Sheet.txt"));
		Assert.Equal(new[] { "CURRENT_VERSION", "-1" }, Read("Sheet", "Settings/Settings", 2)[0]);
		Assert.False(PlayerPrefs.HasKey("UseLocalSpreadsheets"));

		Assert.Empty(Read("NoSuch", "NoSuch/NoSuch", 2));
	}

	[Fact]
	public void SettingsTakeTheLevelsValueElseTheAllLevelsValueElseTheDefault()
	{
		Assert.Equal("Standard", SettingsManager.GetSettingsItem("LEVELUP_CEREMONY_TYPE"));
		Assert.Equal("BelievixWings", SettingsManager.GetSettingsItem("LEVELUP_CEREMONY_TYPE", 10));
		Assert.Equal("Standard", SettingsManager.GetSettingsItem("LEVELUP_CEREMONY_TYPE", 11, "x"));
		Assert.Equal("http://videos.example/alfea/intro00", SettingsManager.GetSettingsItem("CHAPTER_INTRO", 0));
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
		Assert.Null(TextManager.GetText(null));

		List<string> keys = TextManager.GetFriendMessageKeys();
		Assert.Equal("MSG_FRIEND_01", keys[0]);
		Assert.Equal("MSG_FRIEND_02", keys[1]);
		Assert.All(keys, k => Assert.StartsWith("MSG_FRIEND_", k));
	}

	[Fact]
	public void TextsReadTheDeviceLanguagesSheetElseEnglish()
	{
		Application.systemLanguage = SystemLanguage.Russian;
		Assert.Equal("ru", PreHelpers.GetLanguageCode());
		Application.systemLanguage = SystemLanguage.German;
		Assert.Equal("en", PreHelpers.GetLanguageCode());

		// Italian: a local Localisations_IT sheet, and no MyStory_IT anywhere
		Application.systemLanguage = SystemLanguage.Italian;
		File.WriteAllText(Path.Combine(DataDir, "Localisations_IT.txt"), Head + Row("ALFEA_INTRO_1", "Benvenuta"));
		PlayerPrefs.SetInt("UseLocalSpreadsheets", 1);
		try
		{
			ForgetTexts();
			Assert.Equal("Benvenuta", TextManager.GetText("ALFEA_INTRO_1"));
			Assert.StartsWith("Dear diary", TextManager.GetText("MST_PROL_TEXT"));
		}
		finally
		{
			Application.systemLanguage = SystemLanguage.English;
			ForgetTexts();
		}
	}

	// TextManager loads once per process; this drops what it holds so the next use loads again.
	static void ForgetTexts()
	{
		TextManager.GetFriendMessageKeys().Clear();
		typeof(TextManager).GetField("texts", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	[Fact]
	public void ProfanityMatchesAListedWordAnywhereInAnyCase()
	{
		Assert.True(ProfanityFilter.DoesStringContainBadWords("xxShItxx"));
		Assert.True(ProfanityFilter.DoesStringContainBadWords("WANK"));
		Assert.False(ProfanityFilter.DoesStringContainBadWords("Bloom Fairy"));
	}

	[Fact]
	public void ItemLookupsFollowTheSheets()
	{
		List<AvatarItemData> owned = AvatarItemsManager.GetItemsOwned();
		Assert.Contains(owned, i => i.id == "FemaleSkinStyle01");
		Assert.All(owned, i => Assert.Equal(eItemState.OWNED, i.state));
		AvatarItemData top = Assert.Single(AvatarItemsManager.GetItemsByStylePackId("Pack01"));
		Assert.Equal("FemaleTop12Style01", top.id);
		Assert.Equal(eBodyCategory.HAIR, AvatarItemsManager.GetItemCategory("FemaleHair11Style01"));
		Assert.Equal(eBodyCategory.NULL, AvatarItemsManager.GetItemCategory("NoSuchItem"));
		AvatarItemData watch = AvatarItemsManager.GetAvatarItemByIconName("IconWatchRightStyle01");
		Assert.Equal(new object[] { "WatchStyle01R", eBodyCategory.WATCH, 60, 0, 1 }, new object[] { watch.id, watch.type, watch.costInGame, watch.costPremium, watch.fairyLevelRequired });
		Assert.Null(AvatarItemsManager.GetAvatarItemByIconName("NoSuchIcon"));

		Assert.Equal("DORM_CATEGORY_Rugs", DormItemsManager.GetItemCategory("Rug02"));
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
		Assert.Same(deep, Utils.Find(root, "T"));

		deep.SetActive(false);
		Assert.Same(near, Utils.Find(root, "T"));
		Assert.Null(Utils.Find(root, "H"));
		Assert.Same(hidden, Utils.Find(root, "H", true));

		foreach (eInventoryItemType t in new[] { eInventoryItemType.HERB, eInventoryItemType.POTION, eInventoryItemType.SPELL, eInventoryItemType.ARTIFACT, eInventoryItemType.NULL })
			Assert.Equal(t, Utils.getInventoryItemTypeFromCategory(Utils.getCategoryFromInventoryItemType(t)));
		Assert.Equal(Category.Spell, Utils.getCategoryFromInventoryItemType(eInventoryItemType.SPELL));
	}
}

using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The boutique (scene AvatarCreator): the NGUI panels (pnlAppearance, pnlClothes) and
// the old GUI's sliding panel (SlidingMenu) with its buy popup, as a player uses them.
public class JobsBoutiqueTests : JobTest
{
	// A fairy of level 2 with these hearts, who has seen the boutique (no tutorial).
	void Fairy(int hearts, string more = "")
	{
		SetPrefs("playermanager16", Level2(hearts: hearts, more: more));
	}

	[Fact]
	public void TryOnAndWearEachSlotAndChooseTheWrist()
	{
		// Legs bought earlier in the old GUI.
		Fairy(100, ",\"pail\":[{\"id\":\"FemaleLegs02Style01\",\"type\":2,\"state\":6}]");
		string log = PlayFrom("AvatarCreator", "wait 4", "tap btnOpenAppearance", "tap shopItemFemaleHair10Style02/btnTryItem",
			"tap CategoryEyes", "tap shopItemFemaleEyesStyle02/btnTryItem", "tap CategorySkin", "tap shopItemFemaleSkinStyle02/btnBuyItem",
			"tap btnCloseAppearance", "tap btnOpenCustomisation", "tap shopItemFemaleTop10Style02/btnTryItem",
			"tap CategoryFeet", "tap shopItemFemaleFeet10Style02/btnTryItem", "tap CategoryAccessory", "tap shopItempfbNecklaceStyle01/btnTryItem",
			"tap shopItemBraceletStyle01R/btnBuyItem", "tap btnBuyConfirm", "tap btnChoiceRight",
			"tap btnOpenCustomisation", "tap shopItemWatchStyle01R/btnBuyItem", "tap btnBuyConfirm", "tap btnChoiceLeft",
			"tap rbtnLegs(Clone)", "tap btnAvatarItem(Clone)", "wait 1");
		foreach (string piece in new[] { "Hair/FemaleHair10Style02", "Top/FemaleTop10Style02", "Feet/FemaleFeet10Style02", "Accessory/pfbNecklaceStyle01", "Trousers/FemaleLegs02Style01" })
			Assert.Contains("file loaded Model Avatars/Models/" + piece, log);
		Assert.Contains(" UpdateEyes = 2", log);
		// Worn and kept: skin 2, the bracelet on the left wrist (8), the watch on the right (9), the legs.
		string look = Prefs();
		foreach (string item in new[] { "{\\u0022id\\u0022:202}", "{\\u0022id\\u0022:221,\\u0022sl\\u0022:8}", "{\\u0022id\\u0022:222,\\u0022sl\\u0022:9}", "{\\u0022id\\u0022:218}" })
			Assert.Contains(item, look);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void BuyWithHeartsInBothPanelsTooFewIsRefusedAndTheBuysAreKept()
	{
		Fairy(200);
		string log = PlayFrom("AvatarCreator", "wait 4", "tap btnOpenCustomisation", "tap shopItemFemaleTop10Style02/btnBuyItem", "tap btnBuyConfirm",
			"tap rbtnLegs(Clone)", "tap btnAvatarItem(Clone)", "tap btnBuy", "wait 1",
			"tap rbtnBracelet(Clone)", "tap btnAvatarItem(Clone)", "show", "tap btnBgBuyItem",
			"tap btnOpenCustomisation", "tap shopItemFemaleTop11Style01/btnBuyItem", "show");
		string[] shows = log.Split("scene: ");
		// 200 - 100 - 90: 40 for the bracelet and 120 for the top are too many.
		Assert.Contains("m_lblHearts: \"10\"", shows[1]);
		Assert.Contains("ContainerBuyItem/txtMessage: \"You do not have enough hearts.\"", shows[1]);
		Assert.DoesNotContain("ContainerBuyItem/btnBuy:", shows[1]);
		Assert.Contains("btnBuyConfirm: button disabled", shows[2]);

		string next = PlayFrom("AvatarCreator", "wait 4", "tap rbtnLegs(Clone)", "tap btnOpenCustomisation", "show");
		Assert.Contains("m_lblHearts: \"10\"", next);
		Assert.Contains("ItemList/btnAvatarItem(Clone)/sprFgTick", next);
		Assert.Contains("shopItemFemaleTop10Style02/m_lblItemCount: \"1\"", next);
	}

	// The camera turns, zooms and pans about the fairy: where she stands on the screen after each.
	// The turn orbits her, and the zoom and the pan after it keep the turned view.
	[Fact]
	public void TurnAndZoomTheFairy()
	{
		Fairy(0);
		string[] shows = Shows(PlayFrom("AvatarCreator", "wait 4", "show", "tap btnRotateLeft", "wait 1", "show", "pinch 512 384 100 300", "show", "drag 500 300 600 300", "show"));
		Assert.Equal(new[] { "(903, 823)", "(903, 823)", "(903, 823)", "(907, 824)" },
			shows.Skip(1).Select(s => Regex.Match(s, "FemaleREye01: mesh .* on screen (.*)").Groups[1].Value));
	}

	[Fact]
	public void TheTutorialRunsOnTheFirstVisit()
	{
		string log = PlayFrom("AvatarCreator", "wait 2", "show", "tap btnTutorialNext", "tap btnTutorialNext", "tap btnOpenCustomisation", "wait 1", "show",
			"tap shopItemFemaleTop10Style02/btnTryItem", "wait 2", "show", "tap btnTutorialNext", "wait 1", "show", "tap btnTutorialNext", "wait 2", "show");
		string[] shows = log.Split("scene: ");
		Assert.Contains("lblText1: \"Welcome to my boutique", shows[1]);
		Assert.Contains("lblSmall: \"Pick something and try it on!\"", shows[2]);
		Assert.Contains("lblText1: \"Gorgeous!", shows[3]);
		Assert.Contains("imgPortrait2: sprite dec_infoBloom", shows[4]);
		Assert.DoesNotContain("pnlBoutiqueTutorial", shows[5]);
	}

	[Fact]
	public void TheLookIsSavedOnLeavingHereAndOnTheServerAndSeenNextTime()
	{
		SignIn(Register("Ann"), "Ann");
		Fairy(0);
		string log = PlayFrom("AvatarCreator", "wait 4", "tap btnOpenAppearance", "tap CategorySkin", "tap shopItemFemaleSkinStyle02/btnBuyItem",
			"tap btnMenu", "wait 1", "tap tabMap", "wait 1", "tap btnAlfea", "wait 3", "show");
		Assert.DoesNotContain("scene: AvatarCreator", log.Substring(log.LastIndexOf("scene: ")));
		Assert.Contains("{\\u0022id\\u0022:202}", Prefs());
		Assert.Matches("\"fairyAvatar16\": \\{\\s*\"fairy\": \\[[^\\]]*\"id\": 202", ServerFile());

		Assert.Contains("newItem.CurrentSlot : Skin  FemaleSkinStyle02", PlayFrom("AvatarCreator", "wait 1"));

		// Items the catalogue no longer has (on a wrist or not) are left out; the rest still loads.
		SetPrefs("MyFairyAvatar16", "{\"fairy\":[{\"id\":9999},{\"id\":9998,\"sl\":9},{\"id\":202}]}");
		log = PlayFrom("AvatarCreator", "wait 1");
		Assert.DoesNotContain("Exception", log);
		Assert.Contains("newItem.CurrentSlot : Skin  FemaleSkinStyle02", log);
	}
}

// The old GUI's catalogue (ResourcesAvatar's icons) against the AvatarItems sheet it looks rows up in.
public class BoutiqueCatalogueTests : GameTest
{
	// SlidingMenuAvatar reads a row for every icon it lists, and caches icons only for rows that
	// are not in a pack: a shown row after a pack row would read past its cache.
	[Fact]
	public void EveryIconHasARowAndNoShownRowFollowsAPackRow()
	{
		new GameObject("ResourcesAvatar").AddComponent<ResourcesAvatar>();
		for (eBodyCategory c = eBodyCategory.SKIN; c <= eBodyCategory.SKIRT; c++)
		{
			bool pack = false;
			foreach (AvatarItemResource icon in ResourcesAvatar.instance.GetAvatarDataList(c) ?? new System.Collections.Generic.List<AvatarItemResource>())
			{
				AvatarItemData row = AvatarItemsManager.GetAvatarItemByIconName(icon.IconTexture);
				Assert.True(row != null, icon.IconTexture);
				Assert.False(pack && row.packId == "NULL" && row.state != eItemState.HIDDEN, icon.IconTexture);
				pack |= row.packId != "NULL";
			}
		}
	}
}

using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The shop (in Room_Dorm): currency packs in the HUD's shop and the old GUI's shop popup,
// style packs from the server's list, video ads, the server's special offer and upgrade prompt,
// the more-games and social links.
public class JobsShopTests : JobTest
{
	[Fact]
	public void CurrencyPackAnswersUnpaidInBothShopsAndAddsNothing()
	{
		Visited();
		// The old shop gives input back on the answer: the second tap asks again.
		string log = PlayFrom("Room_Dorm", "wait 1", "tap btnHearts", "wait 1", "tap HeartsPurse", "wait 0.5", "tap imgMenuUnderlay", "wait 1",
			"tap btnShop", "tap rBtnSapphires", "tap itemHandbag", "wait 0.5", "tap itemHandbag", "wait 0.5", "show");
		string[] shows = Shows(log);
		Assert.Equal(3, log.Split("Purchase failed!").Length - 1);
		Assert.Contains("m_lblHearts: \"500\"", shows[1]);
		Assert.Contains("m_lblSapphires: \"0\"", shows[1]);
		Assert.Contains("itemHandbag/txtPriceInGame: \"30\"", shows[1]);
	}

	[Fact]
	public void StylePacksFromTheServerAreBoughtWithHeartsAndOpenInTheDormAndTheBoutique()
	{
		StartServer(ServerState());
		Visited();
		// Updated sheets in the data folder but no Packs.txt: the bundled packs are read.
		foreach (string sheet in new[] { "Localisations_EN", "MyStory_EN", "AvatarItems", "InventoryItems", "Errands", "Settings" })
			File.Copy(Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Resources"), sheet + ".txt", SearchOption.AllDirectories)[0], Path.Combine(PlayerDir, sheet + ".txt"));
		SetPrefs("UseLocalSpreadsheets", 1);
		string[] shows = Shows(PlayFrom("Room_Dorm", "wait 1", "tap btnShop", "tap rBtnStylePacks", "wait 1", "show",
			"tap btnPack02", "tap btnBuyDorm", "wait 1", "show",
			"tap btnShop", "tap rBtnStylePacks", "wait 1", "tap btnPack02", "show", "tap btnBuyAvatar", "wait 4", "show"));
		Assert.Contains("btnPack01/txtTitle: \"Spring Style\"", shows[1]);
		Assert.Contains("btnPack02/txtCostInGame: \"120\"", shows[1]);
		// The dorm pack opens the dorm's furniture panel on its items.
		Assert.Contains("m_lblHearts: \"380\"", shows[2]);
		Assert.Contains("pnlDorm/Page/Items/shopItemBed01", shows[2]);
		// The one pack left has its row to itself.
		Assert.Contains("containerSPackAvatar/txtDescSPackAvatar: \"A top and a skirt.\"", shows[3]);
		Assert.StartsWith("AvatarCreator", shows[4]);
		Assert.Contains("txtCurrencyInGame: \"230\"", shows[4]);
		Assert.Contains("\\u0022ppl\\u0022:[{\\u0022id\\u0022:1,\\u0022st\\u0022:6},{\\u0022id\\u0022:2,\\u0022st\\u0022:6}", Prefs());
	}

	// VideoAdManager offers ads on an iPhone only: the Android shop has no video tile.
	[Fact]
	public void NoVideoAdIsOfferedOnAndroid()
	{
		Visited();
		string log = PlayFrom("Room_Dorm", "wait 1", "tap btnSapphires", "wait 1", "show");
		Assert.Contains("SapphireItems/SapphiresPurse", Shows(log)[1]);
		Assert.DoesNotContain("VideoOffers", log);
		Assert.Contains("m_showVideoAds:False", log);
	}

	[Fact]
	public void SpecialOfferOfTheServerOpensTheShopOnItsTab()
	{
		string image = Path.Combine(DataDir, "offer.png");
		Directory.CreateDirectory(DataDir);
		File.WriteAllBytes(image, new byte[] { 0x89, 0x50, 0x4e, 0x47 });
		StartServer(ServerState("OfferStart", "2020-01-01", "OfferEnd", "2099-12-31", "Platform", "Google", "OfferType", "Sapphires", "OfferImage", "file://" + image, "OfferText", "Sapphires galore!"));
		Visited();
		string[] shows = Shows(PlayFrom("Room_Dorm", "wait 15", "show", "tap btnTakeOffer", "wait 1", "show"));
		Assert.Contains("PopupSpecialOffer(Clone)/GuiElements/infoText: \"Sapphires galore!\"", shows[1]);
		Assert.Contains("PopupSpecialOffer(Clone)/GuiElements/sprOfferImage", shows[1]);
		Assert.Contains("rBtnSapphires: radio on", shows[2]);
		Assert.Contains("itemPurse/txtTitle: \"Purse of Sapphires\"", shows[2]);
		Assert.Contains("OfferPopupDayList", Prefs());
	}

	[Fact]
	public void UpgradePromptMoreGamesAndSocialLinksOpenTheirAddresses()
	{
		StartServer(ServerState("upgradeVersion", "2.0"));
		Visited();
		string log = PlayFrom("Room_Dorm", "wait 15", "show", "tap btnUpgradeApp", "tap btnCloseUpgrade",
			"tap btnHearts", "wait 1", "tap tabShopMoreGames", "wait 0.5", "tap btnMoreGames", "tap imgMenuUnderlay", "wait 1",
			"tap btnMenu", "wait 1", "tap tabMap", "wait 1", "tap btnSettings", "wait 1", "tap btnTwitter");
		Assert.Contains("PopupUpgradeApp(Clone)/GuiElements/btnUpgradeApp", Shows(log)[1]);
		Assert.Contains("OpenURL: http://app.lk/", log);
		Assert.Contains("OpenURL: https://play.google.com/store/apps/developer?id=alnero+studios+limited", log);
		Assert.Contains("OpenURL: https://twitter.com/exampleapp", log);
	}
}

// The rules under the shop: pack ids through the save, the purchase answer in both shops.
public class ShopRuleTests : GameTest
{
	// The save keeps a pack's number only: read back, it is a two-digit id again.
	[Fact]
	public void PackIdsSurviveTheSave()
	{
		PlayerManager.PlayerStylePackData pack = new PlayerManager.PlayerStylePackData(new PlayerManager.PlayerStylePackData("Pack07", eItemState.OWNED).toJSON());
		Assert.Equal("Pack07", pack.Id);
		Assert.Equal(eItemState.OWNED, pack.State);
	}

	// The old shop's paid answer adds the sapphires.
	[Fact]
	public void OldShopAddsSapphiresOnAPaidAnswer()
	{
		Load("Room_Dorm");
		Host.Tap("btnShop");
		Host.Tap("rBtnSapphires");
		int sapphires = PlayerManager.CurrencyPremium;
		Unibiller.PayNextPurchase = true;
		Host.Tap("itemHandbag");
		Host.Run(0.1f);
		Assert.Equal(sapphires + 30, PlayerManager.CurrencyPremium);
	}

	// The HUD's shop: the paid answer reaches the shop, which gives input back and adds the hearts.
	[Fact]
	public void PaidAnswerReachesTheShopAndAddsHearts()
	{
		Load("Room_Dorm");
		// The HUD waits behind the dorm's welcome talk; its hearts button does this.
		GameObject.Find("UI Root").GetComponentsInChildren<UI_Hud>(true)[0].OpenShopOnHearts();
		Host.Frame();
		IAPManager.IAPManagerPurchaseEventDelegate shopCallback = IAPManager.DelegatePurchaseCompleted;
		List<string> answers = new List<string>();
		IAPManager.DelegatePurchaseCompleted = (ok, item, code) =>
		{
			answers.Add(ok + " " + item.Sku + " " + code);
			shopCallback(ok, item, code);
		};
		try
		{
			int hearts = PlayerManager.CurrencyInGame;
			Unibiller.PayNextPurchase = true;
			Host.Tap("HeartsPurse");
			Host.Run(0.1f);
			Assert.Equal(new[] { "True com.alnero.heartpurse SUCCESS" }, answers);
			Assert.Equal(hearts + 100, PlayerManager.CurrencyInGame);
			Assert.False(UI_PremiumShop.PurchasePending);
		}
		finally
		{
			IAPManager.DelegatePurchaseCompleted = null;
		}
	}
}

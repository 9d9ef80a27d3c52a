using System.Text.Json;
using UnityEngine;
using Xunit;

// The options in both UIs (sound and music, popup speed and place, the credits, beta crew
// and news pages, privacy and version), coupons through the server, the ManualTests harness and
// the debug entries a player can reach on this (Android) host.
public class JobsOptionsTests : JobTest
{
	// A fairy of level 2 who has seen the castle's intro, with 500 hearts, registered as u1 when registered.
	void Fairy(bool registered = false)
	{
		SetPrefs("playermanager16", Level2(hearts: 500));
		if (registered)
			SetPrefs("ServerUid", "u1", "ServerSecret", "s1", "ServerNick", "Ann");
	}

	// The splash and the letter tapped away, then the castle with its music.
	static readonly string[] ToCastle = { "wait 1", "touch 500 300", "wait 1", "touch 500 300", "wait 4" };

	// The server stand-in's state before it starts (the test's own file): player u1, the coupons
	// GEMS10 and HEARTS5, GEMS10 already used by u1 when usedOnServer, these settings, two packs.
	void Server(bool usedOnServer, params string[] settings)
	{
		GameServer.State state = ServerState(settings);
		state.Players["u1"] = new GameServer.Player { Nik = "Ann", Secret = "s1", Device = "d" };
		if (usedOnServer)
			state.Players["u1"].CouponsUsed.Add("GEMS10");
		state.Coupons["GEMS10"] = new GameServer.Coupon { Gems = 10 };
		state.Coupons["HEARTS5"] = new GameServer.Coupon { Hearts = 5 };
		StartServer(state);
	}

	// The HUD's settings page turns both off at once; the old options show it and turn music
	// back on alone. The music's volume follows; a sound plays only while sound is on.
	[Fact]
	public void SoundAndMusicToggleInBothOptionsAndTheMusicFollows()
	{
		Fairy();
		string[] shows = Shows(Play(Cmds(ToCastle, "show", "tap btnMenu", "wait 1", "tap tabMap", "wait 1", "tap btnSettings", "wait 1.5", "tap btnSound", "wait 0.5", "show",
			"tap imgMenuUnderlay", "wait 1", "tap btnOptions", "wait 1.5", "show", "tap tglMusic", "wait 0.2", "show")));
		Assert.Matches("Music: audio ALFEA_\\d volume (1|0\\.9)", shows[1]);
		Assert.Contains("pgSettings/btnSound: sprite btn_audioOff", shows[2]);
		Assert.Matches("Music: audio ALFEA_\\d volume 0\n", shows[2]);
		Assert.Contains("tglMusic: toggle state 0", shows[3]);
		Assert.Contains("tglSoundFX: toggle state 0", shows[3]);
		Assert.DoesNotContain("SoundFXManager: sound", shows[3]);
		Assert.Matches("Music: audio ALFEA_\\d volume 1\n", shows[4]);
		Assert.Contains("\"Option_MusicOn\":[\"i\",\"1\"],\"Option_SoundFXOn\":[\"i\",\"0\"]", Prefs());
	}

	[Fact]
	public void PopupSpeedAndPlaceAreKeptAndShownNextTime()
	{
		Fairy();
		string[] shows = Shows(PlayFrom("MainMenu", "wait 1", "tap btnOptions", "tap rBtnSpeedFast", "tap rBtnPosTop", "tap btnCloseOptions", "wait 0.5", "tap btnOptions", "show"));
		Assert.Contains("pageOptions/rBtnSpeedFast: radio on", shows[1]);
		Assert.Contains("pageOptions/rBtnPosTop: radio on", shows[1]);
		Assert.Contains("pageOptions/rBtnPosLeft: radio off", shows[1]);
		Assert.Contains("\"Option_PopupSpeed\":[\"i\",\"2\"],\"Option_PopupPos\":[\"i\",\"1\"]", Prefs());
	}

	// The credits list (large and medium lines), the beta crew's two pages, and the news page with
	// its links (club site, Instagram, Twitter, YouTube, Google+, more games, rating).
	[Fact]
	public void CreditsBetaCrewAndNewsPagesShowTheirTexts()
	{
		Fairy();
		string log = PlayFrom("MainMenu", "wait 1", "tap btnOptions", "tap rBtnCredits", "show", "tap rBtnBetaCrew", "show", "tap btnBetaNext", "show", "tap rBtnNews", "show",
			"tap pageNews/btnClubSite", "tap pageNews/btnInstagram", "tap pageNews/btnTwitter", "tap pageNews/btnYouTube", "tap pageNews/btnGooglePlus", "tap pageNews/btnMoreGames", "tap pageNews/btnRateGame");
		string[] shows = Shows(log);
		Assert.Contains("scrollListCredits/pfbScrollItemLargeText(Clone)/txtLine: \"Credits\"", shows[1]);
		Assert.Contains("scrollListCredits/pfbScrollItemMediumText(Clone)/txtLine: \"Programming\"", shows[1]);
		Assert.DoesNotContain("pageOptions", shows[1]);
		Assert.Contains("scrollListBetaCrew/pfbScrollItemMediumText(Clone)/txtLine: \"Beta testers\"", shows[2]);
		Assert.Contains("scrollListBetaCrew/pfbScrollItemMediumText(Clone)/txtLine: \"Beta crew\"", shows[3]);
		Assert.Contains("pageNews/btnFacebook", shows[4]);
		Assert.DoesNotContain("btnVK", shows[4]);
		Assert.Contains("OpenURL: http://www.game-site.example\nOpenURL: http://instagram.com/examplegame\nOpenURL: https://twitter.com/examplegame\nOpenURL: http://www.youtube.com/user/examplegame\n"
			+ "OpenURL: https://plus.google.com/examplegame/posts\nOpenURL: https://play.google.com/store/apps/developer?id=example+developer\nOpenURL: market://details?id=example.game", log);
	}

	// The settings poll (after 10 s in a room) keeps the system texts and the coupon switch and
	// brings Kiko with the news; reading it opens the options on the news page.
	[Fact]
	public void TheSettingsPollBringsKikosNewsThatOpensTheOptionsOnTheNewsPage()
	{
		Server(false, "NewsHead", "Fairy fair", "NewsStory", "Come on Saturday!", "MSG_SYS01", "Welcome back!", "iOScoupon", "on");
		Fairy(true);
		string[] shows = Shows(PlayFrom("Room_Dorm", "wait 15", "show", "tap btnReadNews", "wait 0.5", "show"));
		Assert.Contains("pnlKikoNews/txtNewsHead: \"Fairy fair\"", shows[1]);
		Assert.Contains("pnlKikoNews/txtNewsText: \"Come on Saturday!\"", shows[1]);
		Assert.Contains("\"MSG_SYS01\":[\"s\",\"Welcome back!\"]", Prefs());
		Assert.Contains("\"CouponCodeActive\":[\"i\",\"1\"]", Prefs());
		Assert.Contains("PopupOptions(Clone)/GuiElements/rBtnNews: radio on", shows[2]);
		Assert.Contains("PopupOptions(Clone)/GuiElements/pageNews/btnFacebook", shows[2]);
		Assert.DoesNotContain("pnlKikoNews", shows[2]);
	}

	// Version texts of both options (the old one with the game data's version), and the privacy page.
	[Fact]
	public void VersionTextsAndPrivacyPage()
	{
		Fairy();
		SetPrefs("GameDataVersion", 3);
		string log = PlayFrom("MainMenu", "wait 1", "tap btnOptions", "show", "tap btnPrivacy", "tap btnCloseOptions", "tap btnMenu", "wait 1", "tap tabMap", "wait 1", "tap btnSettings", "wait 1", "show");
		string[] shows = Shows(log);
		Assert.Contains("PopupOptions/GuiElements/txtVersion: \"Build 153, 2014-10-14(3)\"", shows[1]);
		Assert.Contains("pgSettings/m_versionInfo: \"Fairy school\n1.0\"", shows[2]);
		Assert.Contains("OpenURL: http://www.game-site.example/privacy", log);
	}

	// The HUD's settings page in the castle (where the old options popup listens too): a code (any
	// case) the server knows adds its sapphires once; the same code again is refused here, an
	// unknown one by the server.
	[Fact]
	public void CouponOnTheSettingsPageIsRedeemedOnceAndAnUnknownOneRefused()
	{
		Server(false);
		Fairy(true);
		string[] shows = Shows(PlayFrom("MainMenu", "wait 1", "tap btnMenu", "wait 1", "tap tabMap", "wait 1", "tap btnSettings", "wait 1",
			"type tiCode gems10", "tap btnSubmitCode", "wait 1", "show", "tap btnOk", "tap btnSubmitCode", "wait 1", "show", "tap btnOk",
			"type tiCode nope", "tap btnSubmitCode", "wait 1", "show"));
		Assert.Contains("pfbPopupMessage(Clone)/lblTitle: \"You got sapphires:\"", shows[1]);
		Assert.Contains("m_lblSapphires: \"10\"", shows[1]);
		Assert.Contains("pfbPopupMessage(Clone)/lblText: \"You have already used that code.\"", shows[2]);
		Assert.Contains("pfbPopupMessage(Clone)/lblText: \"That code is not valid.\"", shows[3]);
		Assert.Contains("m_lblSapphires: \"10\"", shows[3]);
		Assert.Contains("\"CouponCodesUsed\":[\"s\",\"GEMS10\"]", Prefs());
	}

	// A code sent from the settings page just before the shop closes the menu is still paid and
	// recorded; the closed page then leaves the old options' refusal to them.
	[Fact]
	public void CouponAnsweredAfterTheMenuClosedIsPaid()
	{
		Server(false);
		Fairy(true);
		string[] shows = Shows(PlayFrom("MainMenu", "wait 1", "tap btnMenu", "wait 1", "tap tabMap", "wait 1", "tap btnSettings", "wait 1",
			"type tiCode gems10", "tap btnSubmitCode", "tap btnSapphires", "wait 2", "show", "tap btnOk", "wait 1",
			"tap btnOptions", "tap btnCouponCodes", "type txtfieldEnterCode nope", "tap btnSubmitCoupon", "wait 1", "show"));
		Assert.Contains("m_lblSapphires: \"10\"", shows[1]);
		Assert.Contains("\"CouponCodesUsed\":[\"s\",\"GEMS10\"]", Prefs());
		Assert.Contains("pageCouponCodes/txtErrorMsg: \"That code is not valid.\"", shows[2]);
		Assert.DoesNotContain("pfbPopupMessage(Clone)/lblText: \"That code is not valid.\"", shows[2]);
	}

	// The old options' coupon page (the HUD's settings page left open): hearts for a code, once; a
	// code the server has seen this player use (on another device) is refused by it.
	[Fact]
	public void CouponOnTheOldOptionsAddsHeartsAndTheServerRefusesAUsedOne()
	{
		Server(true);
		Fairy(true);
		string[] shows = Shows(PlayFrom("MainMenu", "wait 1", "tap btnMenu", "wait 1", "tap tabMap", "wait 1", "tap btnSettings", "wait 1", "tap btnOptions", "tap btnCouponCodes", "show",
			"type txtfieldEnterCode hearts5", "tap btnSubmitCoupon", "wait 1.5", "show", "type txtfieldEnterCode gems10", "tap btnSubmitCoupon", "wait 1", "show"));
		Assert.Contains("txtfieldEnterCode: field \"Enter code\"", shows[1]);
		Assert.Contains("pageCouponCodes/txtReward: \"5\"", shows[2]);
		Assert.Contains("sprRewardIcon: anim 0", shows[2]);
		Assert.Contains("txtCurrencyInGame: \"505\"", shows[2]);
		Assert.Contains("pageCouponCodes/txtErrorMsg: \"That code is not valid.\"", shows[3]);
		Assert.Contains("txtCurrencyPremium: \"0\"", shows[3]);
		Assert.Contains("\"CouponCodesUsed\":[\"s\",\"HEARTS5\"]", Prefs());
	}

	// The harness on its own: register, rename, a badge, the device, news, a coupon and the packs.
	[Fact]
	public void ManualTestsRegistersAndTriesDataDeviceNewsCouponAndPacks()
	{
		Server(false, "NewsHead", "Fairy fair");
		string[] shows = Shows(PlayFrom("ManualTests", "show", "tap Local", "wait 0.1", "type x Anna", "tap Register", "wait 1", "show",
			"type x Annabel", "tap Rename", "wait 1", "tap DATA", "tap Badge3", "wait 1", "show", "tap DEVICE", "tap NEWS", "wait 1", "show",
			"tap COUPON", "type x HEARTS5", "tap Redeem", "wait 1", "show", "tap Redeem", "wait 1", "show", "tap PACKS", "wait 1", "show"));
		Assert.Contains("gui button: Local", shows[1]);
		Assert.Contains("gui label: Anna on Local", shows[2]);
		Assert.Contains("gui label: STATUS_OK : Registered", shows[2]);
		Assert.Contains("gui label: Annabel on Local", shows[3]);
		Assert.Contains("gui label: Badge3\ngui label: STATUS_OK : Saved", shows[3]);
		Assert.Contains("gui label: Fairy fair", shows[4]);
		Assert.Contains("gui label: 5 hearts", shows[5]);
		Assert.Contains("gui label: FAIL_", shows[6]);
		Assert.Contains("gui label: Spring Style\ngui label: A top and a skirt.\ngui label: 150", shows[7]);
		Assert.Contains("\"Player0Badge\":[\"i\",\"3\"]", Prefs());
	}

	// Friends through the harness: Bea (registered by the test's own call) is found, added, liked
	// (her score and the message she gets) and removed.
	[Fact]
	public void ManualTestsFindsAddsLikesAndRemovesAFriend()
	{
		Server(false);
		JsonElement bea = Register("Bea");
		SetPrefs("Player0Uid", "u1", "Player0Secret", "s1", "Player0Nick", "Ann");
		string[] shows = Shows(PlayFrom("ManualTests", "tap Local", "wait 0.1", "tap FRIENDS", "wait 1", "type x Bea", "tap Search", "wait 1", "tap Add", "wait 1", "show",
			"tap Bea", "tap Like", "wait 1", "tap SCORES", "wait 1", "show", "tap FRIENDS", "tap Remove", "wait 1", "show"));
		Assert.Contains("gui label: STATUS_OK : Friends Found: 1", shows[1]);
		Assert.Contains("gui button: Bea", shows[1]);
		Assert.Contains("gui label: #1\ngui label: Bea", shows[2]);
		Assert.Contains("gui label: STATUS_OK : Friends Found: 0", shows[3]);

		SetPrefs("Player0Uid", bea.GetProperty("uid").GetString(), "Player0Secret", bea.GetProperty("secret").GetString(), "Player0Nick", "Bea");
		Assert.Contains("gui label: Ann likes you", PlayFrom("ManualTests", "tap Local", "wait 0.1", "tap MESSAGES", "wait 6", "show"));

		// Ann adds Bea again, forgets her identity and registers Cara: Cara's own (empty) list shows.
		SetPrefs("Player0Uid", "u1", "Player0Secret", "s1", "Player0Nick", "Ann");
		string shown = PlayFrom("ManualTests", "tap Local", "wait 0.1", "tap FRIENDS", "wait 1", "type x Bea", "tap Search", "wait 1", "tap Add", "wait 1",
			"tap REGISTER", "tap Forget", "type x Cara", "tap Register", "wait 1", "tap FRIENDS", "wait 1", "show");
		Assert.Contains("gui label: Cara on Local", shown);
		Assert.Contains("gui label: STATUS_OK : Friends Found: 0", shown);
		Assert.DoesNotContain("gui button: Bea", shown);
	}

	// Alt+R in any scene with the HUD: the save and the server identity are gone, the game starts
	// over with the letter and the registration, and the new save holds the first stage.
	[Fact]
	public void AltRResetsEverythingAndStartsOver()
	{
		Fairy(true);
		string[] shows = Shows(PlayFrom("Room_Dorm", "wait 1", "key LeftAlt R", "wait 0.5", "show", "touch 500 300", "wait 1", "show", "touch 500 300", "wait 46", "show"));
		Assert.StartsWith("Intro", shows[1]);
		Assert.Contains("IntroLetter: texture", shows[2]);
		Assert.Contains("Page2/tiName", shows[3]);
		Assert.DoesNotContain("Ann", Prefs());
		Assert.Contains("cgs\\u0022:2,", Prefs());
		Assert.DoesNotContain("ServerUid", Prefs());
	}

	// Shift+R replays the intro in the editor and the Windows player only; this host is an
	// Android device, where it does nothing.
	[Fact]
	public void ShiftRDoesNotReplayTheIntroOnAndroid()
	{
		Fairy();
		string[] shows = Shows(PlayFrom("MainMenu", "wait 1", "key LeftShift R", "wait 3", "show"));
		Assert.StartsWith("MainMenu", shows[1]);
		Assert.DoesNotContain("btnSkipIntro", shows[1]);
		Assert.DoesNotContain("btnPlayIntro", shows[1]);
	}
}

// The inspector flags the shipped scenes leave off: tried by the test's own calls.
public class DebugEntryTests : GameTest
{
	// With TestingIndicator the loading screen stays up and loads nothing; without it (as shipped)
	// it goes on to the scene named.
	[Fact]
	public void TestingIndicatorKeepsTheLoadingScreenUp()
	{
		PlayerPrefs.SetString("GameInfo_LoadingScene", "MainMenu");
		Load("LoadingScreen", JobTest.Level2(), () => GameObject.Find("LoadingScreen").GetComponent<LoadingScreen>().TestingIndicator = true);
		Host.Run(5f);
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("pfbLoadingIndicator"));
		Load("LoadingScreen", JobTest.Level2());
		Host.Run(5f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	// The room layout edit mode: built-in objects in the catalogue and no cutscene, in a room
	// that otherwise crafts and plays its first lesson.
	[Fact]
	public void EditRoomLayoutModeOffersBuiltInObjectsWithoutACutscene()
	{
		Load("Room_Herbology", JobTest.Level2(), () => GameObject.Find("RoomInfo").GetComponent<RoomInfo>().m_bEditRoomLayout = true);
		RoomInfo info = GameObject.Find("RoomInfo").GetComponent<RoomInfo>();
		Assert.Equal(LevelObjectCatalogueSource.BuiltInObjects, info.m_ObjectCatalogueSource);
		Assert.Null(info.GetCutSceneName());
		Load("Room_Herbology", JobTest.Level2());
		info = GameObject.Find("RoomInfo").GetComponent<RoomInfo>();
		Assert.Equal(LevelObjectCatalogueSource.SkillsList, info.m_ObjectCatalogueSource);
		Assert.Equal("Herbology", info.GetCutSceneName());
	}
}

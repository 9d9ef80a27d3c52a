/*
 * Drives the game's ServerManager over HTTP against a GameServer.Server run in the same process.
 * The constructor seeds the server's state folder with one coupon, starts the server, builds
 * ServerManager.ServerUrl from the port the server reports, and loads the Intro scene so the
 * manager exists. Each test hooks lambdas onto the manager's static success and fail events, and
 * those lambdas add short entries to the shared log. Await then pumps frames until the expected
 * entry shows up. Handlers are removed in finally, because static events would otherwise keep
 * firing into other tests' logs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The game's ServerManager against the server stand-in, started in-process on a free loopback port.
public class ServerTests : GameTest, IDisposable
{
	readonly GameServer.Server server = new GameServer.Server();
	/// <summary>
	/// Field initializers run before the constructor body, so this holds the URL as it was before
	/// the constructor overwrites it, and Dispose can restore it.
	/// </summary>
	readonly string defaultUrl = ServerManager.ServerUrl;
	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts with an empty log.
	/// </summary>
	readonly List<string> log = new List<string>();

	public ServerTests()
	{
		string dir = Path.Combine(DataDir, "server");
		Directory.CreateDirectory(dir);
		// The GIFT coupon is worth 5 gems and 10 hearts, which is why the redeem test waits for
		// "coupon 5 10".
		File.WriteAllText(Path.Combine(dir, "state.json"), "{\"Coupons\":{\"GIFT\":{\"Gems\":5,\"Hearts\":10}}}");
		server.Start(0, dir);
		ServerManager.ServerUrl = "http://127.0.0.1:" + server.Port + "/";
		// The first scene's ServerManagerCreator makes the manager.
		Load("Intro");
	}

	void IDisposable.Dispose()
	{
		ServerManager.ServerUrl = defaultUrl;
		server.Stop();
		// The plain Dispose() call cannot reach this explicit interface implementation, so it goes
		// to the inherited Dispose. That runs only after the URL is reset and the server is
		// stopped.
		Dispose();
	}

	// Frames until the answer is logged.
	void Await(string entry)
	{
		// Gives the request at most 300 frames. Contains also matches an entry logged earlier, so
		// waiting twice for the same text passes at once the second time.
		for (int i = 0; i < 300 && !log.Contains(entry); i++)
			Host.Frame();
		Assert.Contains(entry, log);
	}

	[Fact]
	public void RegistrationAndStoredDataComeBack()
	{
		// The delegates are kept in locals so that finally can unsubscribe the very same
		// instances.
		Action registered = () => log.Add("registered"), badge = () => log.Add("badge"), loaded = () => log.Add("loaded"), notLoaded = () => log.Add("not loaded");
		Action<string> saved = key => log.Add("saved " + key);
		ServerManager.RegistrationSuccessEvent += registered;
		ServerManager.ChangeBadgeSuccessEvent += badge;
		ServerManager.DownloadPlayerDataSuccessEvent += loaded;
		ServerManager.DownloadPlayerDataFailEvent += notLoaded;
		ServerManager.SavePlayerDataSuccessEvent += saved;
		try
		{
			ServerManager sm = ServerManager.instance;
			// A badge is refused with false until a name has been registered. After registration
			// the same call returns true.
			Assert.False(sm.RegisterPlayerBadge(2));
			sm.RegisterPlayerName("Ann");
			Await("registered");
			Assert.Equal("Ann", PlayerPrefs.GetString("ServerNick"));
			Assert.True(sm.RegisterPlayerBadge(2));
			Await("badge");

			// Nothing stored yet: the player data is needed.
			sm.LoadPlayerData();
			// Nothing has been saved yet, so the download raises the fail event.
			Await("not loaded");

			PlayerManager.AddInGameCurrency(25);
			int hearts = PlayerManager.CurrencyInGame;
			sm.SavePlayerData("playerManager16", EncryptedPlayerPrefs.GetString("playermanager16"));
			sm.SavePlayerData("dormLayout16", "{\"ol\":[{\"id\":501,\"X\":0,\"Y\":0}],\"fl\":3}");
			Await("saved playerManager16");
			Await("saved dormLayout16");
			// Spends the recorded amount, so the later equality can only hold if the downloaded
			// player data restores it.
			PlayerManager.UseInGameCurrency(hearts);

			// The errands and avatar were never stored: skipped, not a failure.
			sm.LoadPlayerData();
			// The success event still fires even though only two of the keys were ever saved.
			Await("loaded");
			PlayerManager.LoadPlayerData();
			Assert.Equal(hearts, PlayerManager.CurrencyInGame);
			Assert.True(LevelManager.instance.LoadLevel("PlayerDorm", true, true));
			// The downloaded layout replaces the dorm, so its "fl":3 is read back as the fairy
			// level.
			Assert.Equal(3, LevelManager.instance.GetFairyLevel());
		}
		finally
		{
			ServerManager.RegistrationSuccessEvent -= registered;
			ServerManager.ChangeBadgeSuccessEvent -= badge;
			ServerManager.DownloadPlayerDataSuccessEvent -= loaded;
			ServerManager.DownloadPlayerDataFailEvent -= notLoaded;
			ServerManager.SavePlayerDataSuccessEvent -= saved;
		}
	}

	[Fact]
	public void ErrorStatusesReachTheFailEvents()
	{
		Action registered = () => log.Add("registered"), refused = () => log.Add("refused"), noTheme = () => log.Add("no theme");
		Action<string> taken = reason => log.Add("taken " + reason);
		Action<long, long> redeemed = (gems, hearts) => log.Add("coupon " + gems + " " + hearts);
		Action<JSON> theme = t => log.Add("theme");
		ServerManager.RegistrationSuccessEvent += registered;
		ServerManager.RegistrationFailEvent += taken;
		ServerManager.RedeemCouponSuccessEvent += redeemed;
		ServerManager.RedeemCouponFailEvent += refused;
		ServerManager.DownloadThemeDataSuccessEvent += theme;
		ServerManager.DownloadThemeDataFailEvent += noTheme;
		try
		{
			ServerManager sm = ServerManager.instance;
			sm.RegisterPlayerName("Ann");
			Await("registered");
			// Registering the same name again fails, and the reason comes back as UNAVAILABLE.
			sm.RegisterPlayerName("Ann");
			// The reason is the key of the text the registration panels show.
			Await("taken UNAVAILABLE");
			// GetText returns the key itself when no text exists, so this checks that the key has
			// a real entry.
			Assert.NotEqual("UNAVAILABLE", TextManager.GetText("UNAVAILABLE"));

			sm.RedeemCouponCode("GIFT");
			Await("coupon 5 10");
			// A second redemption of the same code reaches the fail event.
			sm.RedeemCouponCode("GIFT");
			Await("refused");

			sm.LoadThemeData();
			Await("no theme");
			// This matches whole entries only, so "no theme" does not count, and the success
			// handler never ran.
			Assert.DoesNotContain("theme", log);
		}
		finally
		{
			ServerManager.RegistrationSuccessEvent -= registered;
			ServerManager.RegistrationFailEvent -= taken;
			ServerManager.RedeemCouponSuccessEvent -= redeemed;
			ServerManager.RedeemCouponFailEvent -= refused;
			ServerManager.DownloadThemeDataSuccessEvent -= theme;
			ServerManager.DownloadThemeDataFailEvent -= noTheme;
		}
	}

	[Fact]
	public void JsonKeepsNestingNumbersAndEscapesInAnyCulture()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma. Running under it shows that JSON reading and
		// writing, and the table parsing, use dots whatever the culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			JSON json = new JSON();
			json.serialized = " {\"a\": {\"l\": [1, -2.5e1, \"x\", true, null, {\"k\": 0.5}]}, \"s\": \"q\\\"\\\\\\n\\u00e9/\", \"big\": 12345678901}";
			object[] list = json.ToJSON("a").ToArray<object>("l");
			// Whole numbers come back as long, while decimals and exponents come back as double,
			// so -2.5e1 becomes -25.0.
			Assert.Equal(new object[] { 1L, -25.0, "x", true, null }, list[..5]);
			Assert.Equal(0.5f, ((JSON)list[5]).ToFloat("k"));
			// Reading as strings turns -25.0 into "-25" and true into "true", and keeps null as
			// null.
			Assert.Equal(new[] { "1", "-25", "x", "true", null }, json.ToJSON("a").ToArray<string>("l")[..5]);
			Assert.Equal("q\"\\\né/", json.ToString("s"));
			// A value past int's range still reads as a long.
			Assert.Equal(12345678901L, json["big"]);

			// Missing keys read as nothing.
			Assert.Equal(0, json.ToInt("none"));
			Assert.Equal(0f, json.ToFloat("none"));
			Assert.False(json.ToBoolean("none"));
			Assert.Null(json.ToString("none"));
			Assert.Null(json.ToJSON("none"));
			Assert.Null(json.ToArray<int>("none"));

			JSON written = new JSON();
			written["f"] = 0.25f;
			written["l"] = new List<JSON> { json.ToJSON("a") };
			written["i"] = new int[] { 3, 4 };
			written["s"] = "t\"\\\n\u0001";
			Assert.Equal("{\"f\":0.25,\"l\":[{\"l\":[1,-25,\"x\",true,null,{\"k\":0.5}]}],\"i\":[3,4],\"s\":\"t\\\"\\\\\\n\\u0001\"}", written.serialized);
			JSON back = new JSON();
			back.serialized = written.serialized;
			// Parsing the written text and writing it out again gives the same string.
			Assert.Equal(written.serialized, back.serialized);
			Assert.Equal(new[] { 3, 4 }, back.ToArray<int>("i"));

			// The tables' dot decimals too: Shelf01's height offset, a skill's upgrade bonus.
			Assert.Equal(1.5f, new ItemTemplate("307,Shelf01,ITEM_307,ITEMDESC_DORM,25,0,307,-1,-1,0,False,False,50,1,5,0,Shelf01,2,1,4,1,2,1,True,1.5,0,False,False,").DormHeightOffset);
			Assert.Equal(0.5f, new SkillTemplate("1,Cultivating,10,SKILL_1_NAME,SKILL_1_DESC,501,10,0.5,10,-1,0,-1,0,10,0,20").Bonus_upgrade);
		}
		finally
		{
			// Puts the culture back even if an assertion failed.
			CultureInfo.CurrentCulture = culture;
		}
	}
}

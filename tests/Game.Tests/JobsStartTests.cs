using System;
using System.IO;
using System.IO.Compression;
using System.Text.Json;
using Xunit;

// The start-up and sign-up jobs, through the start as a person runs them.
public class JobsStartTests : JobTest
{
	// Splash and letter skipped with taps, then the castle intro up to the registration page.
	static readonly string[] ToNameEntry = { "wait 1", "touch 500 300", "wait 1", "touch 500 300", "wait 46" };

	// The start job: the splash and the letter, watched, then LoadingScreen, then the castle; two
	// taps skip them (as the other tests do), under a comma-decimal locale too.
	[Fact]
	public void WatchedSplashAndLetterLeadThroughTheLoadingScreenToTheCastle()
	{
		string[] shows = Shows(Play("wait 2", "show", "wait 8", "show", "wait 15.4", "show", "wait 1", "show"));
		Assert.StartsWith("Intro", shows[1]);
		Assert.Contains("EMScreen: texture", shows[1]);
		Assert.Contains("IntroLetter: texture", shows[2]);
		Assert.StartsWith("LoadingScreen", shows[3]);
		Assert.StartsWith("MainMenu", shows[4]);
		Assert.Contains("scene: MainMenu", Play("wait 1", "touch 500 300", "wait 1", "touch 500 300", "wait 1", "show"));
		Culture = "fr_FR.UTF-8";
		Assert.Contains("scene: MainMenu", Play("wait 1", "touch 500 300", "wait 1", "touch 500 300", "wait 1", "show"));
	}

	// The 13 sheets, one in a sub-folder, land flat in the data folder and switch the game to them:
	// the castle's title comes from the new texts, decoded; the zip is deleted, and a damaged one
	// is dropped unread.
	[Fact]
	public void ContentUpdateIsUnpackedAndDeletedAndADamagedOneDropped()
	{
		Directory.CreateDirectory(PlayerDir);
		string zip = Path.Combine(PlayerDir, "fairyclub.zip");
		using (ZipArchive z = ZipFile.Open(zip, ZipArchiveMode.Create))
			foreach (string sheet in new[] { "Localisations_EN", "AvatarItems", "DormItems", "InventoryItems", "Skills", "Errands", "Settings", "Localisations_RU", "Localisations_IT", "MyStory_EN", "MyStory_RU", "MyStory_IT", "Packs" })
			{
				string[] bundled = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), sheet + ".txt", SearchOption.AllDirectories);
				using (StreamWriter w = new StreamWriter(z.CreateEntry((sheet == "Localisations_EN" ? "sheets/" : "") + sheet + ".txt").Open()))
					w.Write(bundled.Length == 0 ? sheet : File.ReadAllText(bundled[0]).Replace(">Alfea<", ">Alfea &amp; co<"));
			}
		string log = Play("wait 0.1");
		Assert.Contains("Unpacking zip file entry: sheets/Localisations_EN.txt", log);
		Assert.Equal("Skills", File.ReadAllText(Path.Combine(PlayerDir, "Skills.txt")));
		Assert.False(File.Exists(zip));
		Assert.Contains("\"UseLocalSpreadsheets\":[\"i\",\"1\"]", Prefs());
		SetPrefs("playermanager16", Level2());
		Assert.Contains("m_lblRoomTitle: \"Alfea & co\"", PlayFrom("MainMenu", "wait 1", "show"));

		File.WriteAllText(zip, "damaged");
		Assert.Contains("Zip file error!", Play("wait 0.1"));
		Assert.False(File.Exists(zip));
	}

	[Fact]
	public void RegisteringANewFairySavesNameAndHouseThenFaragondaWelcomesHer()
	{
		StartServer();
		string[] shows = Play(Cmds(ToNameEntry, "type tiName Willow", "tap btnLight", "tap btnConfirm", "wait 2", "show", "wait 27", "show")).Split("scene: ");
		Assert.Contains("\"Your fairy is registered!\"", shows[1]);
		Assert.StartsWith("Room_Faragonda", shows[2]);
		Assert.Contains("Willow", shows[2]);
		Assert.Contains("\"PlayerName\":[\"s\",\"Willow\"]", Prefs());
		Assert.Contains("\"PlayerHouse\":[\"i\",\"3\"]", Prefs());
	}

	// No power or a short name keep Confirm disabled; the server refuses a rude or a taken name.
	[Fact]
	public void ShortNameNoPowerRudeNameAndTakenNameEachGiveTheirMessage()
	{
		Register("Willow");
		string[] shows = Play(Cmds(ToNameEntry, "type tiName Rosalind", "show", "type tiName Ro", "tap btnFire", "show",
			"type tiName Bitchy", "tap btnConfirm", "wait 1", "show", "tap btnOk", "type tiName Willow", "tap btnConfirm", "wait 1", "show")).Split("scene: ");
		Assert.Contains("btnConfirm: button disabled", shows[1]);
		Assert.Contains("btnConfirm: button disabled", shows[2]);
		Assert.Contains("\"That name cannot be used. Please choose another.\"", shows[3]);
		Assert.Contains("\"That name is already taken. Please choose another.\"", shows[4]);
	}

	// No connection at the welcome: the message, then OK once it is back searches again and goes
	// on to the name entry (no earlier fairy on this device).
	[Fact]
	public void RetryAfterNoInternetGoesOnToTheNameEntry()
	{
		StartServer();
		string[] shows = Play(Cmds("net off", ToNameEntry, "show", "net on", "tap btnOk", "wait 1", "show")).Split("scene: ");
		Assert.Contains("\"No internet connection. Please try again later.\"", shows[1]);
		Assert.DoesNotContain("tiName", shows[1]);
		Assert.Contains("Page2/tiName", shows[2]);
	}

	// The first-launch search is for the full version only; the retry after no internet finds the
	// fairy registered earlier on this device, and picking her loads her saved data back.
	[Fact]
	public void ReclaimingAnEarlierFairyLoadsHerSavedData()
	{
		JsonElement me = Post("register", "{\"nik\":\"Willow\",\"dev\":\"" + UnityEngine.SystemInfo.deviceUniqueIdentifier + "\"}");
		Post("data/playerManager16?uid=" + me.GetProperty("uid") + "&secret=" + me.GetProperty("secret"), "{\"pd\":{\"na\":\"Willow\",\"ho\":3,\"fl\":3,\"cg\":250,\"cgs\":6}}");
		string[] shows = Play(Cmds("net off", ToNameEntry, "net on", "tap btnOk", "wait 1", "show", "tap btnOldFairy(Clone)", "wait 3", "show")).Split("scene: ");
		Assert.Contains("btnOldFairy(Clone)/Label: \"Willow\"", shows[1]);
		Assert.StartsWith("MainMenu", shows[2]);
		Assert.Contains("m_lblPlayerName: \"Willow\"", shows[2]);
		Assert.Contains("m_lblLvlText: \"3\"", shows[2]);
		Assert.Contains("m_lblHearts: \"250\"", shows[2]);
	}

	// The skip button shows while the intro flies through the castle; a tap skips to the map
	// with the locations unlocked and the default name.
	[Fact]
	public void SkippingTheCastleIntroGoesStraightToTheMap()
	{
		string log = Play("wait 1", "touch 500 300", "wait 1", "touch 500 300", "wait 6", "show", "tap btnSkipIntro", "wait 3", "show");
		string[] shows = log.Split("scene: ");
		Assert.Contains("GuiSkipIntro/btnSkipIntro: button", shows[1]);
		Assert.DoesNotContain("btnSkipIntro", shows[2]);
		Assert.Contains("GuiCastle/locationGuiContainer/guiDorm", shows[2]);
		Assert.Contains("\"PlayerName\":[\"s\",\"Player\"]", Prefs());
	}
}

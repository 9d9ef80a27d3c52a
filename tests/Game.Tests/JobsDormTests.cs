using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The dorm room editor's jobs through the start, in Room_Dorm (the rules they rest on are
// in LevelLayoutTests).
public class JobsDormTests : JobTest
{
	// Bloom's three lines tapped away (the editor is unlocked after the second).
	static readonly string[] Welcome = { "tap Talk", "wait 0.5", "tap Talk", "wait 0.5", "tap Talk", "wait 0.5" };

	// The dorm's layout (Resources Levels/PlayerDorm) with a bed at tiles (3, 8).
	const string WithBed = "{\"ol\":[{\"id\":501,\"X\":0,\"Y\":0},{\"id\":502,\"X\":0,\"Y\":-1},{\"id\":502,\"X\":-1,\"Y\":0,\"R\":90},{\"id\":503,\"X\":0,\"Y\":0},{\"id\":304,\"X\":4,\"Y\":6},{\"id\":301,\"X\":3,\"Y\":8}],\"wp\":312,\"fp\":310}";

	// Where show puts the object on the screen.
	static Vector2 OnScreen(string shown, string name)
	{
		Match m = Regex.Match(shown, Regex.Escape(name) + ": mesh [^\n]* on screen \\((-?\\d+), (-?\\d+)\\)");
		Assert.True(m.Success, name);
		return new Vector2(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
	}

	// A new fairy can't touch her room while Bloom speaks, but a bed tried from the catalogue during
	// her first line is placed, held selected until Bloom lets her edit, and saved. Bloom walks round
	// the wardrobe (tiles 4-7 by 6-7, between her and the door) to the door, sees the bed, says
	// goodbye there and leaves.
	[Fact]
	public void BedFromTheCatalogueIsPlacedAndBloomWalksRoundTheWardrobeToTheDoor()
	{
		string[] shows = Shows(PlayFrom("Room_Dorm", Cmds("wait 1", "tap DynamicObjects/Desk01", "wait 0.3", "show", "tap btnOpenCustomisation", "wait 0.5",
			"tap btnTryItem", "wait 0.5", "show", Welcome, "show", "wait 3", "show", "tap Talk", "wait 0.5", "show")));
		Assert.DoesNotContain("btnTurnItem", shows[1]);
		Assert.Contains("DynamicObjects/Bed01: mesh Bed01Pink", shows[2]);
		Assert.Contains("ObjectControls/btnTurnItem", shows[2]);
		Assert.Contains("I'm Bloom! This is your very own dorm room.", shows[2]);
		Assert.Contains("Bloom: mesh Default-Material at (2, 0.25, -2)", shows[2]);
		// Beside the wardrobe (x 1 to 2, z -1.5 to -2), where the straight way would cross it.
		Match beside = Regex.Match(shows[3], "Bloom: mesh Default-Material at \\(([\\d.]+), [\\d.]+, (-[\\d.]+)\\)");
		Assert.True(float.Parse(beside.Groups[1].Value, CultureInfo.InvariantCulture) >= 2f && float.Parse(beside.Groups[2].Value, CultureInfo.InvariantCulture) < -1.5f, beside.Value);
		Assert.Contains("DynamicObjects/Bed01: mesh Bed01Pink", shows[4]);
		Assert.DoesNotContain("btnTurnItem", shows[4]);
		Assert.Contains("Bloom: mesh Default-Material at (1, 0.25, -1)", shows[4]);
		Assert.Contains("lblBubble: \"What a lovely bed!", shows[4]);
		Assert.DoesNotContain("Bloom", shows[5]);
		Assert.Contains("DynamicObjects/Bed01: mesh Bed01Pink", PlayFrom("Room_Dorm", "wait 1", "show"));
	}

	// Bought with hearts, an item is placed; boxed, it waits in the bag (buying it again asks for
	// another) and is placed from there. A desk bought from the same view comes down on the lamp and
	// is taken away when put down: it waits in the bag, and the next visit doesn't find it on the lamp.
	[Fact]
	public void ItemBoughtWithHeartsIsPlacedAndComesBackFromTheBag()
	{
		Visited();
		string[] buyLamp = { "tap btnOpenCustomisation", "wait 0.5", "tap CategoryMisc", "wait 0.3", "tap Items/shopItemLamp01/btnBuyItem", "wait 0.3", "show" };
		string[] shows = Shows(PlayFrom("Room_Dorm", Cmds("wait 1", buyLamp, "tap btnBuyConfirm", "wait 0.5", "show", "tap btnBoxItem", "wait 0.3", buyLamp, "tap btnBuyCancel", "wait 0.3",
			"tap btnOpenCustomisation", "wait 0.5", "tap btnToggleShopCustomisation", "wait 0.3", "show", "tap Items/pfbCustomiseObject(Clone)", "wait 0.5", "show",
			"tap btnOpenCustomisation", "wait 0.5", "tap btnToggleShopCustomisation", "wait 0.3", "tap CategoryDesks", "wait 0.3", "tap Items/shopItemDesk01/btnBuyItem", "wait 0.3",
			"tap btnBuyConfirm", "wait 0.5", "touch 800 200", "wait 0.6", "tap btnOpenCustomisation", "wait 0.5", "tap btnToggleShopCustomisation", "wait 0.3", "show")));
		Assert.Contains("m_lblBuyMessage: \"Would you like to buy this?\"", shows[1]);
		Assert.Contains("DynamicObjects/Lamp01: mesh Lamp01", shows[2]);
		Assert.Contains("m_lblHearts: \"465\"", shows[2]);
		Assert.Contains("m_lblBuyMessage: \"You already have this. Would you like to buy another?\"", shows[3]);
		Assert.DoesNotContain("Lamp01: mesh", shows[4]);
		Assert.Contains("m_iconTexture: texture Lamp01", shows[4]);
		Assert.Contains("DynamicObjects/Lamp01: mesh Lamp01", shows[5]);
		Assert.Contains("m_lblHearts: \"465\"", shows[5]);
		Assert.Single(Regex.Matches(shows[6], "Desk01: mesh"));
		Assert.Contains("m_lblHearts: \"385\"", shows[6]);
		Assert.Contains("m_iconTexture: texture Desk01", shows[6]);
		Assert.Single(Regex.Matches(PlayFrom("Room_Dorm", "wait 1", "show"), "Desk01: mesh"));
	}

	// A touch selects the bed; the turn button turns it, the old GUI's buttons change its colour,
	// a drag moves it, the old GUI's buttons turn it again and delete it.
	[Fact]
	public void SelectedBedTurnsChangesColourMovesAndIsDeleted()
	{
		Visited("PlayerDorm16", WithBed);
		string[] shows = Shows(PlayFrom("Room_Dorm", "wait 1", "show", "tap DynamicObjects/Bed01", "wait 0.2", "tap btnTurnItem", "wait 0.3", "tap btnSelMaterial0", "wait 0.3", "show",
			"drag 334 371 334 250", "wait 0.3", "show", "tap btnSelRotate", "wait 0.3", "show", "tap btnSelDelete", "wait 0.3", "show"));
		Assert.Contains("Bed01: mesh Bed01Pink at (1.75, 0, -2.5) turned 0, on screen (436, 371)", shows[1]);
		Assert.Contains("Bed01: mesh Bed01Blue at (1.25, 0, -3) turned 90, on screen (334, 371)", shows[2]);
		Assert.Contains("Bed01: mesh Bed01Blue at (2.5, 0, -3) turned 90", shows[3]);
		Assert.Contains("Bed01: mesh Bed01Blue at (3, 0, -2.5) turned 180", shows[4]);
		Assert.DoesNotContain("Bed01", shows[5]);
	}

	// Bought wallpaper and flooring dress the room's shell; the free wallpaper goes back on.
	[Fact]
	public void WallpaperAndFlooringChange()
	{
		Visited();
		string[] shows = Shows(PlayFrom("Room_Dorm", "wait 1", "show", "tap btnOpenCustomisation", "wait 0.5", "tap CategoryDecorationWallpaper", "wait 0.3",
			"tap Items/shopItemWallpaper02/btnBuyItem", "wait 0.3", "tap btnBuyConfirm", "wait 0.5", "tap btnOpenCustomisation", "wait 0.5",
			"tap CategoryDecorationFlooring", "wait 0.3", "tap Items/shopItemFloor02/btnBuyItem", "wait 0.3", "tap btnBuyConfirm", "wait 0.5", "show",
			"tap btnOpenCustomisation", "wait 0.5", "tap CategoryDecorationWallpaper", "wait 0.3", "tap Items/shopItemWallpaper01/btnTryItem", "wait 0.5", "show"));
		Assert.Contains("DormRoom: mesh Wallpaper01, Floor01", shows[1]);
		Assert.Contains("DormRoom: mesh Wallpaper02, Floor02", shows[2]);
		Assert.Contains("m_lblHearts: \"340\"", shows[2]);
		Assert.Contains("DormRoom: mesh Wallpaper01, Floor02", shows[3]);
	}

	// The view turns a quarter and back, follows a drag over the floor, and a spread of two
	// fingers zooms in twice as close.
	[Fact]
	public void ViewTurnsPansAndZooms()
	{
		Visited();
		string[] shows = Shows(PlayFrom("Room_Dorm", "wait 1", "show", "tap btnRotateViewLeft", "wait 1", "show", "tap btnRotateViewRight", "wait 1", "show",
			"drag 300 200 400 250", "wait 1", "show", "pinch 512 384 100 200", "wait 1", "show"));
		Vector2 desk = OnScreen(shows[1], "Desk01");
		Assert.True(Vector2.Distance(desk, OnScreen(shows[2], "Desk01")) > 100f);
		Assert.True(Vector2.Distance(desk, OnScreen(shows[3], "Desk01")) < 10f);
		Vector2 moved = OnScreen(shows[4], "Desk01") - OnScreen(shows[3], "Desk01");
		Assert.InRange(moved.x, 90f, 130f);
		Assert.InRange(moved.y, 40f, 60f);
		Assert.InRange(Vector2.Distance(OnScreen(shows[5], "Desk01"), OnScreen(shows[5], "Wardrobe01")) / Vector2.Distance(OnScreen(shows[4], "Desk01"), OnScreen(shows[4], "Wardrobe01")), 1.98f, 2.02f);
	}

	// Each change is saved on the device and on the server; the next visit finds the lamp again.
	[Fact]
	public void RoomIsSavedAndFoundOnTheNextVisit()
	{
		Visited();
		SignIn(Register("Ann"), "Ann");
		string[] shows = Shows(PlayFrom("Room_Dorm", "wait 1", "tap btnOpenCustomisation", "wait 0.5", "tap CategoryMisc", "wait 0.3", "tap Items/shopItemLamp01/btnBuyItem", "wait 0.3",
			"tap btnBuyConfirm", "wait 0.5", "touch 800 200", "wait 1", "show"));
		string lamp = Regex.Match(shows[1], "Lamp01: mesh Lamp01 at [^\n]*").Value;
		Assert.NotEqual("", lamp);
		Assert.Matches("\"dormLayout16\": \\{\\s*\"ol\": \\[[^\\]]*\"id\": 309", ServerFile());
		Assert.Contains(lamp, PlayFrom("Room_Dorm", "wait 1", "show"));
	}

	// Sent to the dorm after buying a dorm pack, the fairy finds its item list open.
	[Fact]
	public void ItemListIsOpenForAPackJustBought()
	{
		Visited("OpenSceneWithPack", 1, "CurrentPackName", "Pack03");
		string[] shows = Shows(PlayFrom("Room_Dorm", "wait 1", "show"));
		Assert.Contains("pnlDorm/Page/Items/shopItemBed01", shows[1]);
		Assert.DoesNotContain("pnlDorm/Page/Items", Shows(PlayFrom("Room_Dorm", "wait 1", "show"))[1]);
	}
}

using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The dorm room editor's jobs (issue 14) through the start, in Room_Dorm, and the rules they rest on.
public class JobsDormTests : JobTest
{
	// The commands before, Bloom's three lines tapped away (the editor is unlocked after the
	// second), then the others.
	static string[] Welcomed(string[] before, params string[] then)
	{
		return before.Concat(new[] { "tap Talk", "wait 0.5", "tap Talk", "wait 0.5", "tap Talk", "wait 0.5" }).Concat(then).ToArray();
	}

	// A player who has been in her dorm before, with hearts, at level 1.
	void Visited(params object[] more)
	{
		SetPrefs("playermanager16", "{\"pd\":{\"cg\":500,\"fl\":1,\"plv\":4}}");
		SetPrefs(more);
	}

	// The dorm's layout (Resources Levels/PlayerDorm) with a bed at tiles (3, 8).
	const string WithBed = "{\"ol\":[{\"id\":501,\"X\":0,\"Y\":0},{\"id\":502,\"X\":0,\"Y\":-1},{\"id\":502,\"X\":-1,\"Y\":0,\"R\":90},{\"id\":503,\"X\":0,\"Y\":0},{\"id\":304,\"X\":4,\"Y\":6},{\"id\":301,\"X\":3,\"Y\":8}],\"wp\":312,\"fp\":310}";

	static string[] Shows(string log)
	{
		Assert.DoesNotContain("Exception", log);
		return log.Split("scene: ");
	}

	// Where show puts the object on the screen.
	static Vector2 OnScreen(string shown, string name)
	{
		Match m = Regex.Match(shown, Regex.Escape(name) + ": mesh [^\n]* on screen \\((-?\\d+), (-?\\d+)\\)");
		Assert.True(m.Success, name);
		return new Vector2(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
	}

	// A new fairy can't touch her room while Bloom speaks; then a bed from the catalogue is placed,
	// held selected until a tap elsewhere puts it down, and Bloom sees it.
	[Fact]
	public void BedFromTheCatalogueIsPlaced()
	{
		string[] shows = Shows(PlayFrom("Room_Dorm", Welcomed(new[] { "wait 1", "tap DynamicObjects/Desk01", "wait 0.3", "show" },
			"tap btnOpenCustomisation", "wait 0.5", "tap btnTryItem", "wait 0.5", "show", "touch 800 200", "wait 4", "show")));
		Assert.DoesNotContain("btnTurnItem", shows[1]);
		Assert.Contains("DynamicObjects/Bed01: mesh Bed01Pink", shows[2]);
		Assert.Contains("ObjectControls/btnTurnItem", shows[2]);
		Assert.Contains("DynamicObjects/Bed01: mesh Bed01Pink", shows[3]);
		Assert.DoesNotContain("btnTurnItem", shows[3]);
		Assert.Contains("lblBubble: \"What a lovely bed!", shows[3]);
	}

	// Bought with hearts, an item is placed; boxed, it waits in the bag and is placed from there.
	[Fact]
	public void ItemBoughtWithHeartsIsPlacedAndComesBackFromTheBag()
	{
		Visited();
		string[] shows = Shows(PlayFrom("Room_Dorm", "wait 1", "tap btnOpenCustomisation", "wait 0.5", "tap CategoryMisc", "wait 0.3",
			"tap Items/shopItemLamp01/btnBuyItem", "wait 0.3", "show", "tap btnBuyConfirm", "wait 0.5", "show", "tap btnBoxItem", "wait 0.3",
			"tap btnOpenCustomisation", "wait 0.5", "tap btnToggleShopCustomisation", "wait 0.3", "show", "tap Items/pfbCustomiseObject(Clone)", "wait 0.5", "show"));
		Assert.Contains("m_lblBuyMessage: \"Would you like to buy this?\"", shows[1]);
		Assert.Contains("DynamicObjects/Lamp01: mesh Lamp01", shows[2]);
		Assert.Contains("m_lblHearts: \"465\"", shows[2]);
		Assert.DoesNotContain("Lamp01: mesh", shows[3]);
		Assert.Contains("m_iconTexture: texture Lamp01", shows[3]);
		Assert.Contains("DynamicObjects/Lamp01: mesh Lamp01", shows[4]);
		Assert.Contains("m_lblHearts: \"465\"", shows[4]);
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
		string serverDir = Path.Combine(DataDir, "server");
		Directory.CreateDirectory(serverDir);
		File.WriteAllText(Path.Combine(serverDir, "state.json"), "{\"Players\":{\"u1\":{\"Nik\":\"Ann\",\"Secret\":\"s1\",\"Device\":\"\"}}}");
		Visited("ServerUid", "u1", "ServerSecret", "s1", "ServerNick", "Ann");
		_ = ServerUrl;
		string[] shows = Shows(PlayFrom("Room_Dorm", "wait 1", "tap btnOpenCustomisation", "wait 0.5", "tap CategoryMisc", "wait 0.3", "tap Items/shopItemLamp01/btnBuyItem", "wait 0.3",
			"tap btnBuyConfirm", "wait 0.5", "touch 800 200", "wait 1", "show"));
		string lamp = Regex.Match(shows[1], "Lamp01: mesh Lamp01 at [^\n]*").Value;
		Assert.NotEqual("", lamp);
		string stored = File.ReadAllText(Path.Combine(serverDir, "state.json"));
		Assert.Matches("\"dormLayout16\": \\{\\s*\"ol\": \\[[^\\]]*\"id\": 309", stored);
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

	// Once the bed is down, Bloom walks round the wardrobe (tiles 4-7 by 6-7, between her and the
	// door) to the door, says goodbye there and leaves.
	[Fact]
	public void BloomWalksRoundTheWardrobeToTheDoor()
	{
		string[] shows = Shows(PlayFrom("Room_Dorm", Welcomed(new[] { "wait 1" }, "tap btnOpenCustomisation", "wait 0.5",
			"tap btnTryItem", "wait 0.5", "show", "touch 800 200", "wait 0.6", "show", "wait 3", "show", "tap Talk", "wait 0.5", "show")));
		Assert.Contains("Bloom: mesh Default-Material at (2, 0.25, -2)", shows[1]);
		// Beside the wardrobe (x 1 to 2, z -1.5 to -2), where the straight way would cross it.
		Match beside = Regex.Match(shows[2], "Bloom: mesh Default-Material at \\(([\\d.]+), [\\d.]+, (-[\\d.]+)\\)");
		Assert.True(float.Parse(beside.Groups[1].Value, CultureInfo.InvariantCulture) >= 2f && float.Parse(beside.Groups[2].Value, CultureInfo.InvariantCulture) < -1.5f, beside.Value);
		Assert.Contains("Bloom: mesh Default-Material at (1, 0.25, -1)", shows[3]);
		Assert.Contains("lblBubble: \"What a lovely bed!", shows[3]);
		Assert.DoesNotContain("Bloom", shows[4]);
	}
}

// The rules the dorm's jobs rest on, in-process: where furniture may stand, and what the room's
// shell and saved layout keep.
public class JobsDormRuleTests : GameTest
{
	// The dorm's floor (16 by 16 tiles), its two walls and its shell, then the objects given, as the
	// room editor loads a layout; the objects follow the first four.
	static LevelObject[] Room(string objects)
	{
		Scenes.Register();
		EncryptedPlayerPrefs.SetString("TestDorm16", "{\"ol\":[{\"id\":501,\"X\":0,\"Y\":0},{\"id\":502,\"X\":0,\"Y\":-1},{\"id\":502,\"X\":-1,\"Y\":0,\"R\":90},{\"id\":503,\"X\":0,\"Y\":0}," + objects + "],\"wp\":312,\"fp\":310}");
		Assert.True(LevelManager.instance.LoadLevel("TestDorm", true, true));
		LevelManager.instance.CreateObjects(true, -1);
		LevelObject[] all = new LevelObject[LevelManager.instance.GetNumObjects() - 4];
		for (int i = 0; i < all.Length; i++)
			all[i] = LevelManager.instance.GetObject(i + 4);
		return all;
	}

	static string Materials(LevelObject obj)
	{
		return string.Join(", ", System.Array.ConvertAll(obj.m_GameObject.GetComponent<Renderer>().sharedMaterials, m => m.name));
	}

	// Standing furniture may not stand on standing furniture, nor flat things on flat ones, but a
	// chair may stand on a rug; off the floor is no place, and a shelf needs a wall behind it.
	// Moving away frees both.
	[Fact]
	public void FurnitureStandsOnFreeFloorAndShelvesOnWalls()
	{
		LevelObject[] o = Room("{\"id\":304,\"X\":4,\"Y\":6},{\"id\":302,\"X\":5,\"Y\":6},{\"id\":305,\"X\":8,\"Y\":8},{\"id\":302,\"X\":9,\"Y\":9},{\"id\":306,\"X\":9,\"Y\":10},{\"id\":302,\"X\":15,\"Y\":2},{\"id\":307,\"X\":0,\"Y\":0},{\"id\":307,\"X\":0,\"Y\":5}");
		Assert.True(o[1].IsCurrentlyColliding());
		Assert.True(o[0].IsCurrentlyColliding());
		Assert.False(o[3].IsCurrentlyColliding());
		Assert.True(o[4].IsCurrentlyColliding());
		Assert.False(o[5].IsCurrentlyCollidingWithFloor());
		Assert.True(o[6].IsCurrentlyAttachedToWall());
		Assert.False(o[6].IsCurrentlyColliding());
		Assert.False(o[7].IsCurrentlyAttachedToWall());
		Assert.True(o[7].IsCurrentlyColliding());

		o[1].SetPosition(12, 2);
		Assert.False(o[1].IsCurrentlyColliding());
		Assert.False(o[0].IsCurrentlyColliding());
	}

	// The shell takes every wallpaper and flooring chosen, not only the first; the saved layout
	// brings back the bed where it stood, turned and in its colour, and the room's choices.
	[Fact]
	public void ShellTakesEachChoiceAndTheSavedLayoutComesBack()
	{
		LevelObject[] o = Room("{\"id\":301,\"X\":3,\"Y\":8}");
		LevelObject shell = LevelManager.instance.GetObject(3);
		Assert.Equal("Wallpaper01, Floor01", Materials(shell));
		LevelManager.instance.SetWallpaper(ItemTemplateManager.getTemplate(313));
		LevelManager.instance.SetFlooring(ItemTemplateManager.getTemplate(311));
		Assert.Equal("Wallpaper02, Floor02", Materials(LevelManager.instance.GetObject(3)));
		LevelManager.instance.SetWallpaper(ItemTemplateManager.getTemplate(312));
		Assert.Equal("Wallpaper01, Floor02", Materials(LevelManager.instance.GetObject(3)));

		o[0].SetRotation(90);
		o[0].IncrementMaterial(0);
		o[0].IncrementMaterial(0);
		Assert.Equal("Bed01Green", Materials(o[0]));
		LevelManager.instance.SaveLevel("TestDorm", true);
		LevelManager.instance.SetFlooring(ItemTemplateManager.getTemplate(310));
		Assert.True(LevelManager.instance.LoadLevel("TestDorm", true, true));
		LevelManager.instance.CreateObjects(true, -1);
		LevelObject bed = LevelManager.instance.GetObject(4);
		int x = 0, y = 0;
		bed.GetGridPosition(ref x, ref y);
		Assert.Equal((3, 8, 90), (x, y, bed.GetRotation()));
		Assert.Equal("Bed01Green", Materials(bed));
		Assert.Equal("Wallpaper01, Floor02", Materials(LevelManager.instance.GetObject(3)));
	}
}

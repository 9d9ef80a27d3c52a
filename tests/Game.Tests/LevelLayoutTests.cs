using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// LevelManager's layout load and save and its grid rules, the paths over the grid, and the
// room view of playarea.
public class LevelLayoutTests : GameTest
{
	static LevelManager Lm { get { return LevelManager.instance; } }

	// A dorm of its own in the data folder (the shipped one changes with the design): 0 floor (16 by 16), 1 and 2 walls
	// above and left of it, 3 room shell, 4 bed (x 0-7, y 0-3), 5 desk (x 10-13, y 0-1), 6 chair, 7 shelf on the desk's
	// wall, 8 wardrobe, 9 flat rug (x 5-10, y 8-11).
	const string Dorm = "{\"ol\":[{\"id\":501,\"X\":0,\"Y\":0},{\"id\":502,\"X\":0,\"Y\":-1},{\"id\":502,\"X\":-1,\"Y\":0,\"R\":90},"
		+ "{\"id\":503,\"X\":0,\"Y\":0},{\"id\":301,\"X\":0,\"Y\":0},{\"id\":303,\"X\":10,\"Y\":0},{\"id\":302,\"X\":11,\"Y\":2},"
		+ "{\"id\":307,\"X\":10,\"Y\":0},{\"id\":304,\"X\":0,\"Y\":6,\"R\":90},{\"id\":305,\"X\":5,\"Y\":8}],\"wp\":312,\"fp\":310}";

	void LoadDorm()
	{
		File.WriteAllText(Path.Combine(DataDir, "TestDorm.txt"), Dorm);
		Assert.True(Lm.LoadLevel("TestDorm", true, true));
		Lm.CreateObjects(true, -1);
	}

	static LevelObject Place(int id, int x, int y)
	{
		return Lm.GetObject(Lm.CreateStaticObject(ItemTemplateManager.getTemplate(id), x, y, 0));
	}

	static string Walk(LevelObject ignore, float x, float y)
	{
		bool soft = false, hard = false;
		LevelObject obstacle = null;
		bool blocked = Lm.CheckTileCollision(ignore, x, y, ref soft, ref hard, ref obstacle);
		return blocked + " " + soft + " " + hard + " " + (obstacle == null ? "-" : obstacle.Template.Name);
	}

	[Fact]
	public void LoadLevelReplacesTheRoomFromItsSource()
	{
		JSON shipped = new JSON();
		shipped.serialized = Resources.Load<TextAsset>("Levels/PlayerDorm").text;
		JSON[] listed = shipped.ToArray<JSON>("ol");
		Assert.True(Lm.LoadLevel("PlayerDorm", true, false));
		Lm.CreateObjects(true, -1);
		Assert.Equal(listed.Length, Lm.GetNumObjects());
		// each entry as it was written, in the short form or the long one (which keeps an unlock stage)
		int collision = 0;
		for (int i = 0; i < listed.Length; i++)
		{
			LevelObject o = Lm.GetObject(i);
			Assert.Equal(listed[i].serialized, listed[i]["templateName"] != null ? ((JSON)o).serialized : o.toJSON().serialized);
			collision += o.Template.ObjectType == LevelObjectType.CollisionOnly ? 1 : 0;
		}
		Assert.Equal(new[] { shipped.ToInt("wp"), shipped.ToInt("fp") }, new[] { Lm.GetWallpaper().ItemID, Lm.GetFlooring().ItemID });
		Assert.NotEmpty(Lm.GetFloorObjects());
		Assert.All(Lm.GetFloorObjects(), f => Assert.Equal(501, f.Template.ItemID));
		LevelObject last = Lm.GetObject(listed.Length - 1);

		Assert.False(Lm.LoadLevel("PlayerDorm", true, true));
		Assert.Equal(listed.Length, Lm.GetNumObjects());

		// without collision: no floors or walls, and the old objects' GameObjects are gone
		Assert.NotEqual(0, collision);
		Assert.True(Lm.LoadLevel("PlayerDorm", false, false));
		Assert.Equal(listed.Length - collision, Lm.GetNumObjects());
		Assert.Empty(Lm.GetFloorObjects());
		Assert.Null(last.m_GameObject);

		Assert.False(Lm.LoadLevel("NoSuchRoom", true, false));
		Assert.Equal(0, Lm.GetNumObjects());
	}

	[Fact]
	public void SavedLayoutsLoadBackAsTheyWereWritten()
	{
		LoadDorm();
		LevelObject chair = Lm.GetObject(6);
		chair.SetPosition(3, 12);
		chair.SetRotation(90);
		Lm.GetObject(4).IncrementMaterial(0);
		Lm.GetObject(5).SetSelectionType(LevelObject.eObjectSelectionType.Locked);
		Lm.GetObject(3).SetArchiveObject(false);
		Lm.SetWallpaper(ItemTemplateManager.getTemplate(313));

		JSON level = Lm.GetJSON16();
		JSON[] ol = level.ToArray<JSON>("ol");
		Assert.Equal(9, ol.Length);
		Assert.Equal("{\"id\":501,\"X\":0,\"Y\":0}", ol[0].serialized);
		Assert.Equal("{\"id\":301,\"X\":0,\"Y\":0,\"MV0\":1}", ol[3].serialized);
		Assert.Equal("{\"id\":303,\"X\":10,\"Y\":0,\"ST\":2}", ol[4].serialized);
		Assert.Equal("{\"id\":302,\"X\":3,\"Y\":12,\"R\":90}", ol[5].serialized);
		Assert.Equal(new[] { 313, 310, PlayerManager.GetFairyLevel(), PlayerManager.House }, new[] { level.ToInt("wp"), level.ToInt("fp"), level.ToInt("fl"), level.ToInt("ho") });

		Lm.SaveLevel("TestDorm", true);
		Assert.True(Lm.LoadLevel("PlayerDorm", true, false));
		Assert.True(Lm.LoadLevel("TestDorm", true, true));
		Assert.Equal(level.serialized, Lm.GetJSON16().serialized);

		// A friend's layout keeps its owner's level and house; the data folder's file is read when no copy is kept
		File.WriteAllText(Path.Combine(DataDir, "Friend.txt"), "{\"ol\":[{\"id\":305,\"X\":1,\"Y\":2}],\"fl\":99,\"ho\":9}");
		Assert.True(Lm.LoadLevel("Friend", true, true));
		Assert.Equal(new[] { 99, 9 }, new[] { Lm.GetFairyLevel(), Lm.GetFairyHouse() });
		Assert.Null(Lm.GetWallpaper());
		Assert.Equal(PlayerManager.GetFairyLevel(), Lm.GetJSON16().ToInt("fl"));
		Lm.SaveLevel("Copy", false);
		Assert.Equal(Lm.GetJSON16().serialized, File.ReadAllText(Path.Combine(DataDir, "Copy.txt")));
	}

	// A saved dorm (short form, no unlock stages) keeps its furniture but takes its floors, walls and
	// shell from the shipped layout, so it grows at UNLOCK_LARGER_DORM_1 as a new one does.
	[Fact]
	public void ASavedDormGrowsAtTheLargerDormLevel()
	{
		int larger = int.Parse(SettingsManager.GetSettingsItem("UNLOCK_LARGER_DORM_1"));
		File.WriteAllText(Path.Combine(DataDir, "PlayerDorm.txt"), Dorm);
		foreach (int level in new[] { larger - 1, larger })
		{
			Assert.True(Lm.LoadLevel("PlayerDorm", true, true));
			Lm.CreateObjects(true, level);
			Assert.Equal(level < larger ? 1 : 2, Lm.GetFloorObjects().Count);
			Assert.Equal(level < larger ? "True False False -" : "False False False -", Walk(null, 20f, 5f));
			Assert.Equal("True True False Bed01", Walk(null, 1f, 1f));
		}
	}

	[Fact]
	public void PlacedFurnitureIsValidOnlyOnFreeFloor()
	{
		LoadDorm();
		LevelObject bed = Lm.GetObject(4), shelf = Lm.GetObject(7);
		// the shelf stands over the desk a level up, with the wall behind it
		Assert.False(shelf.IsCurrentlyColliding());
		Assert.True(shelf.IsCurrentlyAttachedToWall());

		LevelObject chair = Place(302, 3, 12);
		Assert.False(chair.IsCurrentlyColliding());
		Assert.True(chair.IsCurrentlyCollidingWithFloor());

		chair.SetPosition(15, 12);
		Assert.Equal(new[] { 0, 1, 0, 1 }, chair.GetTileCollisionStatus());
		Assert.False(chair.IsCurrentlyCollidingWithFloor());

		chair.SetPosition(8, -1);
		Assert.Equal(new[] { 1, 1, 0, 0 }, chair.GetTileCollisionStatus());
		Assert.True(chair.IsCurrentlyCollidingWithImpenetrable());

		chair.SetPosition(7, 3);
		Assert.Equal(new[] { 1, 0, 0, 0 }, chair.GetTileCollisionStatus());
		Assert.True(chair.IsCurrentlyCollidingWithFloor());
		Assert.False(chair.IsCurrentlyCollidingWithImpenetrable());
		Assert.True(bed.IsCurrentlyColliding());

		// onto the flat rug: valid, and the bed is free again; a flat rug on the flat rug is not
		chair.SetPosition(6, 9);
		Assert.False(chair.IsCurrentlyColliding());
		Assert.False(bed.IsCurrentlyColliding());
		Assert.True(Place(306, 6, 9).IsCurrentlyColliding());

		// a wall item needs a wall behind its back edge, which turns with it
		shelf.SetPosition(3, 14);
		Assert.Equal(new[] { 1, 1, 1, 1 }, shelf.GetTileCollisionStatus());
		Assert.False(shelf.IsCurrentlyAttachedToWall());
		shelf.SetRotation(270);
		shelf.SetPosition(0, 12);
		Assert.False(shelf.IsCurrentlyColliding());
		shelf.SetRotation(90);
		Assert.True(shelf.IsCurrentlyColliding());
	}

	[Fact]
	public void CharactersWalkAndStandOnlyOnFreeFloorTiles()
	{
		LoadDorm();
		LevelObject bed = Lm.GetObject(4);
		Assert.Equal("False False False -", Walk(null, 3.5f, 12.2f));
		Assert.Equal("True True False Bed01", Walk(null, 7.9f, 3.9f));
		Assert.Equal("True False True DormWall", Walk(null, -1f, 5f));
		Assert.Equal("True False False -", Walk(null, 20f, 20f));
		Assert.Equal("False False False -", Walk(null, 6f, 10f));
		Assert.Equal("False False False -", Walk(bed, 1f, 1f));
		// the shelf hung over the desk (and listed after it) is no obstacle
		Assert.Equal("True True False Desk01", Walk(null, 10f, 0f));

		for (int i = 0; i < 20; i++)
		{
			Vector3 tile = Vector3.zero, world = Vector3.zero;
			Assert.True(Lm.GetRandomFloorPosition(ref tile, false));
			Assert.StartsWith("False", Walk(null, tile.x, -tile.z));
			Assert.True(Lm.GetRandomFloorPosition(ref world));
			Assert.Equal(0.25f, world.y);
			Assert.Equal(0.5f, world.x / LevelManager.m_GridTileSize % 1f);
			Assert.StartsWith("False", Walk(null, world.x / LevelManager.m_GridTileSize, -world.z / LevelManager.m_GridTileSize));
		}
		Vector3 none = Vector3.zero;
		Assert.False(Lm.GetRandomFloorPosition(ref none, true, new List<LevelObject> { bed }));
	}

	static int Pick(float x, float z, float tolerance = 0f, bool lockImmovable = false, int category = -1)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(x, 0f, z));
		Host.Touch(s.x, s.y);
		playarea.instance.Update();
		int index = -1;
		return Lm.IsObjectUnderMousePos(ref index, tolerance, lockImmovable, category) ? index : -1;
	}

	[Fact]
	public void TouchPicksTheNearestMovableFurniture()
	{
		LoadDorm();
		GameObject cam = new GameObject("Cam");
		cam.AddComponent<Camera>().orthographic = true;
		cam.transform.position = new Vector3(2f, 10f, -2f);
		cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		Place(305, 0, 0);

		// the bed (world x 0 to 2, z 0 to -1), above the rug just laid under it
		Assert.Equal(4, Pick(1f, -0.5f));
		Assert.Equal(-1, Pick(3f, -3.2f));
		Assert.Equal(-1, Pick(2.03f, -0.5f));
		Assert.Equal(4, Pick(2.03f, -0.5f, 5f));
		Assert.Equal(10, Pick(1f, -0.5f, 0f, false, (int)Category.Rugs));
		Lm.GetObject(4).SetSelectionType(LevelObject.eObjectSelectionType.Locked);
		Assert.Equal(4, Pick(1f, -0.5f));
		Assert.Equal(10, Pick(1f, -0.5f, 0f, true));
	}

	[Fact]
	public void WallPiecesAreAdjacentOnlyEdgeToEdge()
	{
		LoadDorm();
		// around the top wall (x 0-15, y -1): four pieces edge to edge and one corner to corner
		LevelObject right = Place(502, 16, -1), left = Place(502, -16, -1), above = Place(502, 0, -2), below = Place(502, 8, 0);
		Place(502, 16, -2);
		Assert.Equal(new[] { right, left, above, below }, Lm.GetAdjacentObjects(1));
	}

	[Fact]
	public void TheViewStartsAtTheRoomsDefaultAndEasesWithinItsBounds()
	{
		new GameObject("RoomInfo").AddComponent<RoomInfo>().m_ScrollBounds = new RoomScrollBounds { m_MinX = 0f, m_MaxX = 100f, m_MinY = 5f, m_MaxY = 50f, m_DefaultX = 10f, m_DefaultY = 20f, m_DefaultZoom = 1.5f };
		playarea view = playarea.instance;
		view.Init();
		Assert.Equal(new[] { 10f, 20f, 1.5f }, new[] { view.GetPlayAreaXPOI(), view.GetPlayAreaYPOI(), view.GetPlayAreaZoomScale() });

		view.SetPlayAreaXPOI(500f);
		view.SetPlayAreaYPOI(-5f);
		view.SetPlayAreaZoomScale(9f);
		view.ClampGamePOI();
		Assert.Equal(new[] { 100f, 5f, 2f }, new[] { view.GetDestPlayAreaXPOI(), view.GetDestPlayAreaYPOI(), view.GetPlayAreaZoomScale() });
		view.UpdatePlayAreaPOI(0.05f);
		Assert.Equal(55f, view.GetPlayAreaXPOI(), 3);
		view.UpdatePlayAreaPOI(1f);
		Assert.Equal(100f, view.GetPlayAreaXPOI());
	}

	// A reloaded layout puts the bed's turn and colour and the shell's flooring back on their meshes.
	[Fact]
	public void AReloadedLayoutDressesItsMeshes()
	{
		Scenes.Register();
		LoadDorm();
		LevelObject bed = Lm.GetObject(4);
		bed.SetRotation(90);
		bed.IncrementMaterial(0);
		bed.IncrementMaterial(0);
		Lm.SetFlooring(ItemTemplateManager.getTemplate(311));
		Lm.SaveLevel("TestDorm", true);
		Lm.SetFlooring(ItemTemplateManager.getTemplate(310));
		Assert.True(Lm.LoadLevel("TestDorm", true, true));
		Lm.CreateObjects(true, -1);
		Assert.Equal(90, Lm.GetObject(4).GetRotation());
		Assert.Equal("Bed01Green", Materials(Lm.GetObject(4)));
		Assert.Equal("Wallpaper01, Floor02", Materials(Lm.GetObject(3)));
	}

	static string Materials(LevelObject obj)
	{
		return string.Join(", ", Array.ConvertAll(obj.m_GameObject.GetComponent<Renderer>().sharedMaterials, m => m.name));
	}

	// A 16x16 dorm floor with a wall down column 8 to row Bottom, loaded as the game loads a room.
	static void Room(int bottom)
	{
		EncryptedPlayerPrefs.SetString("TestRoom16", "{\"ol\":[{\"id\":501,\"X\":0,\"Y\":0},{\"id\":502,\"X\":8,\"Y\":" + (bottom - 15) + ",\"R\":90}]}");
		Assert.True(LevelManager.instance.LoadLevel("TestRoom", true, true));
		LevelManager.instance.CreateObjects(false, -1);
	}

	static List<Vector2i> Search(Vector2i from, Vector2i to)
	{
		return new ShortestPathGraphSearch<Vector2i, Vector2i>(new ShortestPathFinder()).GetShortestPath(from, to);
	}

	[Fact]
	public void PathGoesTheShortestWayAroundWallsAndNoneWhenWalledIn()
	{
		Room(11);
		Vector2i tile = new Vector2i(2, 2), goal = new Vector2i(14, 2);
		List<Vector2i> steps = Search(tile, goal);
		float cost = 0f;
		bool viaGap = false;
		foreach (Vector2i step in steps)
		{
			tile += step;
			cost += step.magnitude;
			viaGap |= tile.Equals(new Vector2i(8, 12));
			bool soft = false, hard = false;
			LevelObject obstacle = null;
			Assert.False(LevelManager.instance.CheckTileCollision(null, tile.x, tile.y, ref soft, ref hard, ref obstacle));
		}
		Assert.Equal(goal, tile);
		Assert.True(viaGap);
		// Round the wall's end (8,12): 6 diagonal and 4 straight steps each way, no cheaper way.
		Assert.Equal(20, steps.Count);
		Assert.Equal(2f * (6f * Mathf.Sqrt(2f) + 4f), cost, 3);

		// A character sent across walks the found tiles (down to row 12) and ends on the spot.
		PathFollowingObject walker = new GameObject("Walker").AddComponent<PathFollowingObject>();
		walker.transform.position = new Vector3(0.625f, 0f, -0.625f);
		Vector3 spot = new Vector3(3.625f, 0f, -0.625f);
		walker.SetDestination(spot);
		float deepest = 0f;
		for (int i = 0; i < 600 && !walker.IsIdle(); i++)
		{
			Host.Frame();
			deepest = Mathf.Min(deepest, walker.transform.position.z);
		}
		Assert.True((walker.transform.position - spot).magnitude < 0.001f);
		Assert.True(deepest < -3f);

		Room(15);
		Assert.Null(Search(new Vector2i(2, 2), goal));
		walker.SetDestination(new Vector3(0.625f, 0f, -0.625f));
		Assert.True(walker.IsIdle());
	}
}

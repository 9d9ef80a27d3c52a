using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The room's placed objects on a grid of m_GridTileSize world units (grid x along world x, grid y
/// along world -z): loads and saves the layout, makes the objects' GameObjects and answers the
/// grid's floor and collision questions. Floors are CollisionOnly items, walls impenetrable ones,
/// RenderOnly items are room shells taking the wallpaper and flooring, all others are furniture.
/// Made on first use, like the gizmos.
/// </summary>
public class LevelManager
{
	public static float m_GridTileSize = 0.25f;

	private static LevelManager m_Instance = null;

	private List<LevelObject> m_Objects = new List<LevelObject>();
	private List<LevelObjectType> m_HiddenTypes = new List<LevelObjectType>();
	private ItemTemplate m_Wallpaper;
	private ItemTemplate m_Flooring;
	private int m_FairyLevel;
	private int m_FairyHouse;

	public static LevelManager instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new LevelManager();
			}

			return m_Instance;
		}
	}

	/// <summary>
	/// bLocal: the device's copy, EncryptedPlayerPrefs "&lt;name&gt;16" (as GetJSON16 writes it and
	/// the server download restores it), else the file "&lt;data folder&gt;/&lt;name&gt;.txt"; with
	/// neither it returns false and keeps the current level. Otherwise the default layout, Resources
	/// "Levels/&lt;name&gt;" (none gives an empty room). A saved room takes its floors, walls and shell
	/// from the default layout, whose long-form entries keep the unlock stages the save's short form
	/// drops, and only the furniture from the save. bCollision false leaves out the floors and walls.
	/// The objects get their GameObjects in CreateObjects.
	/// </summary>
	public bool LoadLevel(string RoomName, bool bCollision, bool bLocal)
	{
		string Text = null;
		string FilePath = Helpers.GetFileFolderPath() + RoomName + ".txt";
		TextAsset Asset = Resources.Load("Levels/" + RoomName, typeof(TextAsset)) as TextAsset;
		if (!bLocal)
		{
			if (Asset != null)
				Text = Asset.text;
		}
		else if (EncryptedPlayerPrefs.HasKey(RoomName + "16"))
			Text = EncryptedPlayerPrefs.GetString(RoomName + "16");
		else if (File.Exists(FilePath))
			Text = File.ReadAllText(FilePath);
		else
			return false;

		foreach (LevelObject Obj in m_Objects)
			Obj.DeleteObject();
		m_Objects.Clear();
		m_HiddenTypes.Clear();

		JSON Level = new JSON();
		Level.serialized = Text;
		JSON Default = new JSON();
		Default.serialized = bLocal && Asset != null ? Asset.text : null;
		List<JSON> Objects = new List<JSON>(Default.ToArray<JSON>("ol") ?? new JSON[0]);
		int NumDefault = Objects.Count;
		Objects.AddRange(Level.ToArray<JSON>("ol") ?? new JSON[0]);
		for (int i = 0; i < Objects.Count; i++)
		{
			// Entries naming a templateName are in the long form of older saves and of a layout's staged parts
			LevelObject Obj = Objects[i]["templateName"] != null ? (LevelObject)Objects[i] : new LevelObject(Objects[i]);
			if (Obj.Template != null && (bCollision || Obj.Template.ObjectType != LevelObjectType.CollisionOnly)
				&& (NumDefault == 0 || (i < NumDefault) == (Obj.Template.ObjectType != 0)))
				m_Objects.Add(Obj);
		}

		m_Wallpaper = Level["wp"] != null ? ItemTemplateManager.getTemplate(Level.ToInt("wp")) : null;
		m_Flooring = Level["fp"] != null ? ItemTemplateManager.getTemplate(Level.ToInt("fp")) : null;
		m_FairyLevel = Level["fl"] != null ? Level.ToInt("fl") : PlayerManager.GetFairyLevel();
		m_FairyHouse = Level["ho"] != null ? Level.ToInt("ho") : PlayerManager.House;
		return Text != null;
	}

	/// <summary>
	/// bLocal: into EncryptedPlayerPrefs "&lt;name&gt;16"; otherwise into the file
	/// "&lt;data folder&gt;/&lt;name&gt;.txt". Both are read back by LoadLevel.
	/// </summary>
	public void SaveLevel(string RoomName, bool bLocal)
	{
		string Text = GetJSON16().serialized;
		if (bLocal)
			EncryptedPlayerPrefs.SetString(RoomName + "16", Text);
		else
			File.WriteAllText(Helpers.GetFileFolderPath() + RoomName + ".txt", Text);
	}

	/// <summary>
	/// {"ol":[objects in LevelObject.toJSON's short form], "wp":wallpaper id, "fp":flooring id,
	/// "fl":fairy level, "ho":house}; objects not marked for archiving are left out, and the owner's
	/// level and house are the player's.
	/// </summary>
	public JSON GetJSON16()
	{
		List<JSON> Objects = new List<JSON>();
		foreach (LevelObject Obj in m_Objects)
		{
			JSON ObjJSON = Obj.GetArchiveObject() ? Obj.toJSON() : null;
			if (ObjJSON != null)
				Objects.Add(ObjJSON);
		}

		JSON Level = new JSON();
		Level["ol"] = Objects;
		if (m_Wallpaper != null)
			Level["wp"] = m_Wallpaper.ItemID;
		if (m_Flooring != null)
			Level["fp"] = m_Flooring.ItemID;
		Level["fl"] = PlayerManager.GetFairyLevel();
		Level["ho"] = PlayerManager.House;
		return Level;
	}

	/// <summary>
	/// Makes the GameObjects of the objects unlocked at UnlockStage (-1: all of them), then, with
	/// bDynamicMaterials, dresses the room shells in the wallpaper and flooring.
	/// </summary>
	public void CreateObjects(bool bDynamicMaterials, int UnlockStage)
	{
		foreach (LevelObject Obj in m_Objects)
		{
			if (UnlockStage < 0 || Obj.GetUnlockStage() <= UnlockStage)
			{
				Obj.CreateObject();
				ShowObject(Obj);
			}
		}

		if (bDynamicMaterials)
			ApplyDecoration();
	}

	public int CreateStaticObject(ItemTemplate Template, int GridX, int GridY, int Rotation)
	{
		LevelObject Obj = new LevelObject();
		Obj.SetDefaults(Template, GridX, GridY, Rotation);
		m_Objects.Add(Obj);
		Obj.CreateObject();
		ShowObject(Obj);
		return m_Objects.Count - 1;
	}

	/// <summary>
	/// The item's prefab from Resources "Dorm/DynamicItems/&lt;PrefabName&gt;", or an empty
	/// GameObject when there is none (LevelObject names either after the item).
	/// </summary>
	public GameObject ExtInstantiate(ItemTemplate Template, Vector3 Position, Quaternion Rotation)
	{
		GameObject Prefab = Resources.Load("Dorm/DynamicItems/" + Template.PrefabName, typeof(GameObject)) as GameObject;
		if (Prefab != null)
			return GameObject.Instantiate(Prefab, Position, Rotation) as GameObject;

		GameObject Obj = new GameObject(Template.Name);
		Obj.transform.position = Position;
		Obj.transform.rotation = Rotation;
		return Obj;
	}

	public void ExtDestroy(GameObject Obj)
	{
		GameObject.Destroy(Obj);
	}

	public LevelObject GetObject(int Index)
	{
		return m_Objects[Index];
	}

	public int GetNumObjects()
	{
		return m_Objects.Count;
	}

	public void DeleteObject(int Index)
	{
		DeleteObject(m_Objects[Index]);
	}

	public void DeleteObject(LevelObject Obj)
	{
		Obj.DeleteObject();
		m_Objects.Remove(Obj);
		foreach (LevelObject Other in m_Objects)
			CalculateCollision(Other);
	}

	public List<LevelObject> GetFloorObjects()
	{
		List<LevelObject> Floors = new List<LevelObject>();
		foreach (LevelObject Obj in m_Objects)
		{
			if (IsFloor(Obj))
				Floors.Add(Obj);
		}
		return Floors;
	}

	public LevelObject GetHighLightedObject()
	{
		foreach (LevelObject Obj in m_Objects)
		{
			if (Obj.GetHighlighted())
				return Obj;
		}
		return null;
	}

	/// <summary>
	/// The room owner's level and house, as the loaded layout gives them (the player's when it
	/// doesn't).
	/// </summary>
	public int GetFairyLevel()
	{
		return m_FairyLevel;
	}

	public int GetFairyHouse()
	{
		return m_FairyHouse;
	}

	public ItemTemplate GetWallpaper()
	{
		return m_Wallpaper;
	}

	public ItemTemplate GetFlooring()
	{
		return m_Flooring;
	}

	/// <summary>
	/// Returns whether the wallpaper changed.
	/// </summary>
	public bool SetWallpaper(ItemTemplate Template)
	{
		if (m_Wallpaper == Template)
			return false;
		m_Wallpaper = Template;
		ApplyDecoration();
		return true;
	}

	public bool SetFlooring(ItemTemplate Template)
	{
		if (m_Flooring == Template)
			return false;
		m_Flooring = Template;
		ApplyDecoration();
		return true;
	}

	/// <summary>
	/// Shows or hides the objects of that type; a loaded level shows every type.
	/// </summary>
	public void ToggleObjectTypeDisplay(LevelObjectType Type)
	{
		if (!m_HiddenTypes.Remove(Type))
			m_HiddenTypes.Add(Type);
		foreach (LevelObject Obj in m_Objects)
			ShowObject(Obj);
	}

	/// <summary>
	/// Runs each object's build timer and puts its GameObject where the object is.
	/// </summary>
	public void UpdateObjects(float fDeltaTime)
	{
		double CurrentTime = TimeManager.GetTime();
		foreach (LevelObject Obj in m_Objects)
		{
			if (Obj.m_GameObject == null)
				continue;
			Obj.Update(CurrentTime);
			Obj.UpdateObject(fDeltaTime);
			float Scale = Obj.GetRenderScale();
			Obj.m_GameObject.transform.position = Obj.GetRenderPosition(true);
			Obj.m_GameObject.transform.rotation = Quaternion.Euler(0.0f, Obj.GetRenderRotation(), 0.0f);
			Obj.m_GameObject.transform.localScale = new Vector3(Scale, Scale, Scale);
		}
	}

	/// <summary>
	/// Refreshes the object's tile states and flags, then those of every other object, since its
	/// move may have freed or taken their tiles.
	/// </summary>
	public void CalculateObjectCollision(LevelObject Obj)
	{
		CalculateCollision(Obj);
		foreach (LevelObject Other in m_Objects)
		{
			if (Other != Obj)
				CalculateCollision(Other);
		}
	}

	/// <summary>
	/// Whether a character can't stand on the tile: it is off the floor, or under an impenetrable
	/// object (bHard) or a standing one (bSoft: furniture with a height, not hung on a wall), which
	/// goes in Obstacle. IgnoreObject is left out.
	/// </summary>
	public bool CheckTileCollision(LevelObject IgnoreObject, float TileX, float TileY, ref bool bSoft, ref bool bHard, ref LevelObject Obstacle)
	{
		int X = Mathf.FloorToInt(TileX);
		int Y = Mathf.FloorToInt(TileY);
		bool bOnFloor = false;
		bool bBlocked = false;
		foreach (LevelObject Obj in m_Objects)
		{
			if (Obj == IgnoreObject || !Covers(Obj, X, Y))
				continue;
			if (IsFloor(Obj))
			{
				bOnFloor = true;
				continue;
			}

			if (Obj.IsImpenetrable())
				bHard = true;
			else if (Obj.GetTemplateType() == 0 && Obj.GetHeight() > 0 && !Obj.IsAttachToWallOnly())
				bSoft = true;
			else
				continue;
			Obstacle = Obj;
			bBlocked = true;
		}
		return bBlocked || !bOnFloor;
	}

	/// <summary>
	/// The impenetrable objects sharing an edge with the object's tiles.
	/// </summary>
	public List<LevelObject> GetAdjacentObjects(int Index)
	{
		List<LevelObject> Adjacent = new List<LevelObject>();
		int X, Y, SizeX, SizeY, OtherX, OtherY, OtherSizeX, OtherSizeY;
		GetFootprint(m_Objects[Index], out X, out Y, out SizeX, out SizeY);
		foreach (LevelObject Other in m_Objects)
		{
			GetFootprint(Other, out OtherX, out OtherY, out OtherSizeX, out OtherSizeY);
			bool bOverlapX = OtherX < X + SizeX && X < OtherX + OtherSizeX;
			bool bOverlapY = OtherY < Y + SizeY && Y < OtherY + OtherSizeY;
			bool bTouchX = OtherX == X + SizeX || X == OtherX + OtherSizeX;
			bool bTouchY = OtherY == Y + SizeY || Y == OtherY + OtherSizeY;
			if (Other.IsImpenetrable() && ((bOverlapX && bTouchY) || (bOverlapY && bTouchX)))
				Adjacent.Add(Other);
		}
		return Adjacent;
	}

	/// <summary>
	/// A random free floor tile (CheckTileCollision false) of a random floor object, in ten tries:
	/// its centre in world units at the height characters stand at, or with bWorldPosition false the
	/// tile as (x, 0, -y). False when none was found.
	/// </summary>
	public bool GetRandomFloorPosition(ref Vector3 Position, bool bWorldPosition = true, List<LevelObject> FloorObjects = null)
	{
		if (FloorObjects == null)
			FloorObjects = GetFloorObjects();

		for (int i = 0; i < 10 && FloorObjects.Count > 0; i++)
		{
			int X, Y, SizeX, SizeY;
			GetFootprint(FloorObjects[Random.Range(0, FloorObjects.Count)], out X, out Y, out SizeX, out SizeY);
			X += Random.Range(0, SizeX);
			Y += Random.Range(0, SizeY);
			bool bSoft = false, bHard = false;
			LevelObject Obstacle = null;
			if (!CheckTileCollision(null, X, Y, ref bSoft, ref bHard, ref Obstacle))
			{
				if (bWorldPosition)
					Position = new Vector3((X + 0.5f) * m_GridTileSize, 0.25f, -(Y + 0.5f) * m_GridTileSize);
				else
					Position = new Vector3(X, 0.0f, -Y);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The nearest object of that Category (-1: any) whose box the touch ray meets; see HitObject.
	/// </summary>
	public bool IsObjectUnderMousePos(ref int HitObjectIdx, float Tolerance, bool bLockImmovableObjects, int CategoryFilter)
	{
		bool bHit = false;
		float Nearest = float.MaxValue;
		for (int i = 0; i < m_Objects.Count; i++)
		{
			float Distance;
			if ((CategoryFilter == -1 || (int)m_Objects[i].Template.ItemCategory == CategoryFilter) && HitObject(i, Tolerance, bLockImmovableObjects, out Distance) && Distance < Nearest)
			{
				Nearest = Distance;
				HitObjectIdx = i;
				bHit = true;
			}
		}
		return bHit;
	}

	public bool IsSpecificObjectUnderMousePos(int ObjectIdx, float Tolerance, bool bLockImmovableObjects)
	{
		float Distance;
		return HitObject(ObjectIdx, Tolerance, bLockImmovableObjects, out Distance);
	}

	/// <summary>
	/// Sends a tap on a collider to it: an AITrigger counts the hit, anything else gets TriggerHit.
	/// Returns whether the tap met a collider.
	/// </summary>
	public bool ProcessTriggerHits()
	{
		RaycastHit Hit;
		if (Camera.main == null || !Physics.Raycast(Camera.main.ScreenPointToRay(playarea.instance.GetMouseXY()), out Hit))
			return false;

		AITrigger Trigger = Hit.collider.GetComponent<AITrigger>();
		if (Trigger != null)
			Trigger.NumHits++;
		else
			Hit.collider.SendMessage("TriggerHit", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>
	/// Whether the touch ray meets the object's box (its tiles, its height in tiles at least one),
	/// grown by Tolerance screen pixels. Floors, walls, room shells, objects without a visible
	/// GameObject and, with bLockImmovableObjects, objects that can't be moved are never hit.
	/// </summary>
	private bool HitObject(int Index, float Tolerance, bool bLockImmovableObjects, out float Distance)
	{
		LevelObject Obj = m_Objects[Index];
		Camera Cam = Camera.main;
		Distance = 0.0f;
		if (Cam == null || Obj.m_GameObject == null || !Obj.m_GameObject.activeInHierarchy || Obj.GetTemplateType() != 0)
			return false;
		if (bLockImmovableObjects && Obj.GetSelectionType() != LevelObject.eObjectSelectionType.Full)
			return false;

		int SizeX = 0, SizeY = 0;
		Obj.GetGridSize(ref SizeX, ref SizeY);
		float Height = Mathf.Max(Obj.GetHeight(), 1) * m_GridTileSize;
		Bounds Box = new Bounds(Obj.GetRenderPosition(true) + new Vector3(0.0f, Height * 0.5f, 0.0f), new Vector3(SizeX * m_GridTileSize, Height, SizeY * m_GridTileSize));
		// On an orthographic camera a pixel is 2 * size / screen height world units; Expand takes
		// the growth of both sides together
		if (Cam.orthographic)
			Box.Expand(Tolerance * 4.0f * Cam.orthographicSize / Screen.height);
		return Box.IntersectRay(Cam.ScreenPointToRay(playarea.instance.GetMouseXY()), out Distance);
	}

	/// <summary>
	/// Fills the object's tile states (LevelObject.SELECTABLETILE, row by row) and flags. A
	/// furniture tile is invalid off the floor, on an impenetrable object, on furniture of the same
	/// level that is as flat (height 0) as it, or, for a wall-only object, on its back edge (the
	/// grid's -y at rotation 0, turning with it) without a wall behind.
	/// </summary>
	private void CalculateCollision(LevelObject Obj)
	{
		int X, Y, SizeX, SizeY;
		GetFootprint(Obj, out X, out Y, out SizeX, out SizeY);
		int[] Status = Obj.GetTileCollisionStatus();
		bool bFurniture = Obj.GetTemplateType() == 0;
		bool bColliding = false, bOnFloor = true, bHard = false, bAttached = true;
		int BackX = Obj.GetRotation() == 90 ? 1 : Obj.GetRotation() == 270 ? -1 : 0;
		int BackY = Obj.GetRotation() == 0 ? -1 : Obj.GetRotation() == 180 ? 1 : 0;

		for (int TileY = 0; TileY < SizeY; TileY++)
		{
			for (int TileX = 0; TileX < SizeX; TileX++)
			{
				int Tile = 0;
				bool bTileOnFloor = !bFurniture;
				foreach (LevelObject Other in m_Objects)
				{
					if (!bFurniture || Other == Obj || !Covers(Other, X + TileX, Y + TileY))
						continue;
					if (IsFloor(Other))
					{
						bTileOnFloor = true;
						continue;
					}
					if (Other.IsImpenetrable())
						bHard = true;
					else if (Other.GetTemplateType() != 0 || Other.GetLevel() != Obj.GetLevel() || (Other.GetHeight() > 0) != (Obj.GetHeight() > 0))
						continue;
					Tile = (int)LevelObject.SELECTABLETILE.SELECTABLE_INVALID;
				}

				bool bBackEdge = TileX + BackX < 0 || TileX + BackX >= SizeX || TileY + BackY < 0 || TileY + BackY >= SizeY;
				if (bFurniture && Obj.IsAttachToWallOnly() && bBackEdge)
				{
					bool bSoftBehind = false, bWallBehind = false;
					LevelObject Behind = null;
					CheckTileCollision(Obj, X + TileX + BackX, Y + TileY + BackY, ref bSoftBehind, ref bWallBehind, ref Behind);
					if (!bWallBehind)
					{
						bAttached = false;
						Tile = (int)LevelObject.SELECTABLETILE.SELECTABLE_INVALID;
					}
				}

				if (!bTileOnFloor)
				{
					bOnFloor = false;
					Tile = (int)LevelObject.SELECTABLETILE.SELECTABLE_INVALID;
				}
				Status[TileY * SizeX + TileX] = Tile;
				bColliding |= Tile != 0;
			}
		}

		Obj.SetCurrentlyColliding(bColliding);
		Obj.SetCurrentlyCollidingWithFloor(bOnFloor);
		Obj.SetCurrentlyCollidingWithImpenetrable(bHard);
		Obj.SetCurrentlyAttachedToWall(Obj.IsAttachToWallOnly() && bAttached);
	}

	private void ShowObject(LevelObject Obj)
	{
		if (Obj.m_GameObject != null)
			Obj.m_GameObject.SetActive(!m_HiddenTypes.Contains(Obj.GetTemplateType()));
	}

	/// <summary>
	/// The room shells take the wallpaper and flooring in place of the materials they are made
	/// with, found by name, so each is made again first to take a later choice.
	/// </summary>
	private void ApplyDecoration()
	{
		foreach (LevelObject Obj in m_Objects)
		{
			if (Obj.m_GameObject != null && Obj.GetTemplateType() == LevelObjectType.RenderOnly)
			{
				Obj.CreateObject();
				ShowObject(Obj);
				Obj.SetDynamicMaterials(m_Wallpaper, m_Flooring);
			}
		}
	}

	private static bool IsFloor(LevelObject Obj)
	{
		return Obj.GetTemplateType() == LevelObjectType.CollisionOnly && !Obj.IsImpenetrable();
	}

	/// <summary>
	/// The object's tiles; none until its GameObject is made (the size comes from the template then).
	/// </summary>
	private static void GetFootprint(LevelObject Obj, out int X, out int Y, out int SizeX, out int SizeY)
	{
		X = Y = SizeX = SizeY = 0;
		Obj.GetGridPosition(ref X, ref Y);
		Obj.GetGridSize(ref SizeX, ref SizeY);
	}

	private static bool Covers(LevelObject Obj, int TileX, int TileY)
	{
		int X, Y, SizeX, SizeY;
		GetFootprint(Obj, out X, out Y, out SizeX, out SizeY);
		return TileX >= X && TileY >= Y && TileX < X + SizeX && TileY < Y + SizeY;
	}
}

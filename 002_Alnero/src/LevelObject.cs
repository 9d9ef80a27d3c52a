/*
 * Represents one item placed on a tile grid, built from an ItemTemplate, and the helper data types
 * that describe such items. An instance is filled either from JSON or by SetDefaults, and then
 * CreateObject instantiates its GameObject, copies size and collision flags from the template,
 * applies the saved material variations and asks LevelManager to recompute its collision. After
 * that, Update drives the build timer and the scale spring, and the setters for position,
 * rotation, highlight and materials keep the GameObject, render offset and collision in step.
 * State is saved and restored in two JSON key sets: toJSON and the JSON constructor use short
 * keys, while the implicit and explicit operators use long names. Keys whose value is zero or Full
 * are omitted when writing, and the readers default missing keys back to zero or Full.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelObject
{
	
	//The object gets rendered to the world in the render position which can be slightly different to what the object is doing (collisions, resting position etc)

	

	
	private int m_Length;
	private int m_Depth;
	private int m_Height;
	private int m_Level;
	/// <summary>
	/// One chosen variation per material slot, at most four; each value indexes
	/// Template.MaterialSlots[slot].m_Materials.
	/// </summary>
	private int[] m_MaterialVariationIndex = new int[4];
	/// <summary>
	/// World offset from the grid corner to the visual centre, rebuilt by UpdateRenderOffset from
	/// the footprint and rotation; it stays zero until CreateObject has copied a nonzero size.
	/// </summary>
	private Vector3 m_RenderOffset;
	private bool m_bHighlighted;
	/// <summary>
	/// False only while the build timer set by SetCreationTimestamp is still running, as judged by
	/// Update.
	/// </summary>
	private bool m_bCreated;
	private int m_PrefabIndex;
	private bool m_bIsCurrentlyColliding;
	private bool m_bIsCurrentlyCollidingWithImpenetrable;
	private bool m_bIsCurrentlyCollidingWithFloor;
	private bool m_bIsCurrentlyAttachedToWall;
	/// <summary>
	/// One int per footprint tile (Length * Depth), allocated in CreateObject and null before it; 0
	/// means free, other values follow SELECTABLETILE.
	/// </summary>
	private int[] m_TileCollisionStatus;
	private bool m_bImpenetrable;
	private bool m_bAttachToWallOnly;
	private float m_RenderHeightOffset;
	private bool m_bArchiveObject = true;
	private LevelObjectType m_TemplateType;
	private bool m_bUseDetailedCollision;
	private bool[] m_bTileCollisionGrid;
	/// <summary>
	/// While true, GetRenderScale wobbles; the spring is driven by m_ScaleSpringTimer and ends once
	/// the timer passes 0.5.
	/// </summary>
	private bool m_bScaleSpringActive;
	private float m_ScaleSpringTimer;
	private ItemTemplate m_template;
	private int m_GridPositionX;
	private int m_GridPositionY;
	private int m_Rotation;
	private eObjectSelectionType m_SelectionType;
	private int m_UnlockStage;
	/// <summary>
	/// The build start time and its length; the object counts as created once the time passed to
	/// Update exceeds their sum.
	/// </summary>
	private double m_TimeCreated;
	private double m_CreationDuration;
	/// <summary>
	/// The instantiated scene object; null until CreateObject succeeds and again after
	/// DeleteObject.
	/// </summary>
	public GameObject m_GameObject;



	
	public LevelObject()
	{
		Init();
	}
	
	/// <summary>
	/// Reads the short-key format written by toJSON: "id" for the template, "X", "Y", "R", "ST" and
	/// "MV0" to "MV3". Missing keys fall back to the Init defaults.
	/// </summary>
	public LevelObject(JSON Value)
	{
		Init();
		
		bool DebugThis = false;
		
		if (Value["id"] != null)
		{
			// The template is looked up by numeric id; if "id" is absent, m_template stays null,
			// so CreateObject will build nothing and toJSON will return null.
			m_template = ItemTemplateManager.getTemplate(Value.ToInt("id"));
			
			if (DebugThis)
				Utils.DebugLog ("templateName: " + m_template.Name);
		}
		
		m_GridPositionX = Value.ToInt("X");
		
		if (DebugThis)
			Utils.DebugLog ("gridPositionX: " + m_GridPositionX);
		m_GridPositionY = Value.ToInt("Y");
		
		if (DebugThis)
			Utils.DebugLog ("gridPositionY: " + m_GridPositionY);
		m_Rotation = Value.ToInt("R");
		
		if (DebugThis)
			Utils.DebugLog ("rotation: " + m_Rotation);
		
		// Old dorm saves don't have this value - just override the default to 0
		m_UnlockStage = 0;

		// A missing "ST" means Full, which matches toJSON omitting the key when the value is Full
		// (0).
		if (Value["ST"] != null)
		{
			m_SelectionType = (eObjectSelectionType)Value.ToInt("ST");
			
			if (DebugThis)
				Utils.DebugLog ("selectionType: " + m_SelectionType);
		}
		else
			m_SelectionType = eObjectSelectionType.Full;

		// Old dorm save has this tagged as a single int, but if there are multiple materials, they should be tagged like this
		for (int i=0; i<4; i++)
		{
			// Each slot has its own key, for example "MV2" for slot 2. A missing key means
			// variation 0, because toJSON writes only nonzero values.
			string MatName = "MV" + i;

			if (Value[MatName] != null)
			{
				m_MaterialVariationIndex[i] = Value.ToInt(MatName);
				
				if (DebugThis)
					Utils.DebugLog ("materialVariationIndex: " + m_MaterialVariationIndex[i]);
			}
			else
				// Otherwise, use the default
				m_MaterialVariationIndex[i] = 0;

		}

		// The duration is read only when "timeCreated" is present; otherwise both values are zero,
		// so the object counts as already built.
		if (Value["timeCreated"] != null)
		{
			m_TimeCreated = Value.ToDouble("timeCreated");
			
			if (DebugThis)
				Utils.DebugLog ("timeCreated: " + m_TimeCreated);
			m_CreationDuration = Value.ToDouble("creationDuration");
			
			if (DebugThis)
				Utils.DebugLog ("creationDuration: " + m_CreationDuration);
		}
		else
		{
			m_TimeCreated = 0;
			m_CreationDuration = 0;
		}
	}

	public ItemTemplate Template
	{
		get{ return m_template; }
	}

	private void Init()
	{
		m_GridPositionX = 0;
		m_GridPositionY = 0;
		m_Rotation = 0;
		m_UnlockStage = 0;
		m_SelectionType = eObjectSelectionType.Full;

		m_bHighlighted = false;
		// Starting as created means the first Update with an unfinished timer sees a change from
		// created to in progress and calls SetMaterialShader with InProgress.
		m_bCreated = true;
		m_bUseDetailedCollision = false;
		m_bImpenetrable = false;
		m_bAttachToWallOnly = false;
		m_RenderHeightOffset = 0;
		m_bIsCurrentlyColliding = false;
		m_bIsCurrentlyCollidingWithImpenetrable = false;
		m_bIsCurrentlyCollidingWithFloor = false;
		m_bIsCurrentlyAttachedToWall = false;
		m_bScaleSpringActive = false;
		m_TimeCreated = 0;
		m_CreationDuration = 0;
		m_Level = 0;
		
		m_bArchiveObject = true;

		m_GameObject = null;

		for (int i=0; i<4; i++)
			m_MaterialVariationIndex[i] = 0;
	}
	
	/// <summary>
	/// Destroys through LevelManager and then clears the reference, so a second call does nothing.
	/// </summary>
	public void DeleteObject()
	{
		if (m_GameObject != null)
		{
			LevelManager.instance.ExtDestroy (m_GameObject);
			m_GameObject = null;
		}
	}



	public void Awake()
	{
	}

	public bool GetArchiveObject()
	{
		return(m_bArchiveObject);
	}

	public void SetArchiveObject (bool bArchive)
	{
		m_bArchiveObject = bArchive;
	}



	/// <summary>
	/// Returns 1 plus a sine wave of amplitude 0.1 over the spring timer. For example, a timer of
	/// 0.25 gives sin(pi/2) = 1 and a scale of 1.1, while 0 and 0.5 give about 1.0.
	/// </summary>
	public float GetRenderScale()
	{
		if (m_bScaleSpringActive)
		{
			// A full sine period is one timer unit, so the 0 to 0.5 range covers exactly one rise
			// and fall.
			float a = Mathf.Sin (m_ScaleSpringTimer * 3.1415f * 2.0f) * 0.1f;
			return 1.0f + a;
		}
		else
			return 1.0f;
	}
	
	
	
	/// <summary>
	/// Call once per frame with the game clock. It advances the spring, then compares the clock
	/// with the build end time, and it reacts only on changes of the created state.
	/// </summary>
	public void Update(double CurrentTime)
	{
		//Update spring scale
		if (m_bScaleSpringActive)
		{
			// The timer runs at three times real time, so a spring lasts about 0.5 / 3, or roughly
			// 0.17 seconds of frame time.
			m_ScaleSpringTimer += Time.deltaTime * 3.0f;
			if (m_ScaleSpringTimer > 0.5f)
				m_bScaleSpringActive = false;
		}
		
		// Example: created at 100 with duration 30, a clock of 120 takes the else branch, and a
		// clock of 131 marks the object created and starts a spring, once.
		if (CurrentTime > m_TimeCreated + m_CreationDuration)
		{
			if (!m_bCreated)
			{
				m_bScaleSpringActive = true;
				m_ScaleSpringTimer = 0.0f;
				SetMaterialShader (eLevelObjectShader.Default);
			}
			m_bCreated = true;
		}
		else
		{
			// The shader call happens only on the step from created to not created, not on every
			// frame while the object is building.
			if (m_bCreated)
				SetMaterialShader (eLevelObjectShader.InProgress);
			m_bCreated = false;
		}
	}
	
	public int[] GetTileCollisionStatus()
	{
		return m_TileCollisionStatus;
	}
	
	public bool[] GetTileCollisionGrid()
	{
		return m_bTileCollisionGrid;
	}
	
	public bool UsesDetailedCollision()
	{
		return m_bUseDetailedCollision;
	}
	
	public bool IsImpenetrable()
	{
		return m_bImpenetrable;
	}
	public bool IsAttachToWallOnly()
	{
		return m_bAttachToWallOnly;
	}
	public LevelObjectType GetTemplateType()
	{
		return m_TemplateType;
	}
	public int GetLevel()
	{
		return m_Level;
	}
	public int GetHeight()
	{
		return m_Height;
	}
	/// <summary>
	/// World X grows with grid X, and world Z shrinks as grid Y grows. Passing false gives the bare
	/// grid corner, without the centring offset or the template height offset.
	/// </summary>
	public Vector3 GetRenderPosition(bool bWithOffset = true)
	{
		float TileSize = LevelManager.m_GridTileSize;
		// Example: with a tile size of 2 and grid (3, 4), the base position is (6, 0, -8).
		Vector3 retVal = new Vector3( (m_GridPositionX * TileSize), 0.0f, (-m_GridPositionY * TileSize));
		if (bWithOffset)
		{
			retVal += m_RenderOffset;
			retVal.y += m_RenderHeightOffset;
		}

		// While highlighted, the position is nudged by 0.001 on x, y and -z.
		if (m_bHighlighted)
		{
			retVal.x += 0.001f;
			retVal.z -= 0.001f;
			retVal.y += 0.001f;
		}

		return retVal;
	}
	
	public float GetRenderRotation()
	{
		return m_Rotation;
	}
	
	public int GetRotation()
	{
		return m_Rotation;
	}
	public int GetUnlockStage()
	{
		return m_UnlockStage;
	}
	
	public eObjectSelectionType GetSelectionType()
	{
		return m_SelectionType;
	}

	public bool GetHighlighted()
	{
		return m_bHighlighted;
	}
	
	public bool GetCreated()
	{
		return m_bCreated;
	}

	public void SetCreated()
	{
		m_bCreated = true;
		m_bScaleSpringActive = false;
		m_ScaleSpringTimer = 0.0f;
	}

	/// <summary>
	/// Fills both outputs and returns elapsed divided by duration, so 0.5 means half built.
	/// Example: created at 100 with duration 40, at time 110 it gives elapsed 10, remaining 30 and
	/// 0.25.
	/// </summary>
	public float GetCreatedPercentage(ref float fTimeElapsed, ref float fTimeRemaining)
	{
		double CurrentTime = TimeManager.GetTime();
		
		fTimeElapsed = (float) (CurrentTime - m_TimeCreated);
		fTimeRemaining = (float) (m_TimeCreated + m_CreationDuration - CurrentTime);
		// The result is not clamped: past the end time it exceeds 1, and with a zero duration the
		// double division gives infinity or NaN instead of throwing.
		float retVal = (float) (fTimeElapsed / m_CreationDuration);
		return retVal;
	}
	
	/// <summary>
	/// The spring starts only on the step from unhighlighted to highlighted, and the shader is
	/// chosen only when the state changes. An unfinished object keeps InProgress whatever the
	/// highlight.
	/// </summary>
	public void SetHighlighted(bool bHighlighted)
	{
		//Start a new spring if the object is being high-lighted
		if (bHighlighted && !m_bHighlighted)
		{
			m_bScaleSpringActive = true;
			m_ScaleSpringTimer = 0.0f;
		}
		
		if (m_bHighlighted != bHighlighted)
		{
			if (!m_bCreated)
				SetMaterialShader(eLevelObjectShader.InProgress);
			else if (bHighlighted)
				SetMaterialShader(eLevelObjectShader.Highlighted);
			else
				SetMaterialShader(eLevelObjectShader.Default);
		}
		m_bHighlighted = bHighlighted;
	}
	
	public Vector2 GetGridPositionFloat()
	{
		return new Vector2(m_GridPositionX, m_GridPositionY);
	}
	
	public void GetGridPosition(ref int GridX, ref int GridY)
	{
		GridX = m_GridPositionX;
		GridY = m_GridPositionY;
	}
	
	/// <summary>
	/// Swaps length and depth for 90 and 270 degrees. For any other rotation value, both outputs
	/// are left as the caller passed them.
	/// </summary>
	public void GetGridSize(ref int GridXSize, ref int GridYSize)
	{
		switch(m_Rotation)
		{
		case 0:
		case 180:
			{
				GridXSize = m_Length;
				GridYSize = m_Depth;
				break;
			}
		case 90:
		case 270:
			{
				GridXSize = m_Depth;
				GridYSize = m_Length;
				break;
			}
		}
	}
	
	/// <summary>
	/// Collision is recalculated only when X or Y actually changes, so setting the same position
	/// again is cheap.
	/// </summary>
	public void SetPosition(int GridX, int GridY)
	{
		bool bCauseCollisionEvent = false;
		if (m_GridPositionX != GridX)
		{
			bCauseCollisionEvent = true;
			
		}
		
		if (m_GridPositionY != GridY)
		{
			bCauseCollisionEvent = true;
			
		}
		
		m_GridPositionX = GridX;
		m_GridPositionY = GridY;
		
		//Refresh any occupied tile cache
		if (bCauseCollisionEvent)
		{
			// The new grid position must already be stored, because LevelManager reads this object
			// while recalculating.
			LevelManager.instance.CalculateObjectCollision(this);
		}
	}
	
	public void SetSelectionType(eObjectSelectionType Type)
	{
		m_SelectionType = Type;
	}

	/// <summary>
	/// The render offset is rebuilt on every call, but the spring and the collision recalculation
	/// happen only when the rotation value changes.
	/// </summary>
	public void SetRotation(int Rot)
	{
		bool bCauseCollisionEvent = false;
		if (m_Rotation != Rot)
		{
			bCauseCollisionEvent = true;
		}
		
		m_Rotation = Rot;
		
		
		UpdateRenderOffset();
		
		//Start a spring because we just changed our appearance
		if (bCauseCollisionEvent)
		{
			m_bScaleSpringActive = true;
			m_ScaleSpringTimer = 0.0f;
		}

		//Refresh any occupied tile cache
		if (bCauseCollisionEvent)
		{
			LevelManager.instance.CalculateObjectCollision(this);
		}
	}
	
	public void SetCurrentlyColliding(bool bStatus)
	{
		m_bIsCurrentlyColliding = bStatus;
	}
	
	public bool IsCurrentlyColliding()
	{
		return m_bIsCurrentlyColliding;
	}
	
	public void SetCurrentlyCollidingWithImpenetrable(bool bStatus)
	{
		m_bIsCurrentlyCollidingWithImpenetrable = bStatus;
	}
	public void SetCurrentlyCollidingWithFloor(bool bStatus)
	{
		m_bIsCurrentlyCollidingWithFloor = bStatus;
	}
	public void SetCurrentlyAttachedToWall(bool bStatus)
	{
		m_bIsCurrentlyAttachedToWall = bStatus;
	}
	public bool IsCurrentlyCollidingWithImpenetrable()
	{
		return m_bIsCurrentlyCollidingWithImpenetrable;
	}
	public bool IsCurrentlyCollidingWithFloor()
	{
		return m_bIsCurrentlyCollidingWithFloor;
	}
	public bool IsCurrentlyAttachedToWall()
	{
		return m_bIsCurrentlyAttachedToWall;
	}
	
	/// <summary>
	/// Index must be 0 to 3 because it reads the local array first. Stepping past the last
	/// variation wraps to 0 inside SetMaterialIndex.
	/// </summary>
	public void IncrementMaterial(int Index)
	{
		SetMaterialIndex(Index, m_MaterialVariationIndex[Index] + 1);
	}

	public int GetMaterialVariation(int Index)
	{
		return m_MaterialVariationIndex[Index];
	}

	
	private void SetMaterialShader(eLevelObjectShader a_Shader)
	{
		if (m_TemplateType == LevelObjectType.RenderOnly)
			return;

		Renderer[] myMeshes = m_GameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer myMesh in myMeshes)
		{
			foreach(Material mat in myMesh.materials)
			{
				// Particles should not change shader
				if (mat.shader.name.Contains ("Particles"))
					continue;

				// Transparent materials should not change shader
				if (mat.shader.name.Contains ("Trans"))
					continue;
			}
		}
	}


	
	/// <summary>
	/// Stores the variation, wrapping it into range, and applies that material to the template's
	/// slot on every child renderer. RenderOnly objects and slot indexes outside the template's
	/// slot count are ignored, and with no template the slot count is 0.
	/// </summary>
	public void SetMaterialIndex(int Index, int VariationIndex)
	{
		if (m_TemplateType == LevelObjectType.RenderOnly)
			return;
				
		int MaterialSlots = GetNumMaterials();
		if (Index >= MaterialSlots)
			return;
		if (Index < 0)
			return;

		// Wrap rule: with 3 variations, a value of 3 becomes 0 and a value of -1 becomes 2. Values
		// further out, such as 5 or -4, are reset the same way and not taken modulo.
		int MaterialCount = GetNumMaterialVariations(Index);
		m_MaterialVariationIndex[Index] = VariationIndex;
		if (m_MaterialVariationIndex[Index] >= MaterialCount)
			m_MaterialVariationIndex[Index] = 0;
		if (m_MaterialVariationIndex[Index] < 0)
			m_MaterialVariationIndex[Index] = MaterialCount - 1;
		
		// m_GameObject must exist here, so this relies on CreateObject having instantiated it
		// first.
		Renderer[] myMeshes = m_GameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer myMesh in myMeshes)
		{
			// Renderer.materials returns a copy of the array, so the edited array has to be
			// assigned back to the renderer for the change to take effect.
			Material[] materials = myMesh.materials;
			int SlotNum = Template.MaterialSlots[Index].m_MaterialSlot;
			if ( (SlotNum >= 0) && (SlotNum < materials.Length) )
			{
				materials[SlotNum] = Template.MaterialSlots[Index].m_Materials[m_MaterialVariationIndex[Index]].Mat;
			}
			
			// Renderers whose material array is too short for the slot still get their own array
			// reassigned, unchanged.
			myMesh.materials = materials;
		}
		
	}
	
	/// <summary>
	/// Only for RenderOnly objects: it replaces every material whose name contains the wall or
	/// floor marker with the first variation of the first slot of the given template. A null
	/// template leaves that surface unchanged.
	/// </summary>
	public void SetDynamicMaterials(ItemTemplate Wallpaper, ItemTemplate Flooring)
	{
		if (m_TemplateType != LevelObjectType.RenderOnly)
			return;
		
			Material NewWallMat = null;
			Material NewFloorMat = null;
			if (Wallpaper != null)
				NewWallMat = Wallpaper.MaterialSlots[0].m_Materials[0].Mat;
			if (Flooring != null)
				NewFloorMat = Flooring.MaterialSlots[0].m_Materials[0].Mat;
			
			//Check to see if there are any materials
			Renderer[] myMeshes = m_GameObject.GetComponentsInChildren<Renderer>();
			foreach (Renderer myMesh in myMeshes)
			{
			
			Material[] materials = myMesh.materials;
			for(int i=0; i<materials.Length; i++)
			{
				Material MyMat = materials[i];
				if (NewWallMat != null)
				{
					if (MyMat.name.Contains("DormWall"))
						materials[i] = NewWallMat;
				}
				// Both tests look at the original material, so a name matching both markers ends
				// up with the floor material.
				if (NewFloorMat != null)
				{
					if (MyMat.name.Contains("PlayersDormFloor"))
						materials[i] = NewFloorMat;
				}
			}
			
			myMesh.materials = materials;
		}
	}
	
	/// <summary>
	/// Returns null when the template hides its outline, so callers must handle a null result.
	/// </summary>
	public LevelObjectOutline GetObjectOutline()
	{
		if (m_template.HideOutline)
			return null;

		return m_template.Outline;
	}

	
	/// <summary>
	/// Returns the variation count of the given slot, or 0 when there is no template.
	/// </summary>
	public int GetNumMaterialVariations(int Index)
	{
		if (Template!=null)
		{
			int retVal = Template.MaterialSlots[Index].m_Materials.Count;
			return retVal;
		}
		else
			return 0;
	}
	
	public int GetNumMaterials()
	{
		if (Template!=null)
		{
			int retVal = Template.MaterialSlots.Count;
			return retVal;
		}
		else
			return 0;
	}
	
	/// <summary>
	/// Rebuilds the scene object from scratch. The template values must be copied before
	/// UpdateRenderOffset and the collision call, because both read the size fields.
	/// </summary>
	public void CreateObject()
	{
		DeleteObject();

		// The container objects are looked up by name and created empty if they are missing, and
		// this happens even when the method then returns for lack of a template.
		GameObject StaticObjects = GameObject.Find("StaticObjects");
		GameObject DynamicObjects = GameObject.Find("DynamicObjects");
		
		if (StaticObjects == null)
		{
			StaticObjects = new GameObject();
			StaticObjects.name = "StaticObjects";
		}
		if (DynamicObjects == null)
		{
			DynamicObjects = new GameObject();
			DynamicObjects.name = "DynamicObjects";
		}

		if(m_template == null)
		{
			return;
		}


		Vector3 renderPosition = GetRenderPosition();
		Quaternion rotation = Quaternion.Euler(new Vector3(0.0f, GetRenderRotation(), 0.0f));
		m_PrefabIndex = 0;
		
		// The position and rotation come from the current grid state; the new object is parented
		// under DynamicObjects.
		GameObject go = LevelManager.instance.ExtInstantiate(m_template, renderPosition, rotation);
		
		go.transform.parent = DynamicObjects.transform;
		go.name = Template.Name;
		m_GameObject = go;

		m_Length = m_template.DormLength;
		m_Depth = m_template.DormDepth;
		m_Height = m_template.DormHeight;
		m_Level = m_template.DormLevel;
		m_TemplateType = m_template.ObjectType;
		// The collision status holds one entry per unrotated footprint tile, for example 6 entries
		// for a 3 by 2 item.
		m_TileCollisionStatus = new int[m_Length * m_Depth];
		m_bImpenetrable = m_template.Impenetrable;
		m_bAttachToWallOnly = m_template.DormWallAttach;
		m_RenderHeightOffset = m_template.DormHeightOffset;

		// Called after the size copy, so the centring offset uses the template's real footprint.
		UpdateRenderOffset();
		
		//Setup the materials
		for(int i=0; i<4; i++)
		{
			SetMaterialIndex(i, m_MaterialVariationIndex[i]);
		}


		// Collision is computed last, once the GameObject, size and flags are all in place.
		LevelManager.instance.CalculateObjectCollision(this);
	}
	
	
	/// <summary>
	/// Computes half the footprint in world units, swapping the axes for 90 and 270 degrees.
	/// Example: Length 2, Depth 1 and a tile size of 1 give (1, 0, -0.5) at 0 degrees and (0.5, 0,
	/// -1) at 90 degrees.
	/// </summary>
	private void UpdateRenderOffset()
	{
		float TileSize = LevelManager.m_GridTileSize;
		float RenderX = m_Length * TileSize;
		float RenderY = m_Depth * TileSize;

		//RenderOffset should be the exact offset from grid position to visual center in world units
		switch(m_Rotation)
		{
			case 0:
			case 180:
			{
				RenderX = RenderX / 2.0f;
				RenderY = RenderY / 2.0f;
				break;
			}
			
			case 90:
			case 270:
			{
				RenderX = RenderX / 2.0f;
				RenderY = RenderY / 2.0f;
				float Tmp = RenderX;
				RenderX = RenderY;
				RenderY = Tmp;
				break;
			}
		}
		
		// The depth axis is negated to match GetRenderPosition, where grid Y maps to negative
		// world Z.
		m_RenderOffset = new Vector3(RenderX, 0.0f, -RenderY);
	}

	public void UpdateObject(float fDeltaTime)
	{
	}

	/// <summary>
	/// Starts a build timer at the current TimeManager time. The next Update calls see the object
	/// as unfinished until the duration has passed.
	/// </summary>
	public void SetCreationTimestamp(float Duration)
	{
		m_TimeCreated = TimeManager.GetTime();
		m_CreationDuration = Duration;
	}

	/// <summary>
	/// Sets only the template, position and rotation, and resets unlock stage and materials.
	/// Nothing is spawned until CreateObject is called.
	/// </summary>
	public void SetDefaults(ItemTemplate template, int a_PositionX, int a_PositionY, int a_Rotation)
	{
		m_template = template;
		m_GridPositionX = a_PositionX;
		m_GridPositionY = a_PositionY;
		
		m_Rotation = a_Rotation;
		m_UnlockStage = 0;
		
		for(int i=0; i<4; i++)
			m_MaterialVariationIndex[i] = 0;
	}

	public void GuiCall(GUIStyle CurrentStyle)
	{
	}
	
	private void GuiCall_StaticObject(GUIStyle CurrentStyle)
	{
	}
	
	private void GuiCall_DynamicObject(GUIStyle CurrentStyle)
	{
		
		
	}

	/// <summary>
	/// Writes the short-key format read by the JSON constructor. It returns null when there is no
	/// template, and it does not write the timer, unlock stage or template name.
	/// </summary>
	public JSON toJSON()
	{
		//used to check whether object is still valid
		//this can happen after a wipe
		//we dont save out any objects that have gone bad
		
		if(m_template != null)
		{
			JSON ret = new JSON();
			ret ["id"] = m_template.ItemID;
			ret["X"] = m_GridPositionX;
			ret["Y"] = m_GridPositionY;
			// Zero rotation and the Full selection type are left out; the reader restores them as
			// 0 and Full.
			if (m_Rotation != 0)
				ret["R"] = m_Rotation;
			if (m_SelectionType != 0)
				ret["ST"] = (int)m_SelectionType;
			
			for(int i=0; i<4; i++)
			{
				if (m_MaterialVariationIndex[i] != 0)
				{
					string MatName = "MV" + i;
					ret[MatName] = m_MaterialVariationIndex[i];
				}
			}

			return ret;
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Writes the long-key format read by the explicit operator below. The template is stored by
	/// name, and the build timer is included when nonzero.
	/// </summary>
	public static implicit operator JSON(LevelObject Value)
	{
		if (Value.Template == null)
			return null;
		JSON ret = new JSON();
		ret["templateName"] = Value.Template.Name;
		ret["gridPositionX"] = Value.m_GridPositionX;
		ret["gridPositionY"] = Value.m_GridPositionY;
		if (Value.m_Rotation != 0)
			ret["rotation"] = Value.m_Rotation;
		if (Value.m_UnlockStage != 0)
			ret["unlockStage"] = Value.m_UnlockStage;
		
		if (Value.m_SelectionType != 0)
			ret["selectionType"] = (int)Value.m_SelectionType;
		
		for(int i=0; i<4; i++)
		{
			if (Value.m_MaterialVariationIndex[i] != 0)
			{
				string MatName = "materialVariationIndex" + i;
				ret[MatName] = Value.m_MaterialVariationIndex[i];
			}
		}
		
		// A zero start time is omitted; the explicit operator then treats the object as having no
		// timer and also resets the duration to 0.
		if (Value.m_TimeCreated != 0)
		ret["timeCreated"] = Value.m_TimeCreated;
		
		if (Value.m_CreationDuration != 0)
			ret["creationDuration"] = Value.m_CreationDuration;
		
		return ret;
	}
	
	/// <summary>
	/// Reads the long-key format. Unlike the short-key constructor, it also restores the unlock
	/// stage.
	/// </summary>
	public static explicit operator LevelObject(JSON Value)
	{
		LevelObject ret = new LevelObject();
		
		bool DebugThis = false;
		
		if (Value["templateName"] != null)
		{
			// The template is resolved from its name via the prefab lookup; a failed lookup logs
			// an error and leaves the template null.
			ret.m_template = ItemTemplateManager.getTemplateFromPrefab(Value.ToString("templateName"));
			
			if (DebugThis)
				Utils.DebugLog ("templateName: " + ret.Template.Name);
			if (ret.m_template == null)
				Debug.LogError ("couldn't find template " + Value.ToString("templateName"));
		}
		ret.m_GridPositionX = Value.ToInt("gridPositionX");
		
		if (DebugThis)
			Utils.DebugLog ("gridPositionX: " + ret.m_GridPositionX);
		ret.m_GridPositionY = Value.ToInt("gridPositionY");
		
		if (DebugThis)
			Utils.DebugLog ("gridPositionY: " + ret.m_GridPositionY);
		ret.m_Rotation = Value.ToInt("rotation");
		
		if (DebugThis)
			Utils.DebugLog ("rotation: " + ret.m_Rotation);
		// Old dorm saves don't have this value - just override the default to 0
		if (Value["unlockStage"] != null)
		{
			ret.m_UnlockStage = Value.ToInt("unlockStage");
			if (DebugThis)
				Utils.DebugLog ("unlockStage: " + ret.m_UnlockStage);
		}
		else
			ret.m_UnlockStage = 0;

		if (Value["selectionType"] != null)
		{
			ret.m_SelectionType = (eObjectSelectionType)Value.ToInt("selectionType");
			
			if (DebugThis)
				Utils.DebugLog ("selectionType: " + ret.m_SelectionType);
		}
		else
			ret.m_SelectionType = eObjectSelectionType.Full;

		// Old dorm save has this tagged as a single int, but if there are multiple materials, they should be tagged like this
		for (int i=0; i<4; i++)
		{
			string MatName = "materialVariationIndex" + i;
			
			if (Value[MatName] != null)
			{
				ret.m_MaterialVariationIndex[i] = Value.ToInt(MatName);
				
				if (DebugThis)
					Utils.DebugLog ("materialVariationIndex: " + ret.m_MaterialVariationIndex[i]);
			}
			else
				// Otherwise, use the default
				ret.m_MaterialVariationIndex[i] = 0;
			
		}
		
		// The duration is read only when "timeCreated" exists, which pairs with the writer
		// omitting a zero start time.
		if (Value["timeCreated"] != null)
		{
			ret.m_TimeCreated = Value.ToDouble("timeCreated");
			
			if (DebugThis)
				Utils.DebugLog ("timeCreated: " + ret.m_TimeCreated);
			ret.m_CreationDuration = Value.ToDouble("creationDuration");
			
			if (DebugThis)
				Utils.DebugLog ("creationDuration: " + ret.m_CreationDuration);
		}
		else
		{
			ret.m_TimeCreated = 0;
			ret.m_CreationDuration = 0;
		}
		
		return ret;
	}
	
	public enum eLevelObjectShader
	{
		Default,
		Highlighted,
		InProgress
	};

	public enum eObjectSelectionType	// Controls the behaviour of left clicks - allowing selection and showing the UI
	{
		Full,				// Object can be selected
		SelectionOnly,		// Object can be selected, but won't interact with the UI
		Locked,				// Object cannot be selected at all
	};

	public enum SELECTABLETILE	// Per-tile values of GetTileCollisionStatus; 0 is a free tile
	{
		SELECTABLE_INVALID = 1,	// Blocked: drawn with an X
		SELECTABLE_RAMP,		// Drawn as a valid (ramp) tile
	};
}

/// <summary>
/// Pairs a material slot number with its list of alternative materials.
/// </summary>
[System.Serializable]
public class LevelObjectMaterialType
{
	public int MaterialSlot;
	public Material[] Materials;
}

[System.Serializable]
public class LevelObjectCutScenePrefab
{
	public GameObject Prefab;
}

[System.Serializable]
public class RoomTreasure
{
	public eAlfeaLocation Location;
	public Vector3 Position;
	public GameObject Prefab;
}

//This is our structure for creating dorm layout templates.  We keep a list of these objects in the level manager, which we read from XML data
[System.Serializable]
public class LevelObjectTypeTemplate
{
	/// <summary>
	/// Describes one placeable item type: its shop data, footprint, collision grid rows and display
	/// prefabs.
	/// </summary>
	public string Name;
	public LevelObjectCategory Category;
	public LevelObjectType Type;
	public string DisplayName;
	public int CostInGame;
	public int CostPremium;
	public int SkillLevelRequired;
	
	/// <summary>
	/// Default sort priority of 1. The private OrderPriority and OriginalOrder fields are set
	/// separately through their accessors.
	/// </summary>
	public int ListOrderPriority = 1;
	
	//Spacial size
	public int Length;
	public int Depth;
	public int Height;
	public int Level;
	public bool Impenetrable;
	public bool AttachToWallOnly;
	public float RenderHeightOffset;
	public LevelObjectMaterialType[] Materials;
	
	public bool UseDetailedCollision;
	public string[] CollisionGrid;
	
	//Display assets
	public string[] DisplayPrefabNames;
	public GameObject[] DisplayPrefabs;
	public Texture DisplayTexture;

	private int OrderPriority;
	private int OriginalOrder;
	
	public bool HideOutline;

	private LevelObjectOutline Outline;
	
	public LevelObjectOutline GetOutline()
	{
		return Outline;
	}

	public void SetOutline(LevelObjectOutline a_Outline)
	{
		Outline = a_Outline;
	}

	public void SetOrderPriority (int Priority)
	{
		OrderPriority = Priority;
		
	}
	public int GetOrderPriority()
	{
		return OrderPriority;
	}
	public void SetOriginalOrder (int Priority)
	{
		OriginalOrder = Priority;
	}
	public int GetOriginalOrder()
	{
		return OriginalOrder;
	}
	
	/// <summary>
	/// Loads all display prefabs on the first call, when the array is null or empty, and reuses
	/// them on later calls. Index must be within the number of prefab names.
	/// </summary>
	public GameObject GetDisplayPrefab(int Index)
	{
		if (DisplayPrefabs == null || DisplayPrefabs.Length == 0)
		{
			int PrefabCount = DisplayPrefabNames.Length;
			DisplayPrefabs = new GameObject[PrefabCount];
			for(int i=0; i<PrefabCount; i++)
			{
				string PrefabName = DisplayPrefabNames[i];
				// Resources.Load returns null for a missing name, so that entry stays null in the
				// array; if every load fails, the next call tries all of them again.
				GameObject NewPrefab = Resources.Load("Dorm/DynamicItems/" + PrefabName) as GameObject;
				DisplayPrefabs[i] = NewPrefab;
			}
			return DisplayPrefabs[Index];
		}
		else
			return DisplayPrefabs[Index];
	}
}


//This is our structure for creating dorm layout templates category templates.  We keep a list of these objects in the level manager, which we read from XML data
[System.Serializable]
public class LevelObjectCategoryTemplate
{
	public string DisplayName;
	public LevelObjectCategory Category;
	public string PackID;
	public float LastScrollXPosition;
	public bool bTutorialOnly;
	public bool bEditorUseOnly;

	//Reference for our custom toggle buttons
	public GameObject ToggleButtonPrefab; 
}

/// <summary>
/// An ordered list of 2D points making up one edge of an outline.
/// </summary>
public class OutlineEdgeList
{
	public List<Vector2> m_Points = new List<Vector2>();
}

/// <summary>
/// Outline data for one item id: four edge counts plus the edge point lists.
/// </summary>
public class LevelObjectOutline
{
	public int m_ItemID;
	public int[] m_EdgeCounts = new int[4];
	public List<OutlineEdgeList> m_EdgeLists = new List<OutlineEdgeList>();
}

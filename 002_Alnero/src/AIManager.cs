/*
 * Keeps a list of spawned AI characters, forwards scripted commands to each one's
 * PathFollowingObject component by string ID, and rebuilds the pathfinding point graph from the
 * level's floor tiles. The rebuild is a state machine. StartRefresh resets it, and Update advances
 * it one step per frame, or twenty when fast. It gathers walkable points one floor object at a
 * time, creates graph nodes, scans in chunks, then flushes graph updates. IsReady turns true once
 * that sequence ends.
 */
using Pathfinding;
using System.Collections.Generic;
using UnityEngine;

public class AIManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last AIManager to wake is the one the static accessor returns, and it
	/// is null before any has woken.
	/// </summary>
	private static AIManager m_Instance = null;
	public GameObject m_AICharacterPrefab;
	/// <summary>
	/// Indexed by the PrefabIndex passed to CreateAICharacter; each entry is spawned as a child
	/// model under the shared character prefab.
	/// </summary>
	public GameObject[] m_CharacterModelList;
	/// <summary>
	/// Several entries can share an ID, since CreateAICharacter does not check for duplicates; the
	/// per-ID commands act on every match.
	/// </summary>
	private List<AIObject> m_AICharacters = new List<AIObject>();

	// Async recalculations
	private enum eAIManagerState
	{
		AIMS_IDLE,
		AIMS_REFRESHING,
		AIMS_READY
	};

	private eAIManagerState m_State;
	/// <summary>
	/// Refresh step 0 to 4 while refreshing; step 4 moves the manager to the ready state.
	/// </summary>
	private int m_RefreshStage;
	/// <summary>
	/// Floor object index during step 1 and the scan cursor during step 3, where -1 means the scan
	/// is done.
	/// </summary>
	private int m_RefreshItemIndex;
	/// <summary>
	/// When true, Update runs twenty refresh passes per frame instead of one.
	/// </summary>
	private bool m_bFastRefresh;

	// Surface refresh data
	private List<LevelObject> m_FloorObjects;
	/// <summary>
	/// Filled in step 1, one point per fully clear 2x2 tile block.
	/// </summary>
	private List<Vector3> m_WalkablePoints;
	private Node[] m_PointNodes;

	private AIManager() 
	{
		m_State = eAIManagerState.AIMS_IDLE;
	}

	public void Awake()
	{
		m_Instance = this;
	}

	public static AIManager instance 
	{
		get {return m_Instance;}
	}


	//////////////////////////////////////////////////////////////////////////
	private void Init() 
	{
		m_State = eAIManagerState.AIMS_IDLE;
	}

	// Pause or unpause AI
	public void PauseAI(bool bPause)
	{
		foreach(AIObject AIObj in m_AICharacters)
		{
			PathFollowingObject POFollow = (PathFollowingObject)AIObj.m_GameObject.GetComponent(typeof(PathFollowingObject));
			if(POFollow)
				POFollow.PauseAI(bPause);
		}
	}

	// Process Touch/Left Mouse button click
	// Tell all the AI characters in PlayerControlled mode about the request
	public void ProcessLevelAreaSelection()
	{
		Ray InRay;

		Plane GroundCollectionPlane = new Plane(Vector3.up, Vector3.zero);
		InRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		float dist = 0.0f;
		// Casts from the mouse position onto the y = 0 ground plane; a ray parallel to or pointing
		// away from the plane is ignored.
		if(GroundCollectionPlane.Raycast(InRay, out dist))
		{
			Vector3 TargetPoint = InRay.GetPoint(dist);
			if(TargetPoint.y > -0.1f && TargetPoint.y < 0.1f)
			{
				foreach(AIObject AIObj in m_AICharacters)
				{
					PathFollowingObject POFollow = (PathFollowingObject)AIObj.m_GameObject.GetComponent(typeof(PathFollowingObject));
					// Only characters in PlayerControlled mode get the new destination; others
					// keep their own behaviour.
					if(POFollow && POFollow.GetActivityMode() == PathFollowingObject.eActivityType.PlayerControlled)
						POFollow.SetDestination(TargetPoint);
				}
			}
		}
	}

	// Scripting interface
	//////////////////////////////////////////
	public void SetCustomAnimation(string ID, List<string> AnimList, string ReturnAnim, bool DontBlend = false, int randChoice = 0)
	{
		foreach(AIObject AIObj in m_AICharacters)
		{
			if(AIObj.m_ID != ID)
				continue;

			PathFollowingObject POFollow = (PathFollowingObject)AIObj.m_GameObject.GetComponent(typeof(PathFollowingObject));
			if(POFollow)
				POFollow.PlayAnim(AnimList, ReturnAnim, DontBlend, randChoice);
		}
	}

	public void SetObjectMode(string ID, string Mode)
	{
		foreach(AIObject AIObj in m_AICharacters)
		{
			if(AIObj.m_ID != ID)
				continue;

			PathFollowingObject POFollow = (PathFollowingObject)AIObj.m_GameObject.GetComponent(typeof(PathFollowingObject));
			if(POFollow)
			{
				// Enum.Parse ignores case here and throws if Mode names no eActivityType value.
				PathFollowingObject.eActivityType MType = (PathFollowingObject.eActivityType)System.Enum.Parse(typeof(PathFollowingObject.eActivityType), Mode, true);
				POFollow.SetActivityMode(MType);
			}
		}
	}

	public void SetWalkAnim(string ID, string AnimName, float CycleDistance)
	{
		foreach(AIObject AIObj in m_AICharacters)
		{
			if(AIObj.m_ID != ID)
				continue;

			PathFollowingObject POFollow = (PathFollowingObject)AIObj.m_GameObject.GetComponent(typeof(PathFollowingObject));
			if(POFollow)
				POFollow.SetWalkAnim(AnimName, CycleDistance);
		}
	}

	public bool IsNearPosition(string ID, Vector3 Pos, float Rot, float Tolerance = 0.4f)
	{
		foreach(AIObject AIObj in m_AICharacters)
		{
			if(AIObj.m_ID != ID)
				continue;

			PathFollowingObject POFollow = (PathFollowingObject)AIObj.m_GameObject.GetComponent(typeof(PathFollowingObject));
			// Returns the answer for the first match that has the component; a match without it is
			// skipped and the search goes on.
			if(POFollow)
				return POFollow.IsNearPosition(Pos, Rot, Tolerance);
		}
		// Also false when no character has this ID.
		return false;
	}

	public void SetObjectDestination(string ID, Vector3 Pos, float Rot)
	{
		foreach(AIObject AIObj in m_AICharacters)
		{
			if(AIObj.m_ID != ID)
				continue;

			PathFollowingObject POFollow = (PathFollowingObject)AIObj.m_GameObject.GetComponent(typeof(PathFollowingObject));
			if(POFollow)
				POFollow.SetDestinationWithEndRotation(Pos, Rot);
		}
	}

	public bool IsIdle(string ID)
	{
		foreach(AIObject AIObj in m_AICharacters)
		{
			if(AIObj.m_ID != ID)
				continue;

			PathFollowingObject POFollow = (PathFollowingObject)AIObj.m_GameObject.GetComponent(typeof(PathFollowingObject));
			if(POFollow)
				return POFollow.IsIdle();
		}
		return false;
	}

	public void DestroyAICharacter(string ID)
	{
		foreach(AIObject AIObj in m_AICharacters)
		{
			if(AIObj.m_ID == ID)
			{
				// Removing inside the foreach is only possible because the break follows at once;
				// carrying on with the enumeration after Remove would throw.
				GameObject.Destroy(AIObj.m_GameObject);
				m_AICharacters.Remove(AIObj);
				break;
			}
		}
	}

	// Create a new AI character
	public int CreateAICharacter(string ID, int PrefabIndex, bool bRandomPos, Vector3 InputPos, float InputRot, bool bUsePassedY)
	{
		AIObject NewChar = new AIObject();
		NewChar.m_ID = ID;

		// Create an instance of the AI character prefab
		Vector3 charPos = Vector3.zero;
		float charRot = 0.0f;

		if(bRandomPos == true)
		{
			// Choose a random view. Make sure no other AI characters are occupying the point.
			bool bNotValidPos = false;
			// Draws floor positions until none exactly equals a live character's position; the
			// whole creation fails with -1 as soon as the level cannot supply a point.
			do
			{
				bNotValidPos = false;
				bool bGotRandom = LevelManager.instance.GetRandomFloorPosition(ref charPos);
				if(!bGotRandom)
					return -1;

				// Check if an AI character exists on this position
				foreach(AIObject otherAI in m_AICharacters)
				{
					if(otherAI.m_GameObject.transform.position == charPos)
						bNotValidPos = true;
				}
			}while(bNotValidPos);

			charRot = InputRot;
		}
		else
		{
			charPos = InputPos;
			if(bUsePassedY == false)
				charPos.y = 0.25f;
			charRot = InputRot;
		}

		GameObject NeggObject = GameObject.Instantiate(m_AICharacterPrefab, charPos, Quaternion.Euler(new Vector3(0,charRot,0))) as GameObject;
		NeggObject.name = ID;
		// The model sits 0.24 below the root and is turned a further 180 degrees, then parented so
		// it moves with the root.
		GameObject NeggModel = GameObject.Instantiate(m_CharacterModelList[PrefabIndex], new Vector3(charPos.x, charPos.y - 0.24f, charPos.z), Quaternion.Euler(new Vector3(0,charRot + 180, 0))) as GameObject;
		NeggModel.transform.parent = NeggObject.transform;

		NewChar.m_GameObject = NeggObject;
		m_AICharacters.Add(NewChar);

		// The new character's list index; a later DestroyAICharacter shifts the indices of
		// characters after it.
		return m_AICharacters.Count - 1;
	}

	// Update
	public void Update()
	{
		int NumSteps = 1;
		if(m_bFastRefresh)
			NumSteps = 20;

		// UpdateAIPass does nothing outside the refreshing state, so extra passes cost little when
		// idle or ready.
		for(int i=0; i<NumSteps; ++i)
			UpdateAIPass();
	}

	// Update a Refresh if required
	private void UpdateAIPass()
	{
		switch(m_State)
		{
			case eAIManagerState.AIMS_REFRESHING:
			{
				switch(m_RefreshStage)
				{
					case 0:
					{
						// Store a ref to all level contributors
						m_FloorObjects = LevelManager.instance.GetFloorObjects();
						m_WalkablePoints = new List<Vector3>();
						m_RefreshStage = 1;
						m_RefreshItemIndex = 0;
						break;
					}
					case 1:
					{
						// Gather walkable points for every floor object using interleaving. Interleaving
						// is to correct the issue of walkable polygons being counted as obsticles on 
						// neighboring floor objects.
						if(m_RefreshItemIndex >= m_FloorObjects.Count)
						{
							m_RefreshStage = 2;
						}
						else
						{
							// Check off all of the odd numbered tiles that are viable
							LevelObject CurLevelObj = m_FloorObjects[m_RefreshItemIndex];
							int GridX = 0, GridY = 0, Width = 0, Height = 0;
							CurLevelObj.GetGridPosition(ref GridX, ref GridY);
							CurLevelObj.GetGridSize(ref Width, ref Height);

							// Steps by two in both directions, so each iteration tests the 2x2
							// block whose top-left tile is (x, y).
							for(int y = GridY; y < GridY + Height; y += 2)
							{
								for(int x = GridX; x < GridX + Width; x += 2)
								{
									// Skip this tile if there is a collision tile
									bool bIsWaterBlocker = false;
									bool bIsWalkBlocker = false;
									LevelObject Obstacle = null;
									bool bHitTopLeft =	LevelManager.instance.CheckTileCollision(null, x+0, y+0, ref bIsWaterBlocker, ref bIsWalkBlocker, ref Obstacle);
									bool bHitTopRight = LevelManager.instance.CheckTileCollision(null, x+1, y+0, ref bIsWaterBlocker, ref bIsWalkBlocker, ref Obstacle);
									bool bHitBotLeft =	LevelManager.instance.CheckTileCollision(null, x+0, y+1, ref bIsWaterBlocker, ref bIsWalkBlocker, ref Obstacle);
									bool bHitBotRight = LevelManager.instance.CheckTileCollision(null, x+1, y+1, ref bIsWaterBlocker, ref bIsWalkBlocker, ref Obstacle);
									// Any corners that hit a obstacle should not be walkable
									if(bHitTopLeft || bHitTopRight || bHitBotLeft || bHitBotRight)
										continue;

									float TileSizeInHalf = LevelManager.m_GridTileSize;
									// Tile y runs along negative z. With a tile size of 0.5, x = 4
									// and y = 2 give (2.0, 0.25, -1.0), and the nudge below moves
									// it to (2.5, 0.25, -1.5), the centre of the 2x2 block.
									Vector3 WalkPos = new Vector3(x * TileSizeInHalf, 0.25f, -y * TileSizeInHalf);
									// Nudge position to center of new tile
									WalkPos.x += TileSizeInHalf;
									WalkPos.z -= TileSizeInHalf;
									m_WalkablePoints.Add(WalkPos);
								}
							}

							m_RefreshItemIndex++;
						}
						break;
					}
					case 2:
					{
						// Create the node array
						NavGraph graph = AstarPath.active.graphs[0];
						// Creates one node per gathered point, so the array and the point list
						// have the same length.
						m_PointNodes = graph.CreateNodes(m_WalkablePoints.Count);

						// Copy walkable nodes
						int WalkIndex = 0;
						int WalkCount = m_WalkablePoints.Count;
						for(int i=0; i<WalkCount; ++i)
						{
							m_PointNodes[WalkIndex].position = (Int3)m_WalkablePoints[i];
							m_PointNodes[WalkIndex].walkable = true;
							WalkIndex++;
						}

						// Replaces the graph's node set with these nodes before the chunked scan
						// in step 3 uses them.
						graph.nodes = m_PointNodes;
						m_RefreshStage = 3;
						m_RefreshItemIndex = 0;
						break;
					}
					case 3:
					{
						PointGraph graph = AstarPath.active.graphs[0] as PointGraph;
						// CustomScan takes the cursor and returns the next one, or -1 when
						// finished, so a large graph is scanned across several passes.
						m_RefreshItemIndex = graph.CustomScan(m_RefreshItemIndex);
						if(m_RefreshItemIndex == -1)
							m_RefreshStage = 4; // Finished with rebuild
						break;
					}
					case 4:
					{
						// This should be a synchronous call from here on
						AstarPath.active.limitGraphUpdates = false;
						// The updates and both flushes run here, in this one pass, so the graph is
						// final before the state becomes ready.
						AstarPath.active.UpdateGraphs(new Bounds(new Vector3(-500, -500, -500), new Vector3(1000, 1000, 1000)));
						AstarPath.active.FlushGraphUpdates();
						AstarPath.active.FlushThreadSafeCallbacks();
						m_RefreshStage = 5;
						m_State = eAIManagerState.AIMS_READY;
						break;
					}
				}
				break;
			}
		}
	}
	public void StartRefresh(bool bFastRefresh = false)
	{
		// Restarts from step 0 even while a refresh is under way, discarding gathered points on
		// the next pass.
		m_State = eAIManagerState.AIMS_REFRESHING;
		m_RefreshStage = 0;
		m_bFastRefresh = bFastRefresh;
	}

	public bool IsReady()
	{
		if(m_State == eAIManagerState.AIMS_READY)
			return true;
		return false;
	}
} // eom

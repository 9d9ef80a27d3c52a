// Stand-in for the A* Pathfinding Project's AstarPath component: holds the scene's graphs (one point
// graph, whose nodes the game fills and connects itself) and is reachable as AstarPath.active.
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;
	public NavGraph[] graphs = { new PointGraph() };
	public bool limitGraphUpdates = true;

	void Awake()
	{
		active = this;
	}

	/// <summary>Walkability comes from the game's own tile checks and the stand-in knows no obstacles,
	/// so an update over bounds has nothing to recompute; it is done at once.</summary>
	public void UpdateGraphs(Bounds bounds)
	{
	}

	/// <summary>Updates are applied at once, so none is ever pending.</summary>
	public void FlushGraphUpdates()
	{
	}

	/// <summary>No path search runs on another thread, so no callback is ever pending.</summary>
	public void FlushThreadSafeCallbacks()
	{
	}
}

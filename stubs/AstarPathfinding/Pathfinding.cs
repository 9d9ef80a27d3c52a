// Stand-in for the A* Pathfinding Project's graph types (NavGraph, PointGraph with the game's modified
// incremental CustomScan, Node, Int3) and its Checksum utility (a CRC-32). No path search runs here,
// so the nodes are kept as the game gives them and never connected.
using System;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>A position in A*'s fixed point. No path search runs, so nothing reads it.</summary>
	public struct Int3
	{
		public static explicit operator Int3(Vector3 v)
		{
			return new Int3();
		}
	}

	public class Node
	{
		public Int3 position;
		public bool walkable;
	}

	public class NavGraph
	{
		public Node[] nodes;

		/// <summary>New nodes for this graph; the caller stores them in nodes.</summary>
		public Node[] CreateNodes(int number)
		{
			Node[] created = new Node[number];
			for (int i = 0; i < number; i++)
				created[i] = new Node();
			return created;
		}
	}

	public class PointGraph : NavGraph
	{
		/// <summary>Takes the nodes from startIndex on, a batch of 50. Returns the index to go
		/// on from, -1 once all are done.</summary>
		public int CustomScan(int startIndex)
		{
			int end = Math.Min(startIndex + 50, nodes.Length);
			return end >= nodes.Length ? -1 : end;
		}
	}
}

namespace Pathfinding.Util
{
	public static class Checksum
	{
		/// <summary>CRC-32 (as zip and zlib use it), the engine stand-in's.</summary>
		public static uint GetChecksum(byte[] data)
		{
			return UnityEngine.Crc32.Of(data, 0, data.Length);
		}
	}
}

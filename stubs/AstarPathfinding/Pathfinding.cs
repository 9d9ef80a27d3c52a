// Stand-in for the A* Pathfinding Project's graph types (NavGraph, PointGraph with the game's modified
// incremental CustomScan, Node, Int3) and its Checksum utility (a CRC-32).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>A position in A*'s fixed point: world units times Precision, as ints.</summary>
	public struct Int3
	{
		public const int Precision = 1000;
		public int x, y, z;

		public Int3(int x, int y, int z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static explicit operator Int3(Vector3 v)
		{
			return new Int3(Mathf.RoundToInt(v.x * Precision), Mathf.RoundToInt(v.y * Precision), Mathf.RoundToInt(v.z * Precision));
		}

		public static explicit operator Vector3(Int3 i)
		{
			return new Vector3(i.x / (float)Precision, i.y / (float)Precision, i.z / (float)Precision);
		}
	}

	public class Node
	{
		public Int3 position;
		public bool walkable;
		/// <summary>The walkable nodes within the graph's maxDistance (set by PointGraph.CustomScan).</summary>
		public Node[] connections = new Node[0];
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
		/// <summary>Nodes further apart (world units) are not connected: AIManager's points lie two
		/// grid tiles apart, so this reaches the eight neighbours for tiles of 0.5.</summary>
		public float maxDistance = 1.5f;
		/// <summary>Nodes connected by one CustomScan call.</summary>
		public int scanBatch = 50;

		/// <summary>Connects the walkable nodes from startIndex on (a batch of scanBatch) to every other
		/// walkable node within maxDistance. Returns the index to go on from, -1 once all are done.</summary>
		public int CustomScan(int startIndex)
		{
			long max = (long)(maxDistance * Int3.Precision);
			max *= max;
			int end = Math.Min(startIndex + scanBatch, nodes.Length);
			for (int i = startIndex; i < end; i++)
			{
				Node node = nodes[i];
				List<Node> near = new List<Node>();
				foreach (Node other in nodes)
				{
					if (other == node || !node.walkable || !other.walkable)
						continue;
					long dx = node.position.x - other.position.x, dy = node.position.y - other.position.y, dz = node.position.z - other.position.z;
					if (dx * dx + dy * dy + dz * dz <= max)
						near.Add(other);
				}
				node.connections = near.ToArray();
			}
			return end >= nodes.Length ? -1 : end;
		}
	}
}

namespace Pathfinding.Util
{
	public static class Checksum
	{
		/// <summary>CRC-32 (as zip and zlib use it: polynomial 0xEDB88320, reflected).</summary>
		public static uint GetChecksum(byte[] data)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				crc ^= b;
				for (int bit = 0; bit < 8; bit++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}
	}
}

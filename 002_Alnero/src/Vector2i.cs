using UnityEngine;

/// <summary>
/// A whole-number 2D vector: a tile of the room grid, or a step from one tile to another. Equal
/// vectors are equal keys, so a tile can be a search state.
/// </summary>
public struct Vector2i : System.IEquatable<Vector2i>
{
	public int x;
	public int y;

	public Vector2i(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public float magnitude
	{
		get { return Mathf.Sqrt(x * x + y * y); }
	}

	public static Vector2i operator +(Vector2i a, Vector2i b)
	{
		return new Vector2i(a.x + b.x, a.y + b.y);
	}

	public static Vector2i operator -(Vector2i a, Vector2i b)
	{
		return new Vector2i(a.x - b.x, a.y - b.y);
	}

	public bool Equals(Vector2i other)
	{
		return x == other.x && y == other.y;
	}

	public override bool Equals(object other)
	{
		return other is Vector2i && Equals((Vector2i)other);
	}

	public override int GetHashCode()
	{
		return x * 65599 + y;
	}
}

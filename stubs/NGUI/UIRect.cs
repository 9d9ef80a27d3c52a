// Stand-in for NGUI's UIRect, UIWidget and UIPanel: rectangles that keep their size, colour and
// anchors; UpdateAnchors puts a rectangle's anchored edges on its targets' edges.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	// World-space lower-left and upper-right corners.
	internal abstract void GetCorners(out Vector3 min, out Vector3 max);

	// Places the edges along one axis (0 = x, 1 = y), given in the parent's space.
	protected abstract void SetSpan(int axis, float lo, float hi);

	// Only an axis whose two anchors both have targets is placed.
	public void UpdateAnchors()
	{
		if (leftAnchor.target != null && rightAnchor.target != null)
		{
			SetSpan(0, Edge(leftAnchor, 0), Edge(rightAnchor, 0));
		}
		if (bottomAnchor.target != null && topAnchor.target != null)
		{
			SetSpan(1, Edge(bottomAnchor, 1), Edge(topAnchor, 1));
		}
	}

	// relative runs from the target's low edge (0) to its high edge (1); a target without a rect
	// is a point.
	float Edge(AnchorPoint a, int axis)
	{
		Vector3 lo = a.target.position;
		Vector3 hi = lo;
		UIRect r = a.target.GetComponent<UIRect>();
		if (r != null)
		{
			r.GetCorners(out lo, out hi);
		}
		Vector3 v = lo + (hi - lo) * a.relative;
		if (transform.parent != null)
		{
			v = transform.parent.InverseTransformPoint(v);
		}
		return (axis == 0 ? v.x : v.y) + a.absolute;
	}
}

public class UIWidget : UIRect
{
	public enum Pivot { TopRight, Right }

	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// Nothing is drawn here, so there is no geometry to rebuild.
	public void MarkAsChanged()
	{
	}

	// The widget's position is its centre.
	internal override void GetCorners(out Vector3 min, out Vector3 max)
	{
		min = transform.TransformPoint(new Vector3(-0.5f * width, -0.5f * height, 0f));
		max = transform.TransformPoint(new Vector3(0.5f * width, 0.5f * height, 0f));
	}

	protected override void SetSpan(int axis, float lo, float hi)
	{
		Vector3 pos = transform.localPosition;
		int size = Mathf.RoundToInt(hi - lo);
		if (axis == 0)
		{
			width = size;
			pos.x = lo + 0.5f * size;
		}
		else
		{
			height = size;
			pos.y = lo + 0.5f * size;
		}
		transform.localPosition = pos;
	}
}

public class UIPanel : UIRect
{
	public float alpha = 1f;

	// Centre (x, y) and size (z, w) of the clip area in the panel's space; a zero size is the screen.
	public Vector4 baseClipRegion;

	internal override void GetCorners(out Vector3 min, out Vector3 max)
	{
		Vector4 c = baseClipRegion;
		if (c.z == 0f || c.w == 0f)
		{
			c.z = Screen.width;
			c.w = Screen.height;
		}
		min = transform.TransformPoint(new Vector3(c.x - c.z / 2f, c.y - c.w / 2f, 0f));
		max = transform.TransformPoint(new Vector3(c.x + c.z / 2f, c.y + c.w / 2f, 0f));
	}

	protected override void SetSpan(int axis, float lo, float hi)
	{
		Vector3 p = transform.localPosition;
		if (axis == 0)
		{
			baseClipRegion.x = (lo + hi) / 2f - p.x;
			baseClipRegion.z = hi - lo;
		}
		else
		{
			baseClipRegion.y = (lo + hi) / 2f - p.y;
			baseClipRegion.w = hi - lo;
		}
	}
}

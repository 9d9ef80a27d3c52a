// Stand-in for NGUI's UIScrollView and UIProgressBar: a scroll view keeps how far it is dragged
// (0 to 1 on each axis) and passes it to its scroll bar.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	// Where the content rests after ResetPosition.
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public UIProgressBar horizontalScrollBar;

	// x: 0 left, 1 right; y: 0 top, 1 bottom.
	Vector2 mDrag;

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	public void ResetPosition()
	{
		Vector2 o = UIWidget.Offset(contentPivot);
		SetDragAmount(o.x, 1f - o.y, false);
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		mDrag = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
		if (updateScrollbars)
		{
			UpdateScrollbars();
		}
	}

	public void UpdateScrollbars()
	{
		if (horizontalScrollBar != null)
		{
			horizontalScrollBar.value = mDrag.x;
		}
	}
}

public class UIProgressBar : MonoBehaviour
{
	public UIWidget backgroundWidget;
	public UIWidget foregroundWidget;

	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

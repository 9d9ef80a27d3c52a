// Stand-in for NGUI's UIScrollView and UIProgressBar: nothing is drawn or dragged here, so a scroll
// view has no content to move; it gives its panel and its scroll bar's widgets.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public UIWidget.Pivot contentPivot;
	public UIProgressBar horizontalScrollBar;

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	// The content would rest at contentPivot, or as dragged; there is none to move.
	public void ResetPosition()
	{
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
	}

	public void UpdateScrollbars()
	{
	}
}

public class UIProgressBar : MonoBehaviour
{
	public UIWidget backgroundWidget;
	public UIWidget foregroundWidget;
}

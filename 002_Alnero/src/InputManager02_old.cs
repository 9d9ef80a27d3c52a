/*
 * Turns editor mouse input and device touches into camera commands on CameraMainMenu.instance:
 * drags call RotatePitch, pinches call PinchZoom and taps end in CastRay. Update first runs the
 * double-tap countdown, then takes one input path per frame: editor, one touch, or two touches.
 * Drag, pinch and tap flags persist across frames, and all three paths share them. Awake must run
 * first, because it sizes every threshold from Screen.width.
 */
using UnityEngine;

public class InputManager02_old : MonoBehaviour
{
	/// <summary>
	/// Window for a second tap, in seconds; if it runs out, Update casts the single-tap ray with
	/// CastRay(true).
	/// </summary>
	private const float MAX_D_TAP_TIME = 0.3f;

	private bool isDoubleTapStarted;

	private float doubleTapTimer;

	private bool isDragAvailable;

	private bool isDragOn;

	/// <summary>
	/// Set in Awake from screen width: on a 1000 px wide screen a drag must pass 10 px to count,
	/// and each rotation offset is capped at 150 px.
	/// </summary>
	private float MIN_DRAG_DELTA;

	private float MAX_DRAG_DELTA;

	private Vector3 dragStartedAt = Vector3.zero;

	private bool isPinchZoomAvailable;

	private bool isPinchZoomOn;

	private float lastPinchLength;

	/// <summary>
	/// Set in Awake to 5% and 50% of screen width, for example 50 and 500 px on a 1000 px screen.
	/// </summary>
	private float MIN_PINCH_DELTA;

	private float MAX_PINCH_DELTA;

	private Vector3 pinchStartedAt = Vector3.zero;

	private void Awake()
	{
		isDoubleTapStarted = false;
		isDragAvailable = false;
		isDragOn = false;
		isPinchZoomAvailable = false;
		isPinchZoomOn = false;
		MIN_DRAG_DELTA = Screen.width * 0.01f;
		MAX_DRAG_DELTA = Screen.width * 0.15f;
		MIN_PINCH_DELTA = Screen.width * 0.05f;
		MAX_PINCH_DELTA = Screen.width * 0.5f;
	}

	private void Update()
	{
		if (isDoubleTapStarted)
		{
			doubleTapTimer -= Time.deltaTime;
			if (doubleTapTimer <= 0f)
			{
				doubleTapTimer = 0f;
				isDoubleTapStarted = false;
				CameraMainMenu.instance.CastRay(true);
			}
		}
		if (Application.isEditor)
		{
			if (CameraMainMenu.instance.IsInNormalView())
			{
				// Pressing A in the editor arms a mouse-driven pinch; while it is armed, the
				// return below skips drag and tap handling, including the release that disarms it.
				if (Input.GetKeyDown(KeyCode.A) && !isPinchZoomAvailable)
				{
					isPinchZoomAvailable = true;
					isPinchZoomOn = false;
				}
				if (isPinchZoomAvailable)
				{
					if (Input.GetMouseButtonDown(0) && !isPinchZoomOn)
					{
						pinchStartedAt = Input.mousePosition;
						isPinchZoomOn = true;
					}
					else if (Input.GetMouseButtonUp(0))
					{
						isPinchZoomAvailable = false;
						isPinchZoomOn = false;
					}
					if (isPinchZoomOn)
					{
						// The mouse's distance from the press point serves as the pinch length; a
						// longer distance zooms with -1 and a shorter one with 1. Distances under
						// MIN_PINCH_DELTA zoom nothing but still update lastPinchLength.
						Vector3 deltaPos = Input.mousePosition - pinchStartedAt;
						float length = deltaPos.magnitude;
						if (length > MIN_PINCH_DELTA)
						{
							if (length > MAX_PINCH_DELTA)
							{
								length = MAX_PINCH_DELTA;
							}
							if (length < lastPinchLength)
							{
								CameraMainMenu.instance.PinchZoom(1);
							}
							else if (length > lastPinchLength)
							{
								CameraMainMenu.instance.PinchZoom(-1);
							}
						}
						lastPinchLength = length;
					}
					return;
				}
				// Offsets are measured from the press point, not from the last frame, so a held
				// drag past MIN_DRAG_DELTA keeps rotating every frame even when the mouse stops.
				// With a 150 px cap, an offset of (300, 0) is cut to (150, 0) and keeps its
				// direction.
				if (Input.GetMouseButtonDown(0) && !isDragAvailable)
				{
					isDragAvailable = true;
					isDragOn = false;
					dragStartedAt = Input.mousePosition;
				}
				if (isDragAvailable)
				{
					Vector3 delta = Input.mousePosition - dragStartedAt;
					float deltaLength = delta.magnitude;
					if (deltaLength > MIN_DRAG_DELTA)
					{
						isDragOn = true;
						if (deltaLength > MAX_DRAG_DELTA)
						{
							delta = delta.normalized * MAX_DRAG_DELTA;
						}
						CameraMainMenu.instance.RotatePitch(delta.x, delta.y);
					}
				}
			}
			// Runs even outside normal view. A release without a drag opens the double-tap window;
			// a release inside the window calls CastRay(false) at once and cancels the pending
			// single tap.
			if (Input.GetMouseButtonUp(0) && !isDoubleTapStarted)
			{
				isDragAvailable = false;
				if (!isDragOn)
				{
					isDoubleTapStarted = true;
					doubleTapTimer = MAX_D_TAP_TIME;
				}
				isDragOn = false;
			}
			else if (Input.GetMouseButtonUp(0) && isDoubleTapStarted)
			{
				isDragAvailable = false;
				isDragOn = false;
				isDoubleTapStarted = false;
				doubleTapTimer = 0f;
				CameraMainMenu.instance.CastRay(false);
			}
		}
		else if (Input.touchCount == 1)
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began && CameraMainMenu.instance.IsInNormalView())
			{
				dragStartedAt = Input.mousePosition;
				isDragAvailable = true;
				isDragOn = false;
			}
			else if (touch.phase == TouchPhase.Moved && CameraMainMenu.instance.IsInNormalView())
			{
				Vector3 delta = Input.mousePosition - dragStartedAt;
				float deltaLength = delta.magnitude;
				if (deltaLength > MIN_DRAG_DELTA)
				{
					isDragOn = true;
					if (deltaLength > MAX_DRAG_DELTA)
					{
						delta = delta.normalized * MAX_DRAG_DELTA;
					}
					CameraMainMenu.instance.RotatePitch(delta.x, delta.y);
				}
			}
			else if (touch.phase == TouchPhase.Ended && !isDoubleTapStarted)
			{
				isDragAvailable = false;
				if (!isDragOn)
				{
					isDoubleTapStarted = true;
					doubleTapTimer = MAX_D_TAP_TIME;
				}
				isDragOn = false;
			}
			else if (touch.phase == TouchPhase.Ended && isDoubleTapStarted)
			{
				isDragAvailable = false;
				isDragOn = false;
				isDoubleTapStarted = false;
				doubleTapTimer = 0f;
				CameraMainMenu.instance.CastRay(false);
			}
		}
		else if (Input.touchCount == 2 && CameraMainMenu.instance.IsInNormalView())
		{
			Touch touch1 = Input.GetTouch(0);
			Touch touch2 = Input.GetTouch(1);
			// A second finger cancels any drag or pending tap and seeds the pinch with the finger
			// spacing clamped to the pinch limits. With limits 50 and 500, 30 px becomes 50 and
			// 700 px becomes 500.
			if (touch1.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
			{
				isDragAvailable = false;
				isDragOn = false;
				isDoubleTapStarted = false;
				doubleTapTimer = 0f;
				lastPinchLength = (touch1.position - touch2.position).magnitude;
				lastPinchLength = Mathf.Clamp(lastPinchLength, MIN_PINCH_DELTA, MAX_PINCH_DELTA);
				isPinchZoomOn = true;
			}
			else if (touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
			{
				if (isPinchZoomOn)
				{
					float currentLength = (touch1.position - touch2.position).magnitude;
					currentLength = Mathf.Clamp(currentLength, MIN_PINCH_DELTA, MAX_PINCH_DELTA);
					// Only the sign of the change matters: each moving frame zooms one step. Once
					// both lengths sit on the same clamp limit, further spreading or closing
					// issues no zoom.
					if (currentLength < lastPinchLength)
					{
						CameraMainMenu.instance.PinchZoom(1);
					}
					else if (currentLength > lastPinchLength)
					{
						CameraMainMenu.instance.PinchZoom(-1);
					}
					lastPinchLength = currentLength;
				}
			}
			else if ((touch1.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Ended) && isPinchZoomOn)
			{
				isPinchZoomOn = false;
			}
		}
	}
}

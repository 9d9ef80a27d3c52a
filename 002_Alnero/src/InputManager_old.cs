/*
 * Maps input to single-step camera moves on CameraMainMenu_old.instance. In the editor, releasing
 * A/D, S/W or Q/E rotates, pitches or zooms by one step. Mouse releases use a 0.3 s window: a
 * second click inside it calls CastRay(false), and expiry calls CastRay(true). On devices, a
 * one-finger swipe rotates left or right by the sign of its horizontal offset.
 */
using UnityEngine;

public class InputManager_old : MonoBehaviour
{
	private const float MAX_D_TAP_TIME = 0.3f;

	private Vector3 lastSwipeDirection = Vector3.zero;

	private float lastSwipeDistance;

	private Vector3 swipeStartedAt = Vector3.zero;

	private bool isSwipeOn;

	private float swipeTimer;

	/// <summary>
	/// Time a touch stays eligible as a swipe; Awake sets it to 1.2 s for screen widths of exactly
	/// 480 or 960 and to 1.7 s for any other width.
	/// </summary>
	private float MAX_SWIPE_TIME = 1.5f;

	private bool isDoubleTapStarted;

	private float doubleTapTimer;

	private void Awake()
	{
		isSwipeOn = false;
		if (Screen.width == 480 || Screen.width == 960)
		{
			MAX_SWIPE_TIME = 1.2f;
		}
		else
		{
			MAX_SWIPE_TIME = 1.7f;
		}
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
				CameraMainMenu_old.instance.CastRay(true);
			}
		}
		if (Application.isEditor)
		{
			if (Input.GetKeyUp(KeyCode.A))
			{
				CameraMainMenu_old.instance.RotateLeftRight(-1f);
			}
			if (Input.GetKeyUp(KeyCode.D))
			{
				CameraMainMenu_old.instance.RotateLeftRight(1f);
			}
			if (Input.GetKeyUp(KeyCode.S))
			{
				CameraMainMenu_old.instance.PitchUpDown(-1f);
			}
			if (Input.GetKeyUp(KeyCode.W))
			{
				CameraMainMenu_old.instance.PitchUpDown(1f);
			}
			if (Input.GetKeyUp(KeyCode.Q))
			{
				CameraMainMenu_old.instance.ZoomInOut(-1f);
			}
			if (Input.GetKeyUp(KeyCode.E))
			{
				CameraMainMenu_old.instance.ZoomInOut(1f);
			}
			if (Input.GetMouseButtonUp(0) && !isDoubleTapStarted)
			{
				isDoubleTapStarted = true;
				doubleTapTimer = MAX_D_TAP_TIME;
			}
			else if (Input.GetMouseButtonUp(0) && isDoubleTapStarted)
			{
				isDoubleTapStarted = false;
				doubleTapTimer = 0f;
				CameraMainMenu_old.instance.CastRay(false);
			}
		}
		else
		{
			// A touch held longer than MAX_SWIPE_TIME loses swipe status, so its release rotates
			// nothing.
			if (isSwipeOn)
			{
				swipeTimer -= Time.deltaTime;
				if (swipeTimer <= 0f)
				{
					isSwipeOn = false;
				}
			}
			if (Input.touchCount == 1)
			{
				Touch touch = Input.GetTouch(0);
				if (touch.phase == TouchPhase.Began)
				{
					swipeStartedAt = Input.mousePosition;
					isSwipeOn = true;
					swipeTimer = MAX_SWIPE_TIME;
				}
				else if (touch.phase == TouchPhase.Ended && isSwipeOn)
				{
					Vector3 mousePosition = Input.mousePosition;
					lastSwipeDirection = mousePosition - swipeStartedAt;
					lastSwipeDistance = lastSwipeDirection.magnitude;
					// Offsets under 20 px end without rotating. Past that, only the x sign counts:
					// (-50, 5) rotates with -1, and (0, 80) rotates with 1.
					if (lastSwipeDistance < 20f)
					{
						isSwipeOn = false;
						return;
					}
					if (lastSwipeDirection.x < 0f)
					{
						CameraMainMenu_old.instance.RotateLeftRight(-1f);
					}
					else
					{
						CameraMainMenu_old.instance.RotateLeftRight(1f);
					}
					isSwipeOn = false;
				}
			}
		}
	}
}

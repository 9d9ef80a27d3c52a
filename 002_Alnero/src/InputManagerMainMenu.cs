/*
 * Turns mouse input (in the editor and Windows player) or touches (elsewhere) into main-menu
 * camera calls: drags rotate through RotatePitch, pinches zoom through PinchZoom, and taps become
 * single or double CastRay calls. A static instance set in Awake lets other code block input, and
 * Update does nothing while blocked or while UI_Hud reports a UI press. Tap detection works the
 * same on both paths: a release without a drag opens a 0.3 s window, a second release inside it is
 * a double tap, and the window running out is a single tap.
 */
using UnityEngine;

public class InputManagerMainMenu : MonoBehaviour
{
	public static InputManagerMainMenu instance = null;
	
	#region BLOCK_INPUT
	private enum eState
	{
		ACTIVE = 0,
		BLOCKED,
		NUM_STATES,
		NULL
	};
	private eState currentState;
	
	public void BlockInput(bool isBlocked)
	{
		Utils.DebugLog("BlockInput:" + isBlocked);
		if(isBlocked)
		{
			currentState = eState.BLOCKED;
		}
		else
		{
			currentState = eState.ACTIVE;
		}
		// Drag flags are cleared so a drag under way when input is blocked or unblocked does not
		// carry on afterwards.
		isDragAvailable = false;
		isDragOn = false;
	}
	
	public bool IsInputBlocked()
	{
		if(currentState == eState.BLOCKED){
			return true;
		}
		return UI_Hud.UIPressed();
	}
	#endregion
	
	#region DOUBLE_TAP
	private const float MAX_D_TAP_TIME = 0.3f;
	private bool isDoubleTapStarted;
	private float doubleTapTimer;
	#endregion
	
	#region DRAG
	private bool isDragAvailable;
	private bool isDragOn;
	private Vector3 lastDragPoint = Vector3.zero;
	private float MIN_DRAG_DELTA;
	private float MAX_DRAG_DELTA;
	#endregion
	
	#region PINCH_ZOOM
	private bool isPinchZoomAvailable;
	private bool isPinchZoomOn;
	private Vector3 pinchStartedAt = Vector3.zero;
	private float lastPinchLength;
	private float MIN_PINCH_DELTA;
	private float MAX_PINCH_DELTA;
	#endregion
	
	private void Awake()
	{
		instance = this;
		
		currentState = eState.ACTIVE;
		
		isDoubleTapStarted = false;
		
		isDragAvailable = false;
		isDragOn = false;
		
		isPinchZoomAvailable = false;
		isPinchZoomOn = false;
		
		MIN_DRAG_DELTA = 1.0f;
		MAX_DRAG_DELTA = 10.0f;
		
		// Pinch thresholds scale with screen width: at 1920 px, movement under 96 px is ignored
		// and lengths cap at 960 px.
		MIN_PINCH_DELTA = Screen.width * 0.05f;
		MAX_PINCH_DELTA = Screen.width * 0.5f;
	}
	
	void Update()
	{
		if(currentState == eState.BLOCKED){
			return;
		}
		
		if(UI_Hud.UIPressed()){
			return;
		}
		
		#region DOUBLE_TAP
		if(isDoubleTapStarted)
		{
			doubleTapTimer -= Time.deltaTime;
			// Runs before this frame's input is read, so an expired window fires the single tap
			// before any release is checked.
			if(doubleTapTimer <= 0f)
			{
				doubleTapTimer = 0f;
				isDoubleTapStarted = false;
				CameraMainMenu.instance.CastRay(true);	//Single tap
			}
		}
		#endregion
		
		if(Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			#region PINCH_ZOOM
			// Pressing A arms a mouse pinch: the distance from the press point stands in for
			// finger spacing until the button is released.
			if((Input.GetKeyDown(KeyCode.A))&&(!isPinchZoomAvailable)){
				isPinchZoomAvailable = true;
				isPinchZoomOn = false;
			}
			
			if(isPinchZoomAvailable)
			{
				if((Input.GetMouseButtonDown(0))&&(!isPinchZoomOn))
				{
					pinchStartedAt = Input.mousePosition;
					isPinchZoomOn = true;
				}
				else if(Input.GetMouseButtonUp(0))
				{
					isPinchZoomAvailable = false;
					isPinchZoomOn = false;
				}
				
				if(isPinchZoomOn)
				{
					Vector3 deltaPos = Input.mousePosition - pinchStartedAt;
					float length = deltaPos.magnitude;
					
					if(length > MIN_PINCH_DELTA)
					{
						if(length > MAX_PINCH_DELTA)
						{
							length = MAX_PINCH_DELTA;
						}
						// Shrinking distance compared with last frame zooms with 1, growing with
						// -1; lastPinchLength is updated even below the threshold.
						if(length < lastPinchLength)
						{
							CameraMainMenu.instance.PinchZoom(1);
						}
						else if(length > lastPinchLength)
						{
							CameraMainMenu.instance.PinchZoom(-1);
						}
					}
					lastPinchLength = length;
				}
				// While a pinch is armed, the drag and tap handling below is skipped.
				return;
			}
			#endregion
			
			#region DRAG
			if((Input.GetMouseButtonDown(0))&&(!isDragAvailable))
			{
				isDragAvailable = true;
				isDragOn = false;
				lastDragPoint = Input.mousePosition;
			}
			
			if(isDragAvailable)
			{
				Vector3 delta = Input.mousePosition - lastDragPoint;
				float deltaLength = delta.magnitude;
				if(deltaLength > MIN_DRAG_DELTA)
				{
					isDragOn = true;
					// Moves are clamped in length but keep their direction: (30, 40) becomes (6,
					// 8), giving RotatePitch(6, -8) with y negated.
					if(deltaLength > MAX_DRAG_DELTA)
					{
						delta = delta.normalized * MAX_DRAG_DELTA;
					}
					CameraMainMenu.instance.RotatePitch(delta.x, -delta.y);
				}  
				lastDragPoint = Input.mousePosition;
			}
			
			// The first release without a drag opens the double-tap window; a release while it is
			// open is the double tap and closes it.
			if((Input.GetMouseButtonUp(0))&&(!isDoubleTapStarted))
			{
				isDragAvailable = false;
				if(!isDragOn)
				{
					isDoubleTapStarted = true;
					doubleTapTimer = MAX_D_TAP_TIME;
				}
				isDragOn = false;
			}
			else if((Input.GetMouseButtonUp(0))&&(isDoubleTapStarted))
			{
				isDragAvailable = false;
				isDragOn = false;
				isDoubleTapStarted = false;
				doubleTapTimer = 0f;
				CameraMainMenu.instance.CastRay(false);	//Double tap
			}
			#endregion
		}
		else
		{
			#region ONE-TOUCH
			if(Input.touchCount == 1)
			{
				Touch touch1 = Input.GetTouch(0);
				
				if(touch1.phase == TouchPhase.Began)
				{
					isDragAvailable = true;
					isDragOn = false;
				}
				else if(touch1.phase == TouchPhase.Moved)
				{
					Vector2 delta = touch1.deltaPosition;
					float deltaLength = delta.magnitude;
					if(deltaLength > MIN_DRAG_DELTA)
					{
						isDragOn = true;
						if(deltaLength > MAX_DRAG_DELTA)
						{
							delta = delta.normalized * MAX_DRAG_DELTA;
						}
						CameraMainMenu.instance.RotatePitch(delta.x, -delta.y);
					}
				}
				else if((touch1.phase == TouchPhase.Ended)&&(!isDoubleTapStarted))
				{
					isDragAvailable = false;
					if(!isDragOn)
					{
						isDoubleTapStarted = true;
						doubleTapTimer = MAX_D_TAP_TIME;
					}
					isDragOn = false;
				}
				else if((touch1.phase == TouchPhase.Ended)&&(isDoubleTapStarted))
				{
					isDragAvailable = false;
					isDragOn = false;
					isDoubleTapStarted = false;
					doubleTapTimer = 0f;
					CameraMainMenu.instance.CastRay(false);
				}
			}
			#endregion
			#region TWO-TOUCH
			else if(Input.touchCount == 2)
			{
				Touch touch1 = Input.GetTouch(0);
				Touch touch2 = Input.GetTouch(1);
				
				// A second finger landing cancels any drag or pending tap so the gesture is
				// handled only as a pinch.
				if((touch1.phase == TouchPhase.Began)||(touch2.phase == TouchPhase.Began))
				{
					isDragAvailable = false;
					isDragOn = false;
					isDoubleTapStarted = false;
					doubleTapTimer = 0f;
					isPinchZoomOn = true;
				}
				else if((touch1.phase == TouchPhase.Moved)&&(touch2.phase == TouchPhase.Moved))
				{
					if(isPinchZoomOn)
					{
						float currentLength = (touch1.position - touch2.position).magnitude;
						// Previous-frame spacing is rebuilt from each touch's deltaPosition; e.g.
						// touches at (0,0) and (100,0) that moved by (-10,0) and (10,0) were 80
						// apart, giving +20 and PinchZoom(-1).
						float lastLength = (touch1.position - touch1.deltaPosition - (touch2.position - touch2.deltaPosition)).magnitude;
						float lengthDelta = currentLength - lastLength;
						if(lengthDelta < 0f)
						{
							CameraMainMenu.instance.PinchZoom(1);
						}
						else if(lengthDelta > 0f)
						{
							CameraMainMenu.instance.PinchZoom(-1);
						}
					}
				}
				else if((touch1.phase == TouchPhase.Ended)||(touch2.phase == TouchPhase.Ended))
				{
					isPinchZoomOn = false;
				}
			}
			#endregion	
		}
	}
}

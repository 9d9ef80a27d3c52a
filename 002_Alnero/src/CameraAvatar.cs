/*
 * Moves the avatar-screen camera by easing this transform toward a goal transform (targetCamera),
 * which touch events reposition through a small state machine (NORMAL, ZOOMED_OUT, ROTATING).
 * Pinch and pan events only set flags and deltas. Update applies them once per frame and then
 * clears the flags, and LateUpdate smooths the real position toward the goal. Rotation spins the
 * parent pivot with a LeanTween, and OnTweenRotateCompleted restores the previous state
 * afterwards. Update does nothing until TargetAvatar has been assigned, because the zoom range is
 * measured from it on the first frame it exists.
 */
using UnityEngine;
using System.Collections;

public class CameraAvatar : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it points at whichever instance woke last.
	/// </summary>
	public static CameraAvatar instance;
	/// <summary>
	/// Goal transform: Update and the view events move it, and LateUpdate only eases this object
	/// toward it. It is pointed at the avatar once, when the zoom range is first measured.
	/// </summary>
	public Transform targetCamera;
	public Transform targetCameraNormal;
	public Transform targetCameraZoomedOut;
	
	/// <summary>
	/// Closest allowed distance from the camera origin to the avatar. The pan scaling in Update
	/// also subtracts it.
	/// </summary>
	private const float MIN_PINCH_DISTANCE = .9f;
	/// <summary>
	/// The three pan limits apply at full zoom-in and shrink linearly to zero at the farthest pinch
	/// distance (see Update).
	/// </summary>
	private const float MAX_PAN_DISTANCE = .7f;
	private const float MAX_X_PAN_DISTANCE = .1f;
	private const float MAX_PAN_ABOVE_DISTANCE = .3f;
	private const float MOVE_DURATION = .7f;
	private const float RETURN_DURATION = .35f;
	
	
	private GameObject thisGameObject;
	private Transform thisTransform;
	private GameObject cameraPivot;
	
	/// <summary>
	/// Smoothing times for SmoothDamp in LateUpdate; the z axis also uses xSmooth.
	/// </summary>
	private float xSmooth = .3f;
	private float ySmooth = .3f;
	
	
	
	private Transform targetAvatar;
	/// <summary>
	/// World-space camera point before any pan offset. Pinching slides it along the line to the
	/// avatar, and a finished rotation carries it around the pivot.
	/// </summary>
	private Vector3 currentPanOrigin = Vector3.zero;
	/// <summary>
	/// The pan origin in pivot-local space, captured before a rotation tween so it can be converted
	/// back to world space once the pivot has turned.
	/// </summary>
	private Vector3 rotatePanOriginLocal = Vector3.zero;
	
	
	private enum eState{
						NORMAL,
						ZOOMED_OUT,
						ROTATING,
						NUM_STATES,
						NULL
					}
	private delegate void State();
	
	/// <summary>
	/// Pinch and pan only act in NORMAL, and ROTATING blocks further rotations until the tween
	/// completes.
	/// </summary>
	private eState currentState;
	private eState previousState;
	
	
	
	public Vector3 Position{get{return thisTransform.position;}}
	
	public Transform TargetAvatar{
		get{return targetAvatar;}
		set{targetAvatar = value;}
	}
	
	///
	/// Pinch Zoom Settings
	///
	private Vector2 currentPanDelta = Vector2.zero;
	private Vector2 currentPanOffset = Vector2.zero;
	/// <summary>
	/// Quarter-turn index, kept in 0..3. It wraps in both directions, so 3 plus one step gives 0.
	/// </summary>
	private int currentRotationY = 0;
	private float destAngleY = 0;
	private Hashtable hashRotateEaseOut;
	private bool isPinching = false;
	// calculate max distance camera from target
	private float MAX_PINCH_DISTANCE=0;
	private int currentPinchDirection = 0;
	
	private float velX = 0.0f;
	private float velY = 0.0f;
	private float velZ = 0.0f;
	private bool isPanning = false;
	private Hashtable hashZoomEaseOut;
	
	public bool IsInNormalView()
	{
		return currentState==eState.NORMAL ? true : false;
	}
	
	public bool IsInZoomedOutView()	
	{
		return currentState==eState.ZOOMED_OUT ? true : false;
	}
	
	public void OnNormalViewEvent()
	{
		
		// Cancels any running tween on this object, including a rotation, before forcing the
		// state.
		LeanTween.cancel(thisGameObject);
		// Entering NORMAL resets the goal, the pan origin and the pan offset, so panning and zoom
		// done earlier are dropped.
		if(currentState != eState.NORMAL)
		{
			targetCamera.position = targetCameraNormal.position;
			currentPanOrigin = targetCameraNormal.position;
			currentPanOffset = Vector2.zero;
			currentState = eState.NORMAL;
		}
	}
	
	public void OnZoomedOutViewEvent()
	{
		LeanTween.cancel(thisGameObject);
		// Only the goal is moved; the pan origin and offset are kept until the next switch to
		// NORMAL resets them.
		if(currentState != eState.ZOOMED_OUT)
		{
			targetCamera.position = targetCameraZoomedOut.position;
			currentState = eState.ZOOMED_OUT;
		}
	}
	

	public void OnRotateCameraEvent(int direction)
	{
		Utils.DebugLog("OnPinchZoomEvent"+direction);
		// Steps that arrive during a rotation are dropped, not queued.
		if(currentState==eState.ROTATING) return;
		
		// Any positive value counts as one step clockwise in the index and anything else, zero
		// included, as one step back.
		direction = direction>0 ? 1 : -1;
		
		currentRotationY += direction;
		if(currentRotationY<0)
			currentRotationY=3;
		if(currentRotationY>3)
			currentRotationY=0;
		
		// The angle is 90 times the index, for example index 2 gives 180, and it is an absolute Y
		// rotation for the pivot, not a relative one.
		switch(currentRotationY)
		{
			case 0:
				destAngleY=0;
				break;
			case 1:
				destAngleY=90;
				break;
			case 2:
				destAngleY=180;
				break;
			case 3:
				destAngleY=270;
				break;
		}
		
		// Must be captured before the tween starts, while the pivot still has its old rotation.
		rotatePanOriginLocal = cameraPivot.transform.InverseTransformPoint(currentPanOrigin);
		LeanTween.rotateY(cameraPivot, destAngleY, 0.45f, hashRotateEaseOut );
		
		// Remembered so the completion callback can return to NORMAL or ZOOMED_OUT.
		previousState = currentState;
		currentState = eState.ROTATING;
	}
	
	public void OnPinchZoomEvent(int direction)
	{
		Utils.DebugLog("OnPinchZoomEvent"+direction);
		// Only the latest direction per frame is kept; Update consumes it and clears the flag.
		if(currentState==eState.NORMAL)
		{
			currentPinchDirection = direction;
			isPinching = true;
		}
	}
	
	public void OnPanEvent(Vector2 direction)
	{
		Utils.DebugLog("OnPanEvent"+direction);
		if(currentState==eState.NORMAL)
		{
			// The vector's length is ignored later: Update uses only its normalized direction.
			currentPanDelta = direction;
			isPanning = true;
		}
	}
	
	private void Awake()
	{
		
		// On devices the screen may only rotate between the two landscape orientations.
		if (!Application.isEditor)
		{
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;
			Screen.autorotateToLandscapeRight = true;
			Screen.autorotateToLandscapeLeft = true;
		}
		
		instance = this;
		
		currentState = eState.NORMAL;
		previousState = currentState;
		
		thisGameObject = this.gameObject;
		thisTransform = this.transform;
		// The camera needs a parent, which acts as the rotation pivot.
		cameraPivot = thisTransform.parent.gameObject;
		
		// Puts both this object and the goal at the normal view, so the smoothing in LateUpdate
		// starts with no motion.
		thisTransform.position = targetCameraNormal.position;
		
		targetCamera.position = targetCameraNormal.position;
		currentPanOrigin = targetCameraNormal.position;
		
		hashRotateEaseOut = new Hashtable();
		// The string names the completion method on this object, so renaming
		// OnTweenRotateCompleted breaks the state restore.
		hashRotateEaseOut.Add("ease", LeanTweenType.easeOutSine);
		hashRotateEaseOut.Add("onComplete", "OnTweenRotateCompleted");
		
		hashZoomEaseOut = new Hashtable();
		hashZoomEaseOut.Add("ease", LeanTweenType.easeOutSine);
		hashZoomEaseOut.Add("onComplete", "OnTweenZoomCompleted");
	}
	
	private void Update()
	{
		// Set-up pass: until a target avatar exists every frame returns here. The frame that
		// measures the distance also returns, so input is first applied a frame later.
		if(0==MAX_PINCH_DISTANCE)
		{
			if(null!=targetAvatar)
			{
				targetCamera.LookAt(targetAvatar.position);
				Vector3 TempVector =  currentPanOrigin - targetAvatar.position;
				MAX_PINCH_DISTANCE = TempVector.magnitude;
			}
			return;
		}
		
		if( isPinching && targetAvatar!=null)
		{
			Vector3 direction = currentPanOrigin - targetAvatar.position;
			float distanceScalar = direction.magnitude;
			direction.Normalize();
			// A direction of plus or minus one changes the distance by 5 units per second; the
			// clamp keeps it between MIN and MAX.
			distanceScalar += currentPinchDirection * 5 * Time.deltaTime;
			distanceScalar = Mathf.Clamp(distanceScalar, MIN_PINCH_DISTANCE, MAX_PINCH_DISTANCE);
			currentPanOrigin = targetAvatar.position + distanceScalar*direction;
			// Clears any pan delta from the same frame, but the pan flag still re-applies the
			// stored offset below with the new limits.
			currentPanDelta = Vector2.zero;
		}
		
		if( isPinching || isPanning )
		{
			float totalDist = MAX_PINCH_DISTANCE-MIN_PINCH_DISTANCE;
			// Gives 1 at the closest distance and 0 at the farthest. Example: with max 3.0,
			// distance 1.95 gives 1-(1.05/2.1)=0.5, so limits of 0.35 down, 0.15 up and 0.05
			// sideways.
			float panScalar = 1-(((currentPanOrigin-targetAvatar.position).magnitude - MIN_PINCH_DISTANCE)/ totalDist );
			if(panScalar<.001f) 
				panScalar = 0;
			float yMax = MAX_PAN_DISTANCE * panScalar;
			float pan_above_max = MAX_PAN_ABOVE_DISTANCE * panScalar;
			float xMax = MAX_X_PAN_DISTANCE * panScalar;
			// Each event moves 0.04 units against the drag direction, whatever the drag length.
			currentPanOffset += currentPanDelta.normalized * -.04f;
			currentPanOffset = new Vector2(Mathf.Clamp(currentPanOffset.x, -xMax, xMax), Mathf.Clamp(currentPanOffset.y, -yMax, pan_above_max));
			
			// Offsets follow the goal's own right and up axes, so after a pivot rotation they stay
			// relative to the view.
			targetCamera.position = currentPanOrigin + (targetCamera.right*currentPanOffset.x) + (targetCamera.up*currentPanOffset.y);
			// Clearing both flags makes each event apply one step only.
			isPinching = false;
			isPanning = false;
		}
		
	}
	
	private void LateUpdate()
	{
		// Each axis is damped separately with its own velocity field, so the camera lags and
		// settles instead of jumping.
		float x = Mathf.SmoothDamp(thisTransform.position.x, targetCamera.position.x, ref velX, xSmooth);
		float y = Mathf.SmoothDamp(thisTransform.position.y, targetCamera.position.y, ref velY, ySmooth);
		float z = Mathf.SmoothDamp(thisTransform.position.z, targetCamera.position.z, ref velZ, xSmooth);
		thisTransform.position = new Vector3(x, y, z);
	}
	
	private void OnTweenZoomCompleted()
	{
	}
	
	private void OnTweenRotateCompleted()
	{
		// Turns the saved local origin back into world space with the pivot's new rotation, then
		// unblocks input by restoring the earlier state.
		currentPanOrigin = cameraPivot.transform.TransformPoint(rotatePanOriginLocal);
		currentState = previousState;
	}
}

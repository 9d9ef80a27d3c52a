/*
 * Drives the main-menu camera with a state machine of delegates that Update calls once per frame.
 * Each state does its entry work on the first call after a switch, its exit work on the call after
 * ChangeState, and any per-frame work in between, so a switch always spans two calls. Public
 * methods called by input and menu code record movement requests or target points and pick the
 * next state. Update applies pinch and orbit requests to the targetCamera transform, and
 * LateUpdate eases the real camera toward targetCamera and turns it toward lookAtTarget. Zooms are
 * LeanTween moves of targetCamera whose completion callback advances the state, and the view is
 * saved to PlayerPrefs on leaving normal view and restored when starting normally.
 */
using UnityEngine;
using System.Collections;

public class CameraMainMenu : MonoBehaviour
{
    //////////////////////////////////////////////////////////////////
    // the only functions I should need here

    public static event System.Action HideGuiEvent;
    /// <summary>
    /// Each event is raised from the entry step of a state and is checked for null first, so having
    /// no subscribers is allowed; NormalViewEvent fires on entering both normal view and
    /// auto-pilot.
    /// </summary>
    public static event System.Action IntroFaragondasOffice;
    public static event System.Action NormalViewEvent;
    public static event System.Action ExitingNormalViewEvent;
    public static event System.Action ZoomedViewEvent;
    public static event System.Action ExitingZoomedViewEvent;

    public Vector3 Position
    {
        get { return thisTransform.position; }
    }
    public Vector3 LookAt
    {
        get { return lookAtTarget.position; }
    }

    /// <summary>
    /// Set by CastRay, ZoomToLocation and the restore in OnStartNormallyEvent; LeaveScene reads its
    /// TargetScene.
    /// </summary>
    public CastleLocation NextCastleLocation
    {
        get { return nextCastleLocation; }
    }

    /// <summary>
    /// Writes eight floats under one key: targetCamera x, y, z, then lookAtTarget x, y, z, then a
    /// view flag, then the location index. OnStartNormallyEvent reads them back and accepts only an
    /// array of exactly eight.
    /// </summary>
    public void SaveState()
    {
        // The flag is 0 while in normal view and 1 in any other state.
        int normalView = (stateNormalView == currentState) ? 0 : 1;
        // Stored as a float and truncated back to int on restore, where a negative index is
        // replaced by 0.
        int locationIndex = CastleManager.instance.GetLocationIndex(nextCastleLocation);

        float[] data = new float[] { targetCamera.position.x, targetCamera.position.y, targetCamera.position.z,
                                     lookAtTarget.position.x, lookAtTarget.position.y, lookAtTarget.position.z,
                                     normalView, locationIndex };
        PlayerPrefsX.SetFloatArray("MainMenuCameraState", data);
    }

	public bool IsInNormalView()
	{
		return (stateNormalView == currentState);
	}
	
	public bool IsInZoomedView()
	{
		return (stateZoomedView == currentState);
	}
	
    public void OnStartIntroEvent()
    {
        ChangeState(stateIntroFlyThru);
    }

    public void OnIntroToFaragondaEvent()
    {
        ChangeState(stateIntroToFaragonda);
    }

    /// <summary>
    /// Sets Init directly, without running any exit step, so the Init check in OnStartNormallyEvent
    /// passes; cancelling tweens on both objects stops any move that is still running before the
    /// camera is placed.
    /// </summary>
    public void OnSkipIntroEvent()
    {
        currentState = stateInit;
        LeanTween.cancel(gameObject);
        LeanTween.cancel(targetCamera.gameObject);
        OnStartNormallyEvent();
    }
    /// <summary>
    /// Resets to the default placement and seeks the intro path to its end (1) before the welcome
    /// state, whose exit step later tweens toward location 1.
    /// </summary>
    public void OnWelcomeRegisterEvent()
    {
        ResetCamera();
        camPathIntro.Seek(1);
        ChangeState(stateWelcomeRegister);
    }


    // use this when tracking from the wall to the zoomed should occur...
    public void OnExitZoomedViewEvent()
    {
        ChangeState(stateExitingZoomedView);
    }

    /// <summary>
    /// Acts only while the state is Init, which holds after Start or after OnSkipIntroEvent; in
    /// other states it only stops the intro path.
    /// </summary>
    public void OnStartNormallyEvent()
    {
        camPathIntro.Stop();
        camPathIntro.StopAllCoroutines();
        if (stateInit == currentState)
        {
            lastCameraTarget = targetCameraDefault.position;
            float[] data = PlayerPrefsX.GetFloatArray("MainMenuCameraState");
            // A missing saved array, or one of any length other than eight, falls back to
            // ResetCamera.
            if ((null != data) && (8 == data.Length))
            {
                // Full speed skips the slow ramp-up of LateUpdate's slerp, so the restored aim is
                // kept rather than eased into.
                currentSlerpSpeed = MAX_SLERP_SPEED;
                int index = (int)data[7];
                if (index < 0)
                {
                    index = 0; // default to first location
                }

                nextCastleLocation = CastleManager.instance.GetLocationByIndex(index);

                Vector3 pos = new Vector3(data[0], data[1], data[2]);
                Vector3 look = new Vector3(data[3], data[4], data[5]);


                // Placing the camera, its target and the dummy at the same saved point leaves
                // LateUpdate's SmoothDamp no gap to close.
                thisTransform.position = pos;
                targetCamera.position = pos;
                targetCameraDummy.position = pos;

                lookAtTarget.position = look;

                thisTransform.LookAt(lookAtTarget);
                targetCamera.LookAt(lookAtTarget);

                ChangeState(stateNormalView);
            }
            else
            {
                ResetCamera();
                ChangeState(stateNormalView);
            }
        }
    }

	/// <summary>
	/// Compares with the position stored in Update before LateUpdate smooths, so it is true when
	/// the camera moved since this frame's Update; in keyboard view that stored position is not
	/// refreshed.
	/// </summary>
	public bool HasMoved()
	{
		return (thisTransform.position != lastCameraPosition);
	}

	/// <summary>
	/// Only records the deltas. Update applies them once and clears isRotatingPitching, so the
	/// caller must call every frame to keep orbiting. Input during auto-pilot only returns to
	/// normal view.
	/// </summary>
	public void RotatePitch(float rotateDelta, float pitchDelta)
    {
        if (stateNormalView == currentState)
        {
            // Any orbit input restarts the 7.5 second countdown that NormalView runs before
            // auto-pilot.
            timerAutoPilot = PRE_AUTO_PILOT_DURATION;

            lastRotDelta = rotateDelta;
            lastPitchDelta = pitchDelta;
            isRotatingPitching = true;
        }
		else if (stateAutoPilotView == currentState)
		{
			ChangeState(stateNormalView);
		}
    }

    /// <summary>
    /// Same one-frame request pattern as RotatePitch: Update moves targetCamera along its line to
    /// lookAtDefault at 120 units per second for one frame, then clears isPinching.
    /// </summary>
    public void PinchZoom(int direction)
    {
        // direction will be 1 or -1, only...
        if (stateNormalView == currentState)
        {
            timerAutoPilot = PRE_AUTO_PILOT_DURATION;
            currentPinchDirection = direction;
            isPinching = true;
        }
		else if (stateAutoPilotView == currentState)
		{
			ChangeState(stateNormalView);
		}
    }

    /// <summary>
    /// A null location is ignored. Otherwise its characters are loaded and the camera and look-at
    /// goals are taken from it, and the zoom tween starts in the entry step of ExitingNormalView.
    /// </summary>
    public void ZoomToLocation(CastleLocation location)
    {
        if (null != location)
        {
            CastleManager.instance.loadCharacters(location.currentLocation);
            timerAutoPilot = PRE_AUTO_PILOT_DURATION;
            nextCastleLocation = location;
            nextLookAtTarget = location.transform.position;
            nextCameraTarget = location.cameraTarget.position;

            // AutoPilot's exit step does not call SaveState the way NormalView's does, so the view
            // is saved here before auto-pilot is left.
            if (stateAutoPilotView == currentState)
            {
                SaveState();
            }
            
            ChangeState(stateExitingNormalView);
        }
    }


    // check to see what hits and/or zoom it...
    public void CastRay(bool isSingleTap)
    {
        // A tap during auto-pilot only returns control to normal view; taps during the intro moves
        // or the zoom tweens are dropped.
        if (stateAutoPilotView == currentState)
        {
            ChangeState(stateNormalView);
            return;
        }
        if (stateIntroToFaragonda == currentState || stateIntroToFaragondasOffice == currentState || 
			stateExitingNormalView == currentState || stateExitingZoomedView == currentState)
        {
            return;
        }
        
        timerAutoPilot = PRE_AUTO_PILOT_DURATION;
        
        Ray ray = thisCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // The ray can stop on characters as well as on locations, so a character in front blocks a
        // location behind it; only a first hit on the CastleLocation layer is acted on.
        int layerMask = (1 << ((int)eLayerMask.CastleLocation)) | (1 << ((int)eLayerMask.Character));

        if (Physics.Raycast(ray, out hit, 500f, layerMask) &&
            hit.transform.gameObject.layer == (int) eLayerMask.CastleLocation)
        {
            // The CastleLocation component is looked up on the parent of the collider that was
            // hit; if it is absent, the hit object itself is tried as a treasure pickup.
            CastleLocation castleLocation = hit.transform.parent.GetComponent<CastleLocation>();
            if (null != castleLocation)
            {
                nextCastleLocation = castleLocation;

                // In normal view a single tap zooms to the location's wall and any other tap
                // leaves for its scene; in zoomed view any tap leaves.
                if (stateNormalView == currentState)
                {
                    if (isSingleTap)
                    {
                        nextLookAtTarget = nextCastleLocation.WallPosition;
                        nextCameraTarget = nextCastleLocation.cameraTarget.position;
                        ChangeState(stateExitingNormalView);
                    }
                    else
                    {
                        ChangeState(stateLeaveScene);
                    }
                }
                else if (stateZoomedView == currentState)
                {
                    ChangeState(stateLeaveScene);
                }
            }
            else
            {
                TreasurePickupAlfea treasure = hit.transform.GetComponent<TreasurePickupAlfea>();
                if (null != treasure)
                {
                    treasure.TriggerHit();
                }
                else
                {
                    Utils.DebugLog("Warning: CameraMainMenu->CastRay: Object hit neither treasue nor castle location.");
                }
            }
        }
    }

    /// <summary>
    /// Puts the camera, its target and the dummy at the default point, facing the default look-at,
    /// with full slerp speed; it changes no state.
    /// </summary>
    public void ResetCamera()
    {
        thisTransform.position = targetCameraDefault.position;
        targetCamera.position = targetCameraDefault.position;
        targetCameraDummy.position = targetCameraDefault.position;

        lookAtTarget.position = lookAtDefault.position;

        targetCamera.LookAt(lookAtTarget);
        thisTransform.LookAt(lookAtTarget);

        currentSlerpSpeed = MAX_SLERP_SPEED;
    }

    /// <summary>
    /// Toggles an offset view for the on-screen keyboard. Turning it on stores the camera position
    /// in targetCamera and tweens the camera 0.7 units back, right and down along its own axes over
    /// 0.3 s; turning it off tweens back to that stored point. While it is active, Update stops
    /// after the state step and LateUpdate does nothing, so neither overrides the tween.
    /// </summary>
    public void OnKeyBoardViewEvent()
    {
        isKeyboardViewActive = !isKeyboardViewActive;

        // Cancels any earlier keyboard tween on this object so quick toggles do not run against
        // each other.
        LeanTween.cancel(gameObject);
        if (isKeyboardViewActive)
        {
            targetCamera.position = thisTransform.position;

            Vector3 pos = thisTransform.position + (thisTransform.forward.normalized * -0.7f);
            pos += thisTransform.right.normalized * 0.7f;
            pos += thisTransform.up.normalized * -0.7f;
            LeanTween.move(gameObject, pos, 0.3f, hashKeyboardZoom);
        }
        else
        {
            LeanTween.move(gameObject, targetCamera.position, 0.3f, hashKeyboardZoom);
        }
    }

    /////////////////////////////////////////////////////////////////////////////////

    public static CameraMainMenu instance;
    /// <summary>
    /// Passed to the path animator as pathTime when the intro flight starts.
    /// </summary>
    public float introCameraSpeed = 25f;
    private Vector3 lastCameraPosition = Vector3.zero;
    private Vector3 lastCameraTarget = Vector3.zero;
    private Vector3 nextCameraTarget = Vector3.zero;
    private Vector3 nextLookAtTarget = Vector3.zero;
    /// <summary>
    /// SmoothDamp times in seconds; LateUpdate uses xSmooth for the z axis as well.
    /// </summary>
    private float xSmooth = 0.25f;
    private float ySmooth = 0.25f;
    public float TWEEN_DURATION = 1f;
    /// <summary>
    /// Each state is a parameterless method, and the delegate fields are compared with == to test
    /// which state is current.
    /// </summary>
    private delegate void State();
    private CameraMainMenu.State stateInit;
    private CameraMainMenu.State stateIntroFlyThru;
    private CameraMainMenu.State stateWelcomeRegister;
    private CameraMainMenu.State stateIntroToFaragonda;
    private CameraMainMenu.State stateIntroToFaragondasOffice;
    private CameraMainMenu.State stateAutoPilotView;
    private CameraMainMenu.State stateNormalView;
    private CameraMainMenu.State stateExitingNormalView;
    private CameraMainMenu.State stateZoomedView;
    private CameraMainMenu.State stateExitingZoomedView;
    private CameraMainMenu.State stateOptions;
    private CameraMainMenu.State stateLeaveScene;
    private CameraMainMenu.State currentState;
    /// <summary>
    /// Holds the state chosen by ChangeState until the current state's exit step copies it into
    /// currentState.
    /// </summary>
    private CameraMainMenu.State nextState;
    /// <summary>
    /// bEnteringState makes the current state run its entry step on its next call, and
    /// bExitingState makes it run its exit step; with both false, the per-frame step runs.
    /// </summary>
    private bool bEnteringState;
    private bool bExitingState;

    // important parts
    public Transform lookAtTarget;
    public Transform lookAtDefault;
    public Transform targetCamera; // where we want to go
    public Transform targetCameraDummy; // a place holder for doing rotation
    public Transform targetCameraDefault; // default position

    // used to store stuff about the last point we were at so we can auto correct
    private Transform thisTransform;
    private Camera thisCamera;
    private CameraPathBezierAnimator camPathIntro;
    /// <summary>
    /// Seconds left before NormalView hands over to auto-pilot; any input resets it to 7.5.
    /// </summary>
    private float timerAutoPilot;
    private CastleLocation nextCastleLocation;

    // the constant speed factors for damping
    private const float PRE_AUTO_PILOT_DURATION = 7.5f;
    private float velX = 0f;
    private float velY = 0f;
    private float velZ = 0f;
    /// <summary>
    /// Rate factor for LateUpdate's rotation slerp. It grows by 5 per second up to MAX_SLERP_SPEED,
    /// for example from 0.25 to 10 in about 1.95 s.
    /// </summary>
    private float currentSlerpSpeed = 0f;
    private const float MIN_SLERP_SPEED = 0.25f;
    private const float MAX_SLERP_SPEED = 10f;
    /// <summary>
    /// Pitch limits in degrees for orbiting, checked against eulerAngles.x.
    /// </summary>
    private const float MAX_PITCH = 40f;
    private const float MIN_PITCH = 1.5f;
    /// <summary>
    /// Allowed distance from lookAtDefault for pinching and for the collision push in
    /// CheckNextRotatePosition.
    /// </summary>
    private const float MAX_PINCH_DISTANCE = 240f;
    private const float MIN_PINCH_DISTANCE = 20f;

    // control stuff
    private bool isRotatingPitching = false;
    private float lastRotDelta = 0f;
    private float lastPitchDelta = 0f;
    private float currentPitch = 0f;
    private bool isPinching = false;
    private int currentPinchDirection = 0;

    // misc stuff
    private Hashtable hashEasePosition;
    private Hashtable hashKeyboardZoom;
    private bool isKeyboardViewActive = false;
    private int currentFrame = 0; // need to know what frame we are in...

    // method implementation
    void Awake()
    {
        // create the states
        stateInit = new CameraMainMenu.State(Init);
        stateIntroFlyThru = new CameraMainMenu.State(IntroFlyThru);
        stateWelcomeRegister = new CameraMainMenu.State(WelcomeRegister);
        stateIntroToFaragonda = new CameraMainMenu.State(IntroToFaragonda);
        stateIntroToFaragondasOffice = new CameraMainMenu.State(IntroToFaragondasOffice);
        stateAutoPilotView = new CameraMainMenu.State(AutoPilot);
        stateNormalView = new CameraMainMenu.State(NormalView);
        stateExitingNormalView = new CameraMainMenu.State(ExitingNormalView);
        stateZoomedView = new CameraMainMenu.State(ZoomedView);
        stateExitingZoomedView = new CameraMainMenu.State(ExitingZoomedView);
        stateLeaveScene = new CameraMainMenu.State(LeaveScene);

        // then setup the data
        currentState = nextState = stateInit;
        // Although the entry flag starts set, Start's ChangeState clears it before the first
        // Update.
        bEnteringState = true;
        bExitingState = false;
        instance = this;

        // setup these for performance reasons
        thisTransform = transform;

        thisCamera = gameObject.GetComponent<Camera>();

        // setup other things
        camPathIntro = GameObject.Find("CameraPathIntro").GetComponent<CameraPathBezierAnimator>();
        if (null == camPathIntro)
        {
            Utils.DebugLog("Camera Path Intro not found!");
        }

        // setup the tweens...
        hashEasePosition = new Hashtable();
        hashEasePosition.Add("ease", LeanTweenType.easeInOutSine);
        // LeanTween calls OnTweenComplete on this object when a zoom or welcome tween ends, and
        // that callback is what moves the state on.
        hashEasePosition.Add("onComplete", "OnTweenComplete");
        hashEasePosition.Add("onCompleteTarget", gameObject);

        // config for the keyboard tween
        hashKeyboardZoom = new Hashtable();
        // Keyboard tweens have no completion callback, so they never change state.
        hashKeyboardZoom.Add("ease", LeanTweenType.easeOutSine);
    }

    void Start()
    {
        // Reset here so that Update counts its tenth frame from Start.
        currentFrame = 0;

        // hack in AR because the awake event is no longer fired. only do this once but really early...
        float[] cullingDistances = new float[32];
        int characterLightMask = LayerMask.NameToLayer("CharacterLight");
        // Each of the 32 slots is one layer, and zero means the camera's far clip plane. The layer
        // must exist: NameToLayer returns -1 for an unknown name, and indexing with -1 would
        // throw.
        cullingDistances[characterLightMask] = 12000f;
        camera.layerCullDistances = cullingDistances;

        // currentState is already Init, so this skips Init's entry step. The first Update runs
        // Init's exit step and re-enters Init, and the second Update's entry step places the
        // camera.
        ChangeState(stateInit);
    }

    void Update()
    {
        // a bug with AR is that it won't cull things in the awake event...
        currentFrame++;
        // From the tenth Update on, objects on the CharacterLight layer are culled beyond 120
        // units instead of 12000.
        if (10 == currentFrame)
        {
            float[] cullingDistances = new float[32];
            int characterLightMask = LayerMask.NameToLayer("CharacterLight");
            cullingDistances[characterLightMask] = 120f;
            camera.layerCullDistances = cullingDistances;
        }

        // run the current state
        currentState();

        // if we are in keyboard mode we want to stop here...
        if (isKeyboardViewActive)
        {
            return;
        }

        // save the last position so we can determine if we moved
        lastCameraPosition = thisTransform.position;

        // Only one request is handled per frame. A pinch wins, and an orbit request stays set for
        // the next frame.
        if (isPinching)
        {
            Vector3 dirVec = targetCamera.position - lookAtDefault.position;
            float distance = dirVec.magnitude;
            // Example: at a distance of 100 with direction 1 and a 0.02 s frame, the distance
            // becomes 102.4, then is clamped to 20–240.
            distance += currentPinchDirection * 120f * Time.deltaTime;
            distance = Mathf.Clamp(distance, MIN_PINCH_DISTANCE, MAX_PINCH_DISTANCE);

            // since we are moving the camera away from a fixed position, with fixed spacing, we can do this:
            dirVec.Normalize();
            Vector3 newPosVec = lookAtDefault.position + (distance * dirVec);

            // check the new spot for clipping before we do it!
            if (CheckNextPosition(newPosVec))
            {
                targetCamera.position = newPosVec;
            }

            // Aiming again keeps targetCamera facing the look-at even when the move was refused,
            // and copying its rotation keeps lookAtDefault.right usable as the pitch axis.
            targetCamera.LookAt(lookAtTarget);
            lookAtDefault.rotation = targetCamera.rotation; // don't let them wander off...
            isPinching = false;
        }
        else if (isRotatingPitching)
        {
            // do the y axis rotation first
            targetCameraDummy.position = targetCamera.position;
            // Yaw turns at 20 degrees per second per unit of delta, so auto-pilot's -0.5 gives 10
            // degrees per second.
            targetCameraDummy.RotateAround(lookAtTarget.position, Vector3.up, lastRotDelta * 20f * Time.deltaTime);
			// This can push the dummy outward or inward when a character blocks the swing, and the
			// pitch step below starts from wherever the dummy ends up.
			CheckNextRotatePosition(targetCameraDummy);

            // Reads the pitch before this frame's change; a value outside 1.5–40 is clamped on
            // targetCamera's rotation.
            currentPitch = targetCamera.eulerAngles.x;
            if (currentPitch < MIN_PITCH)
            {
                targetCamera.localRotation = Quaternion.Euler(new Vector3(MIN_PITCH, targetCamera.eulerAngles.y, targetCamera.eulerAngles.z));
            }
            else if (currentPitch > MAX_PITCH)
            {
                targetCamera.localRotation = Quaternion.Euler(new Vector3(MAX_PITCH, targetCamera.eulerAngles.y, targetCamera.eulerAngles.z));
            }

            // now do the x axis rotation
            float pitchDelta = lastPitchDelta * 10f * Time.deltaTime;
            // The yawed dummy is pitched and copied to targetCamera only if the new pitch stays
            // within range and CheckNextPosition clears the path, so a refused pitch also drops
            // this frame's yaw.
            if (((currentPitch + pitchDelta) >= MIN_PITCH) && ((currentPitch + pitchDelta) <= MAX_PITCH))
            {
                targetCameraDummy.RotateAround(lookAtTarget.position, lookAtDefault.right, pitchDelta);
                if (CheckNextPosition(targetCameraDummy.position))
                {
                    targetCamera.position = targetCameraDummy.position;
                }
            }

            targetCamera.LookAt(lookAtTarget);
            lookAtDefault.rotation = targetCamera.rotation; // don't let them wander off...
            isRotatingPitching = false;
        }
    }

    /// <summary>
    /// Smoothing is skipped in the init, intro-flight, welcome and office states and in keyboard
    /// view, leaving the camera transform to whatever else moves it.
    /// </summary>
    void LateUpdate()
    {
        // avoid doing anything if we are supposed to do easing or something else instead
        if ((stateInit == currentState) || (stateIntroFlyThru == currentState) ||
            (stateWelcomeRegister == currentState) || (stateIntroToFaragondasOffice == currentState) ||
            isKeyboardViewActive)
        {
            return;
        }

        // update position
        float newPosX = Mathf.SmoothDamp(thisTransform.position.x, targetCamera.position.x, ref velX, xSmooth);
        float newPosY = Mathf.SmoothDamp(thisTransform.position.y, targetCamera.position.y, ref velY, ySmooth);
        // Each axis damps toward targetCamera on its own over about 0.25 s.
        float newPosZ = Mathf.SmoothDamp(thisTransform.position.z, targetCamera.position.z, ref velZ, xSmooth);
        thisTransform.position = new Vector3(newPosX, newPosY, newPosZ);

        // While returning from a zoom, the camera faces lookAtTarget exactly every frame; in every
        // other state it turns toward it by slerp.
        if (stateExitingZoomedView == currentState)
        {
            thisTransform.LookAt(lookAtTarget);
        }
        else
        {
            // update rotation
            Vector3 dirVec = lookAtTarget.position - thisTransform.position;
            Quaternion lookTarget = Quaternion.LookRotation(dirVec);

            if (currentSlerpSpeed < MAX_SLERP_SPEED)
            {
                // Each frame the slerp moves the fraction deltaTime × speed of the remaining turn;
                // at 60 fps and speed 10, that is about 17% per frame.
                currentSlerpSpeed += 5 * Time.deltaTime;
            }
            thisTransform.rotation = Quaternion.Slerp(thisTransform.rotation, lookTarget,
                                                      Time.deltaTime * currentSlerpSpeed);
        }
    }

    /// <summary>
    /// LeanTween calls this at the end of a hashEasePosition tween. The state at that moment picks
    /// the next state, and in any state not listed here nothing happens.
    /// </summary>
    void OnTweenComplete()
    {
        if (stateExitingNormalView == currentState)
        {
            ChangeState(stateZoomedView);
        }
        else if (stateExitingZoomedView == currentState)
        {
            ChangeState(stateNormalView);
            CastleManager.instance.unloadZoomedInCharacters();
        }
        else if (stateIntroToFaragonda == currentState)
        {
            ChangeState(stateIntroToFaragondasOffice);
        }
    }

    /// <summary>
    /// Only records the request: the current state's next call runs its exit step and switches.
    /// Clearing bEnteringState means a state whose entry step has not run yet skips it.
    /// </summary>
    private void ChangeState(CameraMainMenu.State newState)
    {
        nextState = newState;
        bEnteringState = false;
        bExitingState = true;
    }

    /// <summary>
    /// Casts 15 units from targetCamera toward nextPos on the Character layer, and a hit refuses
    /// the move. In that case, if nothing on that layer lies within 10 units (MAX_SLERP_SPEED)
    /// along targetCamera.up from nextPos, targetCamera is pitched around the look-at, provided the
    /// pitch stays within 1.5–40.
    /// </summary>
    private bool CheckNextPosition(Vector3 nextPos)
    {
        Vector3 dirVec = nextPos - targetCamera.position;
        dirVec.Normalize();
        int layerMask = 1 << ((int)eLayerMask.Character);

        if (Physics.Raycast(targetCamera.position, dirVec, 15f, layerMask))
        {
            // then we found a collision, test a different pos and try again...
            // this will be the same as before, just using different multipliers + negation...
            if (!Physics.Raycast(nextPos, targetCamera.up, MAX_SLERP_SPEED, layerMask))
            {
                currentPitch = targetCamera.eulerAngles.x;
                // The pitch step is 10 degrees per second, which is about 0.17 degrees per frame
                // at 60 fps.
                float pitchDelta = MAX_SLERP_SPEED * Time.deltaTime;
                if (((currentPitch + pitchDelta) >= MIN_PITCH) && ((currentPitch + pitchDelta) <= MAX_PITCH))
                {
                    targetCamera.RotateAround(lookAtTarget.position, lookAtDefault.right, pitchDelta);
                }
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Uses the same 15-unit probe as CheckNextPosition, but for a yaw step. When blocked, it moves
    /// obj away from lookAtDefault at 90 units per second if nothing lies 10 units behind it, or
    /// else toward lookAtDefault if nothing lies 10 units ahead, clamped to 20–240. It returns
    /// false even after moving obj.
    /// </summary>
    private bool CheckNextRotatePosition(Transform obj)
    {
        Vector3 dirVec = obj.position - targetCamera.position;
        dirVec.Normalize();
        int layerMask = 1 << ((int)eLayerMask.Character);

        if (Physics.Raycast(targetCamera.position, dirVec, 15f, layerMask))
        {
            // we hit something, need to try someplace else
            if (!Physics.Raycast(obj.position, -targetCamera.forward, MAX_SLERP_SPEED, layerMask))
            {
                // test the position behind us
                // get the direction vector
                Vector3 newDirVec = obj.position - lookAtDefault.position;
                float distance = newDirVec.magnitude;
                // Example: at a distance of 100 and a 0.02 s frame, the dummy is placed 101.8 from
                // lookAtDefault.
                distance += 90f * Time.deltaTime;
                distance = Mathf.Clamp(distance, MIN_PINCH_DISTANCE, MAX_PINCH_DISTANCE);

                // normalize the vector
                newDirVec.Normalize();
                obj.position = lookAtDefault.position + (distance * newDirVec);
            }
            else if (!Physics.Raycast(obj.position, targetCamera.forward, MAX_SLERP_SPEED, layerMask))
            {
                // test the position in front of us
                // get the direction vector
                Vector3 newDirVec = obj.position - lookAtDefault.position;
                float distance = newDirVec.magnitude;
                distance -= 90f * Time.deltaTime;
                distance = Mathf.Clamp(distance, MIN_PINCH_DISTANCE, MAX_PINCH_DISTANCE);

                // normalize the vector
                newDirVec.Normalize();
                obj.position = lookAtDefault.position + (distance * newDirVec);
            }
            
            return false;
        }

        return true;
    }

    /////////////////////////////////////////////////////////////
    // Here are the states

    private void Init()
    {
        // The entry step places the camera, its target and the look-at at their defaults. Init has
        // no per-frame step, so it waits for OnStartIntroEvent, OnStartNormallyEvent or
        // OnWelcomeRegisterEvent to pick the next state.
        if (bEnteringState)
        {
            bEnteringState = false;
            targetCamera.position = targetCameraDefault.position;
            thisTransform.position = targetCamera.position;
            lookAtTarget.position = lookAtDefault.position;
            targetCamera.LookAt(lookAtTarget);
            thisTransform.LookAt(lookAtTarget);
            currentSlerpSpeed = MAX_SLERP_SPEED;
        }
        else if (bExitingState)
        {
            bEnteringState = true;
            bExitingState = false;
            currentState = nextState;
        }
    }

    /// <summary>
    /// The entry step starts the intro path and adds the CameraCull layer to the culling mask, so
    /// that layer renders during the flight; the per-frame step moves to WelcomeRegister once the
    /// path stops playing.
    /// </summary>
    private void IntroFlyThru()
    {
        if (bEnteringState)
        {
            bEnteringState = false;
            camPathIntro.pathTime = introCameraSpeed;
            camPathIntro.Play();
            thisCamera.cullingMask |= 1 << LayerMask.NameToLayer("CameraCull");
			if (HideGuiEvent != null)
			{
				HideGuiEvent();
			}
        }
        else if (bExitingState)
        {
            bEnteringState = true;
            bExitingState = false;
            currentState = nextState;
        }
        else
        {
            if (false == camPathIntro.isPlaying)
            {
                ChangeState(stateWelcomeRegister);
            }
        }
    }

    /// <summary>
    /// The entry step removes CameraCull from the mask again, and the state has no per-frame step.
    /// Its exit step starts a 4 s move toward location 1, with targetCamera placed 2 units ahead of
    /// the camera and slerp speed 0, so LateUpdate's turn toward the wall starts slowly.
    /// </summary>
    private void WelcomeRegister()
    {
        if (bEnteringState)
        {
            bEnteringState = false;
            thisCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("CameraCull"));
            CastleManager.instance.OnWelcomeRegisterEvent();
        }
        else if (bExitingState)
        {
            bEnteringState = true;
            bExitingState = false;

            // force the values to match 100% accurately... a bit less jumpy this way...
            targetCamera.position = thisTransform.position + (thisTransform.forward * 2f);
            targetCamera.rotation = thisTransform.rotation;
            currentSlerpSpeed = 0f;

            // go to the castle location - this is the next scene...
            CastleLocation nextLocation = CastleManager.instance.GetLocationByIndex(1);
            lookAtTarget.position = nextLocation.WallPosition;
            LeanTween.move(targetCamera.gameObject, nextLocation.cameraTarget.position, 4f, hashEasePosition);

            currentState = nextState;
        }
    }

    /// <summary>
    /// The entry step only hides the GUI; when the welcome tween ends, OnTweenComplete moves on to
    /// the office state.
    /// </summary>
    private void IntroToFaragonda()
    {
        if (bEnteringState)
        {
            bEnteringState = false;
			if (HideGuiEvent != null)
			{
				HideGuiEvent();
			}
        }
        else if (bExitingState)
        {
            bEnteringState = true;
            bExitingState = false;
            currentState = nextState;
        }
    }

    /// <summary>
    /// The entry step raises IntroFaragondasOffice, and LateUpdate leaves the camera alone while
    /// this state is current.
    /// </summary>
    private void IntroToFaragondasOffice()
    {
        if (bEnteringState)
        {
            bEnteringState = false;
			if (IntroFaragondasOffice != null)
			{
				IntroFaragondasOffice();
			}
        }
        else if (bExitingState)
        {
            bEnteringState = true;
            bExitingState = false;
            currentState = nextState;
        }
    }

    /// <summary>
    /// The per-frame step requests a yaw of -0.5, which Update applies right after this call as 10
    /// degrees per second around the look-at. Any orbit, pinch or tap input returns to normal view.
    /// </summary>
    private void AutoPilot()
    {
		if (bEnteringState)
		{
			bEnteringState = false;
			if (NormalViewEvent != null)
			{
				NormalViewEvent();
			}
		}
		else if (bExitingState)
		{
			bEnteringState = true;
            bExitingState = false;
        	currentState = nextState;
		}
		else
		{
	        // Set control rotation
	        lastRotDelta = -0.5f;
	        lastPitchDelta = 0f;
	        isRotatingPitching = true;
		}
    }

    private void NormalView()
    {
        if (bEnteringState)
        {
            bEnteringState = false;
            timerAutoPilot = PRE_AUTO_PILOT_DURATION;
			thisCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("CameraCull"));
			if (NormalViewEvent != null)
			{
				NormalViewEvent();
			}
        }
        else if (bExitingState)
        {
            bEnteringState = true;
            bExitingState = false;
            // Saving on every exit from normal view lets the next OnStartNormallyEvent restore
            // this view.
            SaveState();
            currentState = nextState;
        }
        else
        {
            // When the 7.5 s countdown runs out and input is not blocked, auto-pilot starts; if
            // input is blocked, the countdown starts over instead.
            timerAutoPilot -= Time.deltaTime;
            if (timerAutoPilot < 0f)
            {
                if (!InputManagerMainMenu.instance.IsInputBlocked())
                {
                    ChangeState(stateAutoPilotView);
                }
                else
                {
                    timerAutoPilot = PRE_AUTO_PILOT_DURATION;
                }
            }
        }
    }

    /// <summary>
    /// The entry step points the look-at at the new goal and tweens targetCamera there; when the
    /// tween ends, OnTweenComplete switches to ZoomedView.
    /// </summary>
    private void ExitingNormalView()
    {
        if (bEnteringState)
        {
            bEnteringState = false;
            lookAtTarget.position = nextLookAtTarget;
            // The low slerp speed makes the turn toward the new look-at start slowly and build up
            // as LateUpdate raises it.
            currentSlerpSpeed = MIN_SLERP_SPEED;
            // Remembers where the camera was, so that ExitingZoomedView can tween back to this
            // point.
            lastCameraTarget = thisTransform.position;
            LeanTween.move(targetCamera.gameObject, nextCameraTarget, TWEEN_DURATION, hashEasePosition);

            // it is time to get the interface ready to present the pop up
            nextCastleLocation.State = eLocationState.ACTIVE;

			if (ExitingNormalViewEvent != null)
			{
				ExitingNormalViewEvent();
			}
        }
        else if (bExitingState)
        {
            bEnteringState = true;
            bExitingState = false;
            currentState = nextState;
        }
    }

    /// <summary>
    /// The entry step raises ZoomedViewEvent. The state lasts until a tap leaves for the scene or
    /// OnExitZoomedViewEvent starts the way back.
    /// </summary>
    private void ZoomedView()
    {
        if (bEnteringState)
        {
            bEnteringState = false;
			if (ZoomedViewEvent != null)
			{
				ZoomedViewEvent();
			}
        }
        else if (bExitingState)
        {
            bEnteringState = true;
            bExitingState = false;
            currentState = nextState;
        }
    }

    /// <summary>
    /// The entry step tweens targetCamera back to the point saved when zooming in. When the tween
    /// ends, OnTweenComplete selects NormalView, and this exit step resets the look-at to its
    /// default and lowers the slerp speed before normal view begins.
    /// </summary>
    private void ExitingZoomedView()
    {
        if (bEnteringState)
        {
            bEnteringState = false;
            nextCameraTarget = lastCameraTarget;
            LeanTween.move(targetCamera.gameObject, nextCameraTarget, TWEEN_DURATION, hashEasePosition);
			if (ExitingZoomedViewEvent != null)
			{
				ExitingZoomedViewEvent();
			}
        }
        else if (bExitingState)
        {
            bEnteringState = true;
            bExitingState = false;
            lookAtTarget.position = lookAtDefault.position; // need to do this first
            currentSlerpSpeed = MIN_SLERP_SPEED;
            currentState = nextState;
        }
    }

    /// <summary>
    /// The entry step asks CastleManager to go to the TargetScene of nextCastleLocation, which
    /// CastRay sets before choosing this state.
    /// </summary>
    private void LeaveScene()
    {
        if (bEnteringState)
        {
            bEnteringState = false;
            CastleManager.instance.OnGoToScene(nextCastleLocation.TargetScene);
        }
        else if (bExitingState)
        {
            bEnteringState = true;
            bExitingState = false;
            currentState = nextState;
        }
    }
}

/*
 * Drives a main-menu camera that orbits and zooms around a look-at point and flies to a tapped
 * castle, with a delegate-based state machine stepped from Update. RotatePitch and PinchZoom only
 * store input while in normal view; LateUpdate applies it once and clears the flags, so motion
 * stops as soon as the calls stop. CastRay starts LeanTween moves of both the camera and
 * lookAtDummy, and LateUpdate keeps the camera facing the dummy until the camera reaches
 * currentTarget, then completes the switch into zoomed or normal view. Each view state raises its
 * static event once on entry.
 */
using UnityEngine;
using System;
using System.Collections;

public class CameraMainMenu02_old : MonoBehaviour
{
    #region public static

    /// <summary>
    /// Assigned in Awake, so callers reach the most recently awakened instance.
    /// </summary>
    public static CameraMainMenu02_old instance;
    public static event Action NormalViewEvent;
    public static event Action ExitingNormalViewEvent;
    public static event Action ZoomedViewEvent;
    public static event Action ExitingZoomedViewEvent;

    #endregion

    #region public methods

    public Vector3 Position
    {
        get { return thisTransform.position; }
    }

    public CastleLocation LastCastleLocation
    {
        get { return lastCastleLocation; }
    }

    public bool IsInNormalView()
    {
        return (stateNormalView == currentState) ? true : false;
    }

    public bool IsInZoomedView()
    {
        return (stateZoomedView == currentState) ? true : false;
    }

    /// <summary>
    /// Compares against the position stored at the start of the latest LateUpdate, before that
    /// frame's pinch, rotate or tween-arrival changes, so it reports movement made since that
    /// point.
    /// </summary>
    public bool HasMoved()
    {
        return (thisTransform.position != lastPosition) ? true : false;
    }

    #endregion

    #region public methods

    /// <summary>
    /// Only records the deltas, and only in normal view; LateUpdate consumes them once, so a caller
    /// must send them on every frame of the gesture. If a pinch is recorded in the same frame, the
    /// pinch is applied and the rotation is dropped.
    /// </summary>
    public void RotatePitch(float rotateDelta, float pitchDelta)
    {
        if (stateNormalView == currentState)
        {
            lastRotDelta = rotateDelta;
            lastPitchDelta = pitchDelta;
            isRotatingPitching = true;
        }
    }

    /// <summary>
    /// The sign of direction sets the way LateUpdate moves the camera: positive moves it away from
    /// lookAtDefault and negative moves it closer, at 90 units per second per unit of direction.
    /// </summary>
    public void PinchZoom(int direction)
    {
        if (stateNormalView == currentState)
        {
            currentPinchDirection = direction;
            isPinching = true;
        }
    }

    public void CastRay(bool isSingleTap)
    {
        // Taps are ignored while a fly-in or fly-back tween runs, so no new state change can start
        // mid-flight.
        if (isTweening) return;

        bool castleSelected = false;
        Ray ray = thisCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // Layer 18 hits count as castles; layer 20 is in the mask too, so a layer-20 collider in
        // front stops the ray and counts as not selecting a castle.
        int layerMask = 1 << 18 | 1 << 20;

        if (Physics.Raycast(ray, out hit, 500f, layerMask))
        {
            if (hit.transform.gameObject.layer == 18)
            {
                // Set before the component check, so a layer-18 hit without a CastleLocation still
                // suppresses the fly-back below.
                castleSelected = true;

                CastleLocation castle = hit.transform.GetComponent<CastleLocation>();

                if (null != castle)
                {
                    lastCastleLocation = castle;

                    if (stateNormalView == currentState)
                    {
                        if (isSingleTap)
                        {
                            // The dummy starts at the old look-at point and tweens to the castle
                            // while the camera tweens to the castle's cameraTarget; returnTarget
                            // keeps the starting position for the later fly-back.
                            isTweening = true;
                            lookAtDummy.position = currentLookAt;
                            currentLookAt = hit.transform.position;
                            LeanTween.move(lookAtDummy.gameObject, currentLookAt, MOVE_DURATION, hashEaseOut);
                            returnTarget = thisTransform.position;
                            currentTarget = castle.cameraTarget.position;
                            LeanTween.move(thisTransform.gameObject, currentTarget, MOVE_DURATION, hashEaseOut);

                            lastCastleLocation.State = eLocationState.ACTIVE;
                            // LateUpdate detects arrival and then moves on to zoomed view.
                            ChangeState(stateExitingNormalView);
                        }
                        else
                        {
                            Utils.DebugLog("Double Tap - Enter selected room.");
                            // A double tap in normal view skips the fly-in and goes straight to
                            // the castle's scene.
                            CastleManager.instance.OnGoToScene(castle.Title);
                        }
                    }
                    else if (stateZoomedView == currentState)
                    {
                        Utils.DebugLog("Single Tap - Enter selected room.");
                        CastleManager.instance.OnGoToScene(castle.Title);
                    }
                }
            }
        }

        // In zoomed view, a tap that selects no castle (empty space or a layer-20 hit) flies the
        // camera back to returnTarget and the look-at back to lookAtDefault.
        if (!castleSelected && stateZoomedView == currentState)
        {
            isTweening = true;
            currentLookAt = lookAtDefault.position;
            LeanTween.move(lookAtDummy.gameObject, currentLookAt, MOVE_DURATION, hashEaseOut);
            currentTarget = returnTarget;
            LeanTween.move(thisTransform.gameObject, currentTarget, MOVE_DURATION, hashEaseOut);
            ChangeState(stateExitingZoomedView);
        }
    }

    #endregion

    #region private members

    /*********************/
    // CONSTANTS
    /*********************/
    const float MAX_PITCH = 50f;
    const float MIN_PITCH = 1.5f;
    const float MAX_PINCH_DISTANCE = 240f;
    const float MIN_PINCH_DISTANCE = 10f;
    const float MOVE_DURATION = 0.7f;
    const float RETURN_DURATION = 0.35f;

    /*********************/
    // STATE MACHINE
    /*********************/
    delegate void State();

    /// <summary>
    /// Each state is a method called once per Update through currentState; bEnteringState marks a
    /// state's first run and bExitingState a pending switch to nextState.
    /// </summary>
    State stateInit;
    State stateNormalView;
    State stateExitingNormalView;
    State stateZoomedView;
    State stateExitingZoomedView;
    State stateOptions;

    State currentState;
    State nextState;
    bool bEnteringState;
    bool bExitingState;

    /*********************/
    // PRIVATE
    /*********************/
    public Transform lookAtDummy;
    public Transform lookAtDefault;
    private Transform thisTransform;
    private Camera thisCamera;

    private Vector3 lastPosition = Vector3.zero;

    private bool isRotatingPitching = false;
    private float lastRotDelta;
    private float lastPitchDelta;
    private float currentPitch;

    private bool isPinching = false;
    private int currentPinchDirection;

    private Vector3 returnTarget = Vector3.zero;
    private Vector3 currentTarget = Vector3.zero;
    private Vector3 currentLookAt = Vector3.zero;
    private bool isTweening;
    /// <summary>
    /// LeanTween options holding the sine ease-out used for every camera and dummy move.
    /// </summary>
    private Hashtable hashEaseOut;
    private CastleLocation lastCastleLocation;

    #endregion

    #region methods
    void Awake()
    {
        // On devices the screen may rotate only between the two landscape orientations; in the
        // editor these settings are left alone.
        if (!Application.isEditor)
        {
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToLandscapeLeft = true;
        }

        stateInit = new State(Init);
        stateNormalView = new State(NormalView);
        stateExitingNormalView = new State(ExitingNormalView);
        stateZoomedView = new State(ZoomedView);
        stateExitingZoomedView = new State(ExitingZoomedView);

        currentState = nextState = stateInit;
        bEnteringState = true;
        bExitingState = false;

        instance = this;
        thisTransform = transform;
        thisCamera = gameObject.GetComponent<Camera>();

        // Needs lookAtDefault assigned; the camera keeps its authored direction from that point
        // but is pushed out to MAX_PINCH_DISTANCE (240), so it starts fully zoomed out.
        currentLookAt = lookAtDefault.position;
        thisTransform.LookAt(currentLookAt);

        Vector3 targetDir = (thisTransform.position - currentLookAt);
        targetDir.Normalize();
        thisTransform.position = currentLookAt + MAX_PINCH_DISTANCE * targetDir;
        isTweening = false;

        hashEaseOut = new Hashtable();
        hashEaseOut.Add("ease", LeanTweenType.easeOutSine);
    }

    void Start()
    {
        // Restarts from Init: the first Update switches into Init again, the second runs its
        // entry, the third requests normal view, the fourth switches, and NormalViewEvent fires on
        // the fifth.
        ChangeState(stateInit);
    }

    void Update()
    {
        currentState();
    }

    void LateUpdate()
    {
        // Captured before this frame's own movement; HasMoved compares against it.
        lastPosition = transform.position;

        if (isPinching)
        {
            Vector3 curDir = thisTransform.position - lookAtDefault.position;
            float curDist = curDir.magnitude;
            curDist += currentPinchDirection * 90 * Time.deltaTime;
            // Example: at distance 100 with direction 1 and a 0.02 s frame, the distance becomes
            // 101.8; the result is held within 10..240.
            curDist = Mathf.Clamp(curDist, MIN_PINCH_DISTANCE, MAX_PINCH_DISTANCE);
            curDir.Normalize();
            thisTransform.position = lookAtDefault.position + curDist * curDir;
            thisTransform.LookAt(currentLookAt);
            isPinching = false;
        }
        else if (isRotatingPitching)
        {
            // Yaw is lastRotDelta * 20 degrees per second around world up through the look-at
            // point.
            thisTransform.RotateAround(currentLookAt, Vector3.up, lastRotDelta * 20f * Time.deltaTime);
            currentPitch = thisTransform.eulerAngles.x;
            // The pitch step is lastPitchDelta * 10 degrees per second, with MIN_PINCH_DISTANCE
            // supplying the 10. It is applied only if the resulting x angle stays within 1.5..50;
            // for example, at 45 a step of 6 would give 51 and is skipped.
            float pitch = lastPitchDelta * MIN_PINCH_DISTANCE * Time.deltaTime;
            if (currentPitch + pitch >= MIN_PITCH && currentPitch + pitch <= MAX_PITCH)
            {
                thisTransform.RotateAround(currentLookAt, lookAtDefault.right, pitch);
            }
            // Copying the camera rotation makes lookAtDefault.right follow the yaw, so the next
            // pitch turns about the camera's own side axis.
            lookAtDefault.rotation = thisTransform.rotation;

            thisTransform.LookAt(currentLookAt);
            isRotatingPitching = false;
        }

        if (isTweening)
        {
            // While tweening, the camera faces the moving dummy, so it turns gradually toward the
            // new look-at point.
            thisTransform.LookAt(lookAtDummy);
            // Unity's Vector3 equality is approximate, so this matches once LeanTween puts the
            // camera at, or within a tiny distance of, the end point.
            if (thisTransform.position == currentTarget)
            {
                isTweening = false;
                thisTransform.LookAt(currentLookAt);
                if (stateExitingNormalView == currentState)
                {
                    ChangeState(stateZoomedView);
                }
                else if (stateExitingZoomedView == currentState)
                {
                    ChangeState(stateNormalView);
                }
            }
        }
    }

    /// <summary>
    /// Only schedules the switch; the current state's method performs it on its next Update, and
    /// the new state runs its entry branch one Update after that.
    /// </summary>
    void ChangeState(State newState)
    {
        nextState = newState;
        bEnteringState = false;
        bExitingState = true;
    }

    /// <summary>
    /// The entry run clears the flag; on the next run, with no switch pending, Init requests normal
    /// view, so Init lasts only a few frames.
    /// </summary>
    void Init()
    {
        if (bEnteringState)
        {
            bEnteringState = false;
        }
        else if (bExitingState)
        {
            bEnteringState = true;
            bExitingState = false;
            currentState = nextState;
        }
        else
            ChangeState(stateNormalView);
    }

    void NormalView()
    {
        if (bEnteringState)
        {
            bEnteringState = false;
            // Raised once per entry into normal view, on the Update after the switch.
            if (NormalViewEvent != null)
                NormalViewEvent();
        }
        else if (bExitingState)
        {
            bEnteringState = true;
            bExitingState = false;
            currentState = nextState;
        }
    }

    void ExitingNormalView()
    {
        if (bEnteringState)
        {
            bEnteringState = false;
            if (ExitingNormalViewEvent != null)
                ExitingNormalViewEvent();
        }
        else if (bExitingState)
        {
            bEnteringState = true;
            bExitingState = false;
            currentState = nextState;
        }
    }

    void ZoomedView()
    {
        if (bEnteringState)
        {
            bEnteringState = false;
            if (ZoomedViewEvent != null)
                ZoomedViewEvent();
        }
        else if (bExitingState)
        {
            bEnteringState = true;
            bExitingState = false;
            currentState = nextState;
        }
    }

    void ExitingZoomedView()
    {
        if (bEnteringState)
        {
            bEnteringState = false;
            if (ExitingZoomedViewEvent != null)
                ExitingZoomedViewEvent();
        }
        else if (bExitingState)
        {
            bEnteringState = true;
            bExitingState = false;
            currentState = nextState;
        }
    }

    #endregion
}

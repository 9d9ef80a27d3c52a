/*
 * An earlier orbit camera for the main menu. Short input pulses set a target speed for yaw, pitch
 * or zoom; Update ramps each current speed up while the pulse lasts and eases it back to zero
 * afterwards, and LateUpdate turns those speeds into camera movement around currentLookAt. Tapping
 * a castle flies the camera to the castle's camera target with LeanTween, and tapping empty space
 * in zoomed view flies it back. A small delegate state machine tracks normal versus zoomed view
 * and switches when a tween arrives. The three motion channels can run in the same frame, but
 * their movement is held while a tween is active.
 */
using UnityEngine;
using System;
using System.Collections;

public class CameraMainMenu_old : MonoBehaviour
{
    #region public static

    /// <summary>
    /// Assigned in Awake; callers reach the most recently awakened instance.
    /// </summary>
    public static CameraMainMenu_old instance;

    #endregion
    
    #region public methods

    /// <summary>
    /// Only the sign matters: a negative value aims for -2 and anything else, zero included, aims
    /// for +2. Each call restarts the 0.25 s timer, so a held gesture has to keep calling.
    /// </summary>
    public void RotateLeftRight(float direction)
    {
        if (direction < 0)
        {
            targetSpeedLeftRight = -MAX_ROT_SPEED;
        }
        else
        {
            targetSpeedLeftRight = MAX_ROT_SPEED;
        }
        timerRotateLeftRight = ROT_DURATION;
        isRotatingLeftRight = true;
    }

    public void PitchUpDown(float direction)
    {
        if (direction < 0)
        {
            targetSpeedUpDown = -MAX_PITCH_SPEED;
        }
        else
        {
            targetSpeedUpDown = MAX_PITCH_SPEED;
        }
        timerPitchUpDown = PITCH_DURATION;
        isPitchingUpDown = true;
    }

    /// <summary>
    /// A positive direction grows the distance from the look-at point, moving the camera outward.
    /// </summary>
    public void ZoomInOut(float direction)
    {
        isZoomingInOut = true;
        if (direction < 0)
        {
            targetSpeedZoom = -MAX_ZOOM_SPEED;
        }
        else
        {
            targetSpeedZoom = MAX_ZOOM_SPEED;
        }
        timerZoom = ZOOM_DURATION;
    }


    public void CastRay(bool isSingleTap)
    {
        Ray ray = thisCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // Only layer-18 colliders are tested, so objects on other layers neither block the ray nor
        // count as hits.
        int layerMask = 1 << 18;

        if (Physics.Raycast(ray, out hit, 500f, layerMask))
        {
            CastleLocation castle = hit.transform.GetComponent<CastleLocation>();

            if (null != castle)
            {
                if (stateNormalView == currentState)
                {
                    if (isSingleTap)
                    {
                        Utils.DebugLog("Target pos: " + castle.cameraTarget.position);
                        // The dummy tweens from the old look-at point to the castle while the
                        // camera tweens to castle.cameraTarget; returnTarget keeps the starting
                        // position for the fly-back.
                        isTweening = true;
                        lookAtDummy.position = currentLookAt;
                        currentLookAt = hit.transform.position;
                        LeanTween.move(lookAtDummy.gameObject, currentLookAt, MOVE_DURATION, hashEaseOut);
                        returnTarget = thisTransform.position;
                        currentTarget = castle.cameraTarget.position;
                        LeanTween.move(thisTransform.gameObject, currentTarget, MOVE_DURATION, hashEaseOut);
                    }
                    else
                    {
                        // In this version, a double tap in normal view and a castle tap in zoomed
                        // view only log.
                        Utils.DebugLog("Double Tap - Enter selected room.");
                    }
                }
                else if (stateZoomedView == currentState)
                {
                    Utils.DebugLog("Single Tap - Enter selected room.");
                }
            }
        }
        else
        {
            // Only a complete miss flies back; a layer-18 hit without a CastleLocation does
            // nothing.
            if (stateZoomedView == currentState)
            {
                isTweening = true;
                currentLookAt = lookAtDefault.position;
                LeanTween.move(lookAtDummy.gameObject, currentLookAt, MOVE_DURATION, hashEaseOut);
                currentTarget = returnTarget;
                LeanTween.move(thisTransform.gameObject, currentTarget, MOVE_DURATION, hashEaseOut);
            }
        }
    }

    #endregion

    #region private members

    /*********************/
    // CONSTANTS
    /*********************/
    const float MAX_ROT_SPEED = 2f;
    const float ROT_DURATION = 0.25f;
    const float MAX_HEIGHT = 70f;
    const float MIN_HEIGHT = 20f;
    const float MAX_PITCH_SPEED = 2f;
    const float PITCH_DURATION = 0.25f;
    /// <summary>
    /// Bounds on the camera's distance from currentLookAt, enforced by the zoom step in LateUpdate.
    /// </summary>
    const float MAX_DISTANCE = 80f;
    const float MIN_DISTANCE = 30f;
    const float MAX_ZOOM_SPEED = 2f;
    const float ZOOM_DURATION = 0.25f;
    const float MOVE_DURATION = 0.7f;
    const float RETURN_DURATION = 0.35f;

    /*********************/
    // STATE MACHINE
    /*********************/
    delegate void State();

    /// <summary>
    /// Same stepping scheme as the newer camera: each state method runs once per Update, and the
    /// two flags mark a state's first run and a pending switch.
    /// </summary>
    State stateInit;
    State stateNormalView;
    State stateZoomedView;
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
    /// <summary>
    /// Receives the camera's starting pose in Awake, so it must be assigned in the inspector.
    /// </summary>
    public Transform targetCameraStart;
    private Transform thisTransform;
    private Camera thisCamera;
    
    /// <summary>
    /// Each channel has a target speed set by its input method, a current speed eased toward it in
    /// Update, and a timer for how long the target holds.
    /// </summary>
    private bool isRotatingLeftRight = false;
    private float targetSpeedLeftRight;
    private float currentSpeedLeftRight;
    private float timerRotateLeftRight;

    private bool isPitchingUpDown = false;
    private float targetSpeedUpDown;
    private float currentSpeedUpDown;
    private float timerPitchUpDown;

    private bool isZoomingInOut = false;
    private float targetSpeedZoom;
    private float currentSpeedZoom;
    private float timerZoom;

    private Vector3 returnTarget = Vector3.zero;
    private Vector3 currentTarget = Vector3.zero;
    private Vector3 currentLookAt = Vector3.zero;
    private bool isTweening;
    private Hashtable hashEaseOut;

    #endregion

    #region methods
    void Awake()
    {
        stateInit = new State(Init);
        stateNormalView = new State(NormalView);
        stateZoomedView = new State(ZoomedView);

        currentState = nextState = stateInit;
        bEnteringState = true;
        bExitingState = false;

        instance = this;
        thisTransform = transform;
        thisCamera = gameObject.GetComponent<Camera>();

        currentLookAt = lookAtDefault.position;
        thisTransform.LookAt(currentLookAt);

        Vector3 targetDir = (thisTransform.position - currentLookAt);
        targetDir.Normalize();
        // Keeps the authored direction from lookAtDefault but starts the camera at the outer zoom
        // limit of 80.
        thisTransform.position = currentLookAt + MAX_DISTANCE * targetDir;

        // Records the start pose on a separate transform, aimed at the same look-at point.
        targetCameraStart.position = thisTransform.position;
        targetCameraStart.LookAt(currentLookAt);

        isTweening = false;

        hashEaseOut = new Hashtable();
        hashEaseOut.Add("ease", LeanTweenType.easeOutSine);
    }

    void Start()
    {
        ChangeState(stateInit);
    }

    void Update()
    {
        currentState();

        // ROTATE LEFT/RIGHT
        if (isRotatingLeftRight)
        {
            // Still need thumb on screen until timer goes down
            timerRotateLeftRight -= Time.deltaTime;

            // While the timer runs, the speed moves toward ±2 at 10 per second, so from rest it
            // reaches 2 in about 0.2 s, inside the 0.25 s window.
            if (timerRotateLeftRight > 0.0f)
            {
                if (targetSpeedLeftRight == -MAX_ROT_SPEED)
                {
                    if (currentSpeedLeftRight > targetSpeedLeftRight)
                        currentSpeedLeftRight -= 10f * Time.deltaTime;
                }
                else if (targetSpeedLeftRight == MAX_ROT_SPEED)
                {
                    if (currentSpeedLeftRight < targetSpeedLeftRight)
                        currentSpeedLeftRight += 10f * Time.deltaTime;
                }
            }
            else
            {
                // Once the timer expires, the target drops to 0 and the speed decays at 7.5 per
                // second until it crosses zero, which ends the channel. Example: from 2 with 0.02
                // s frames, 0.15 comes off per frame, so it stops after about 14 frames.
                timerRotateLeftRight = 0f;
                targetSpeedLeftRight = 0f;

                if (currentSpeedLeftRight < targetSpeedLeftRight)
                {
                    currentSpeedLeftRight += 7.5f * Time.deltaTime;
                    if (currentSpeedLeftRight > targetSpeedLeftRight)
                    {
                        currentSpeedLeftRight = 0;
                        isRotatingLeftRight = false;
                    }
                }
                else
                {
                    currentSpeedLeftRight -= 7.5f * Time.deltaTime;
                    if (currentSpeedLeftRight < targetSpeedLeftRight)
                    {
                        currentSpeedLeftRight = 0;
                        isRotatingLeftRight = false;
                    }
                }
            }
        }

        // PITCH UP/DOWN
        if (isPitchingUpDown)
        {
            // Still need thumb on screen until timer goes down
            timerPitchUpDown -= Time.deltaTime;

            // Same ramp and decay as rotation, applied to pitch speed.
            if (timerPitchUpDown > 0.0f)
            {
                if (targetSpeedUpDown == -MAX_PITCH_SPEED)
                {
                    if (currentSpeedUpDown > targetSpeedUpDown)
                        currentSpeedUpDown -= 10f * Time.deltaTime;
                }
                else if (targetSpeedUpDown == MAX_PITCH_SPEED)
                {
                    if (currentSpeedUpDown < targetSpeedUpDown)
                        currentSpeedUpDown += 10f * Time.deltaTime;
                }
            }
            else
            {
                timerPitchUpDown = 0f;
                targetSpeedUpDown = 0f;

                if (currentSpeedUpDown < targetSpeedUpDown)
                {
                    currentSpeedUpDown += 7.5f * Time.deltaTime;
                    if (currentSpeedUpDown > targetSpeedUpDown)
                    {
                        currentSpeedUpDown = 0;
                        isPitchingUpDown = false;
                    }
                }
                else
                {
                    currentSpeedUpDown -= 7.5f * Time.deltaTime;
                    if (currentSpeedUpDown < targetSpeedUpDown)
                    {
                        currentSpeedUpDown = 0;
                        isPitchingUpDown = false;
                    }
                }
            }
        }

        // ZOOM
        if (isZoomingInOut)
        {
            // Still need thumb on screen until timer goes down
            timerZoom -= Time.deltaTime;

            if (timerZoom > 0.0f)
            {
                if (targetSpeedZoom == -MAX_ZOOM_SPEED)
                {
                    if (currentSpeedZoom > targetSpeedZoom)
                        currentSpeedZoom -= 10f * Time.deltaTime;
                }
                else if (targetSpeedZoom == MAX_ZOOM_SPEED)
                {
                    if (currentSpeedZoom < targetSpeedZoom)
                        currentSpeedZoom += 10f * Time.deltaTime;
                }
            }
            else
            {
                timerZoom = 0f;
                targetSpeedZoom = 0f;
                // Zoom decays the same way but stops once its magnitude falls below 0.05, rather
                // than on crossing zero.
                if (currentSpeedZoom < targetSpeedZoom)
                {
                    currentSpeedZoom += 7.5f * Time.deltaTime;
                }
                else
                {
                    currentSpeedZoom -= 7.5f * Time.deltaTime;
                }

                if (Mathf.Abs(currentSpeedZoom) < .05f)
                {
                    currentSpeedZoom = 0;
                    isZoomingInOut = false;
                }
            }
        }
    }

    void LateUpdate()
    {
        // ROTATE LEFT/RIGHT
        if (isRotatingLeftRight && !isTweening)
        {
            // Re-aiming first keeps the orbit centred; the current speed is applied as degrees per
            // frame, not scaled by frame time.
            thisTransform.LookAt(currentLookAt);
            thisTransform.RotateAround(currentLookAt, Vector3.up, currentSpeedLeftRight);
            // Keeping lookAtDefault aligned with the camera makes its right axis the pitch axis
            // used below.
            lookAtDefault.rotation = thisTransform.rotation;
        }

        // PITCH UP/DOWN
        if (isPitchingUpDown && !isTweening)
        {
            thisTransform.LookAt(currentLookAt);
            thisTransform.RotateAround(currentLookAt, lookAtDefault.right, currentSpeedUpDown);
            lookAtDefault.rotation = thisTransform.rotation;
        }

        // ZOOM
        if (isZoomingInOut && !isTweening)
        {
            Vector3 targetDir = (thisTransform.position - currentLookAt);
            float dir = targetDir.magnitude;
            // Speed is added to the distance each frame. Leaving 30..80 ends the zoom and clamps,
            // for example 79 + 2 = 81 stops zooming and sets the distance to 80.
            dir += currentSpeedZoom;
            if (dir < MIN_DISTANCE || dir > MAX_DISTANCE)
            {
                currentSpeedZoom = 0f;
                isZoomingInOut = false;
            }
            dir = Mathf.Clamp(dir, MIN_DISTANCE, MAX_DISTANCE);
            targetDir.Normalize();
            thisTransform.position = currentLookAt + dir * targetDir;
            thisTransform.LookAt(currentLookAt);
        }

        if (isTweening)
        {
            // While tweening, the camera faces the moving dummy, so the view turns smoothly toward
            // the new target.
            thisTransform.LookAt(lookAtDummy);
            if (thisTransform.position == currentTarget)
            {
                isTweening = false;
                thisTransform.LookAt(currentLookAt);
                // This version has no intermediate states: arrival simply toggles from normal to
                // zoomed or from zoomed to normal.
                if (stateNormalView == currentState)
                {
                    ChangeState(stateZoomedView);
                }
                else if (stateZoomedView == currentState)
                {
                    ChangeState(stateNormalView);
                }
            }
        }
    }

    /// <summary>
    /// Only schedules the switch; the running state's method applies it on its next Update.
    /// </summary>
    void ChangeState(State newState)
    {
        nextState = newState;
        bEnteringState = false;
        bExitingState = true;
    }

    /// <summary>
    /// The entry run clears the flag, and the next run requests normal view.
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
            // Entering a view only logs here; no events are raised.
            Utils.DebugLog("Normal View");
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
            Utils.DebugLog("Zoomed View");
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

/*
 * Turns player input into avatar turns and camera pan and zoom, and can be blocked or interrupted
 * from outside through its single static instance. In the editor and on the Windows player, single
 * key presses turn the fairy and zoom or pan CameraAvatar in fixed steps. On other platforms one
 * finger pans the camera and two fingers pinch to zoom, sending only the direction of the zoom. A
 * swipe flag with a screen-width-dependent time limit is tracked for single touches, and a second
 * finger cancels it.
 */
using UnityEngine;

public class InputManagerAvatar : MonoBehaviour
{
    //  private
    private enum eState
    {
        ACTIVE = 0,
        BLOCKED,
        NUM_STATES,
        NULL
    };

    //        public      ---------------------------------------------------------------

    public static InputManagerAvatar instance = null;


    //        private     ---------------------------------------------------------------

    private eState currentState;
    /// <summary>
    /// Set when a single touch begins and cleared when it ends, when a second finger lands, or when
    /// swipeTimer runs out.
    /// </summary>
    private bool isSwipeOn = false;
    private float swipeTimer = 0f;
    private bool isPinchZoomOn = false;
    /// <summary>
    /// Replaced in Awake, 1.2 s for screen widths of 480 or 960 and 1.7 s for any other width.
    /// </summary>
    private float MAX_SWIPE_TIME = 1.5f;

    //        public      ---------------------------------------------------------------

    public void BlockInput(bool isBlocked)
    {
        if (isBlocked)
        {
            currentState = eState.BLOCKED;
        }
        else
        {
            currentState = eState.ACTIVE;
        }
    }

    public void InterruptInput()
    {
        // Only the swipe state is cleared; a pinch in progress is not affected.
        isSwipeOn = false;
        swipeTimer = 0f;
    }

    //        private     ---------------------------------------------------------------

    private void Awake()
    {
        instance = this;

        currentState = eState.ACTIVE;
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
        // While blocked, nothing is read at all, and the swipe timer also stops counting down.
        if (currentState == eState.BLOCKED)
        {
            return;
        }

        if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // GetKeyDown fires once per press, so each key gives a single fixed step and holding
            // it does not repeat.
            if (Input.GetKeyDown(KeyCode.O))
            {
                AvatarManager.instance.TurnFairyRight();
            }
            if (Input.GetKeyDown(KeyCode.P))
            {
                AvatarManager.instance.TurnFairyLeft();
            }
            if (Input.GetKeyDown(KeyCode.Q))
            {
                CameraAvatar.instance.OnPinchZoomEvent(-1);
            }
            if (Input.GetKeyDown(KeyCode.E))
            {
                CameraAvatar.instance.OnPinchZoomEvent(1);
            }
            if (Input.GetKeyDown(KeyCode.A))
            {
                // The pan is scaled by this one frame's deltaTime, so one press moves the camera
                // only a little.
                CameraAvatar.instance.OnPanEvent(new Vector2(10f * Time.deltaTime, 0));
            }
            if (Input.GetKeyDown(KeyCode.D))
            {
                CameraAvatar.instance.OnPanEvent(new Vector2(-10f * Time.deltaTime, 0));
            }
            if (Input.GetKeyDown(KeyCode.W))
            {
                CameraAvatar.instance.OnPanEvent(new Vector2(0, -10f * Time.deltaTime));
            }
            if (Input.GetKeyDown(KeyCode.S))
            {
                CameraAvatar.instance.OnPanEvent(new Vector2(0f, 10f * Time.deltaTime));
            }
        }
        else
        {
            if (isSwipeOn)
            {
                swipeTimer -= Time.deltaTime;
                if (swipeTimer <= 0)
                {
                    isSwipeOn = false;
                }
            }

            if (Input.touchCount == 1)
            {
                Touch touch = Input.GetTouch(0);

                if (touch.phase == TouchPhase.Began)
                {
                    isSwipeOn = true;
                    swipeTimer = MAX_SWIPE_TIME;
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    // Movements of 4 pixels or less in a frame are ignored, so small jitter does
                    // not pan the camera.
                    if (touch.deltaPosition.magnitude > 4f)
                    {
                        CameraAvatar.instance.OnPanEvent(touch.deltaPosition);
                    }
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    if (isSwipeOn)
                    {
                        isSwipeOn = false;
                    }
                }
            }
            else if (Input.touchCount == 2)
            {
                isSwipeOn = false;

                Touch touchA = Input.GetTouch(0);
                Touch touchB = Input.GetTouch(1);

                // Zooming is armed only when one of the two fingers has just landed, so a pinch
                // needs a fresh touch to begin.
                if (touchA.phase == TouchPhase.Began || touchB.phase == TouchPhase.Began)
                {
                    isPinchZoomOn = true;
                }
                else if (touchA.phase == TouchPhase.Moved && touchB.phase == TouchPhase.Moved)
                {
                    if (isPinchZoomOn)
                    {
                        // magnA is the finger distance now and magnB the distance a frame ago,
                        // found by taking each delta off its position.
                        float magnA = (touchA.position - touchB.position).magnitude;
                        float magnB = ((touchA.position - touchA.deltaPosition) - (touchB.position - touchB.deltaPosition)).magnitude;

                        float diff = magnA - magnB;
                        // Fingers moving together send +1 and moving apart send -1; the size of
                        // the change is not passed on.
                        if (diff < 0f)
                        {
                            CameraAvatar.instance.OnPinchZoomEvent(1);
                        }
                        else if (diff > 0f)
                        {
                            CameraAvatar.instance.OnPinchZoomEvent(-1);
                        }
                    }
                }
                else if (touchA.phase == TouchPhase.Ended || touchB.phase == TouchPhase.Ended)
                {
                    isPinchZoomOn = false;
                }
            }
        }
    }
}

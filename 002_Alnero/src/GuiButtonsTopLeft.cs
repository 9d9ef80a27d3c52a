using UnityEngine;
using System.Collections;

public class GuiButtonsTopLeft : MonoBehaviour 
{
    /// <summary>
    /// Must carry a TransformPulse component, since both errand handlers fetch it and call
    /// StartPulse(5) without a null check.
    /// </summary>
    public GameObject btnDiary;
    public GameObject sprHighlightDiary;
    public PackedSprite sprIconErrandNew;
    public PackedSprite sprIconErrandCompleted;
    public PackedSprite sprIconMessageNew;
    public GameObject menuRollout;
    public GameObject menuBtnContainer;
    /// <summary>
    /// OnEnable clears this flag and deactivates the object, so only the first enable hides the bar
    /// and later enables leave it visible. Awake has already run by then, so the badges are still
    /// set up.
    /// </summary>
    public bool  m_disableOnStart = false;

    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened bar.
    /// </summary>
    public static GuiButtonsTopLeft instance = null;
    /// <summary>
    /// The events are static, so subscribers outlive any one bar instance; each raiser below checks
    /// for null first, because invoking an event with no subscribers would throw.
    /// </summary>
    public static event System.Action OpenDiaryEvent;
    public static event System.Action GoToAlfeaEvent;
    public static event System.Action GoToDormitoryEvent;
    public static event System.Action GoToBoutiqueEvent;
    public static event System.Action<int> GoToMyClubEvent;

    private const float HIGHLIGHT_DELAY = 45f;
    /// <summary>
    /// The rollout's Y scale is 1 when open and 0.2 when closed; OnEnable snaps it to the closed
    /// value.
    /// </summary>
    private const float MAX_SCALE_Y = 1f;
    private const float MIN_SCALE_Y = 0.2f;
    private float timerErrandStatusUpdate = 0f;
    private bool isMenuOpen = false;
    private Hashtable hashEaseOut;
    /// <summary>
    /// Captured in Awake from the scene layout. The open position is 154 units higher, so the
    /// message badge follows the expanded menu.
    /// </summary>
    private Vector3 posIconNewMsgClosed = Vector3.zero;
    private Vector3 posIconNewMsgOpen = Vector3.zero;

    /// <summary>
    /// Show the icon letting the player know there
    /// is a new errand.
    /// </summary>
    public void OnNewErrandEvent()
    {
        sprIconErrandNew.gameObject.SetActive(true);
        this.btnDiary.GetComponent<TransformPulse>().StartPulse(5);
        
        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("NewErrand", 1.0f);
        }
    }

    public void OnNewMessageEvent()
    {
        sprIconMessageNew.gameObject.SetActive(true);
        // The badge position tracks the current menu state, so a message that arrives while the
        // menu is open is not drawn at the closed spot.
        if (this.isMenuOpen)
        {
            this.sprIconMessageNew.transform.localPosition = this.posIconNewMsgOpen;
        }
        else
        {
            this.sprIconMessageNew.transform.localPosition = this.posIconNewMsgClosed;
        }

        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("NewErrand", 1.0f);
        }
    }

    /// <summary>
    /// Show the icon letting the player know there
    /// is a new errand that needs handing in.
    /// </summary>
    public void OnCompletedErrandEvent()
    {
        sprIconErrandCompleted.gameObject.SetActive(true);
        this.btnDiary.GetComponent<TransformPulse>().StartPulse(5);

        // The diary highlight is only switched on for a player whose fairy level is 0.
        if (PlayerManager.FairyLevel == 0)
        {
            sprHighlightDiary.SetActive(true);
        }

        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("ErrandCompleted", 1.0f);
        }
    }

    /// <summary>
    /// Hide the icon letting the player know there
    /// is a new errand.
    /// </summary>
    public void HideIconNewErrand()
    {
        sprIconErrandNew.gameObject.SetActive(false);
    }

    public void HideIconNewMessage()
    {
        sprIconMessageNew.gameObject.SetActive(false);
    }

    /// <summary>
    /// Check the notifications and hide the new errand
    /// icon if none are on received state
    /// </summary>
    public void CheckNotificationsHideNewErrandIcon()
    {
        // Hides the badge only when PlayerManager reports no active notification; otherwise it
        // stays as it is.
        if (!PlayerManager.IsNotificationActive())
        {
            sprIconErrandNew.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Check the notifications and hide the new messages
    /// icon if there are no new messages.
    /// </summary>
    public void CheckNotificationsHideNewMessageIcon()
    {
        if (!PlayerManager.IsNotificationMessageActive())
        {
            sprIconMessageNew.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hide the icon letting the player know there
    /// is an errand to hand in.
    /// </summary>
    public void HideIconCompletedErrand()
    {
        sprIconErrandCompleted.gameObject.SetActive(false);
    }

    /// <summary>
    /// Open or close the menu bar.
    /// </summary>
    public void OnOpenMenuEvent()
    {
        // Cancelling first stops an unfinished tween from fighting the new one when the button is
        // tapped quickly. Each branch then snaps the scale to its start value, so every toggle
        // plays the full 0.3 second range with easeOutCirc.
        LeanTween.cancel(this.menuRollout);

        if (isMenuOpen == true)
        {
            this.menuRollout.transform.localScale = new Vector3(this.menuRollout.transform.localScale.x, MAX_SCALE_Y, this.menuRollout.transform.localScale.z);
            LeanTween.scaleY(this.menuRollout, MIN_SCALE_Y, 0.3f, this.hashEaseOut);

            if (this.sprIconMessageNew.gameObject.activeSelf)
            {
                this.sprIconMessageNew.transform.localPosition = this.posIconNewMsgClosed;
            }

            if (null != SoundFXManager.instance)
            {
                SoundFXManager.instance.PlaySound("CloseMenu", 1.0f);
            }
        }
        else
        {
            this.menuRollout.transform.localScale = new Vector3(this.menuRollout.transform.localScale.x, MIN_SCALE_Y, this.menuRollout.transform.localScale.z);
            LeanTween.scaleY(this.menuRollout, MAX_SCALE_Y, 0.3f, this.hashEaseOut);

            if (this.sprIconMessageNew.gameObject.activeSelf)
            {
                this.sprIconMessageNew.transform.localPosition = this.posIconNewMsgOpen;
            }

            if (null != SoundFXManager.instance)
            {
                SoundFXManager.instance.PlaySound("OpenMenu", 1.0f);
            }
        }

        // The flag flips only after the tween has started, so the branches above read the state
        // from before this toggle.
        isMenuOpen = !isMenuOpen;
    }

    public void TriggerOpenDiaryEvent()
    {
        this.OnOpenDiaryEvent();
    }

    public void TriggerOpenMessagesEvent()
    {
        // Opens the club through the same path as the other club buttons, fixed to tab index 1.
        this.OnGoToClubEvent(1);
    }

    

    void Awake()
    {
        GuiButtonsTopLeft.instance = this;
        // The new-errand and message badges start from the saved notification state, while the
        // completed badge always starts hidden.
        sprIconErrandNew.gameObject.SetActive(PlayerManager.IsNotificationActive());
        sprIconErrandCompleted.gameObject.SetActive(false);
        sprIconMessageNew.gameObject.SetActive(PlayerManager.IsNotificationMessageActive());

        this.hashEaseOut = new Hashtable();
        // A shared options table passed to both menu tweens, so opening and closing use the same
        // easing.
        this.hashEaseOut.Add("ease", LeanTweenType.easeOutCirc);

        this.posIconNewMsgClosed = this.sprIconMessageNew.transform.localPosition;
        this.posIconNewMsgOpen = this.posIconNewMsgClosed + new Vector3(0, 154, 0);
    }

    #region MonoBehaviour Functions

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the handler from being added twice
        // across enable and disable cycles.
        PopupDiary.CloseDiaryEvent += this.OnCloseDiaryEvent;

        // The first status check runs about 2 seconds after enabling and then every 3 seconds; for
        // example, enabling at t=0 gives calls near 2, 5 and 8.
        timerErrandStatusUpdate = 2;

        this.menuRollout.transform.localScale = new Vector3(this.menuRollout.transform.localScale.x, MIN_SCALE_Y, this.menuRollout.transform.localScale.z);

        // Don't allow menu to open if user is a baby fairy
        if (PlayerManager.FairyLevel < 1)
        {
            this.menuBtnContainer.SetActive(false);
        }
        else
        {
            this.menuBtnContainer.SetActive(true);
        }

        // The highlight is cleared on every enable; only OnCompletedErrandEvent turns it on again.
        sprHighlightDiary.SetActive(false);

        if( m_disableOnStart )
        {
            m_disableOnStart = false;
            gameObject.SetActive(false);
        }

    }

    void OnDisable()
    {
        PopupDiary.CloseDiaryEvent -= this.OnCloseDiaryEvent;
    }

    void Update()
    {
        timerErrandStatusUpdate -= Time.deltaTime;
        
        if (timerErrandStatusUpdate < 0)
        {
            timerErrandStatusUpdate = 3;
            ErrandManager.UpdateErrandsStatus();
        }
    }
    #endregion

    #region Private functions
    void OnCloseDiaryEvent()
    {
    }
    private void OnOpenDiaryEvent()
    {
        if ( null != SoundFXManager.instance )
        {
            SoundFXManager.instance.PlaySound( "OpenDiaryShop", 1.0f );
        }

        if( GuiButtonsTopLeft.OpenDiaryEvent != null )
        {
            GuiButtonsTopLeft.OpenDiaryEvent();
        }

        // Opening the diary counts as responding to the highlight, so it is cleared after the
        // event fires.
        sprHighlightDiary.SetActive(false);
    }

    private void OnGoToCastleEvent()
    {
        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("Go", 1.0f);
        }

        if (GuiButtonsTopLeft.GoToAlfeaEvent != null)
        {
            GuiButtonsTopLeft.GoToAlfeaEvent();
        }
    }

    private void OnGoToDormEvent()
    {
        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("Go", 1.0f);
        }

        if (GuiButtonsTopLeft.GoToDormitoryEvent != null)
        {
            GuiButtonsTopLeft.GoToDormitoryEvent();
        }
    }

    private void OnGoToBoutiqueEvent()
    {
        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("Go", 1.0f);
        }

        if (GuiButtonsTopLeft.GoToBoutiqueEvent != null)
        {
            GuiButtonsTopLeft.GoToBoutiqueEvent();
        }
    }

    private void OnGoToClubEvent(int tabIndex)
    {
        if ( null != SoundFXManager.instance )
        {
            SoundFXManager.instance.PlaySound( "OpenDiaryShop", 1.0f );
        }

        if (GuiButtonsTopLeft.GoToMyClubEvent != null)
        {
            GuiButtonsTopLeft.GoToMyClubEvent(tabIndex);
        }
    }
    #endregion
}
